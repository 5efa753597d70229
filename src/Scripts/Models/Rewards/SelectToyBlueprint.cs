/*
 * A selectable strip item for one reward toy that forwards clicks as its Clicked event and
 * switches checkmark objects for the assembled, selected and locked states. Locking also swaps the
 * widget to a grayscale material, and unlocking clears it.
 */
using System;
using Assets.CyneTec.Unity3D.Strip;
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    public class SelectToyBlueprint : StripItem
    {
        public GameObject AssembledCheckmark;
        public GameObject SelectedCheckmark;
        public GameObject LockedCheckmark;
        public Material GrayscaleMaterial;

        public string RewardId;

        public bool LockedInLite;

        public event Action Clicked;

        private UIWidget _widget;

        private void Awake()
        {
            _widget = GetComponent<UIWidget>();
        }

        /// <summary>
        /// Called by the UI's click message for this object.
        /// </summary>
        void OnClick()
        {
            OnClicked();
        }

        protected virtual void OnClicked()
        {
            var handler = Clicked;
            if (handler != null) handler();
        }

        public void DrawLocked()
        {
            LockedCheckmark.SetActive(true);
            _widget.material = GrayscaleMaterial;

            // Turning the object off and on again makes its components run their disable and
            // enable steps, which refreshes the widget with the new material.
            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }

        public void DrawUnlocked()
        {
            LockedCheckmark.SetActive(false);
            _widget.material = null;

            gameObject.SetActive(false);
            gameObject.SetActive(true);
        }
        public void DrawAsAssembled()
        {
            AssembledCheckmark.SetActive(true);
        }

        public void DrawAsReadyToSelect()
        {
            AssembledCheckmark.SetActive(false);
        }

        public void Uncheck()
        {
            SelectedCheckmark.SetActive(false);
        }

        public void Check()
        {
            SelectedCheckmark.SetActive(true);
        }
    }
}
