/*
 * A settings entry that shows Label in a child UILabel. At Start it adds a UIButtonNavigateTo
 * component to its own object and points that component at TargetPanel's game object.
 */
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public class SettingsRedirect : SettingsControlBase<object>
    {
        public string Label;
        public PageBase TargetPanel;

        private UILabel _uiLabel;
        private BoxCollider _boxCollider;

        private void Start()
        {
            _uiLabel = gameObject.GetComponentInChildren<UILabel>();
            if (_uiLabel == null)
            {
                Debug.LogError("SettingsRedirect can`t find UILabel.");
            }
            else
            {
                _uiLabel.text = Label;
            }
            // The button component is added even when TargetPanel is null; in that case this code
            // gives it no target.
            var uiButton = gameObject.AddComponent<UIButtonNavigateTo>();
            if (TargetPanel != null && uiButton != null)
            {
                uiButton.TargetPanel = TargetPanel.gameObject;
            }
        }
    }
}
