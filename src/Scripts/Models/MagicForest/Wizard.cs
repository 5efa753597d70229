/*
 * Starts the wizard's appear or disappear animation through Animator booleans and stores the
 * caller's completion action. HasAppeared and HasDisappeared later run whichever action is stored.
 * Each start clears the other action, so requesting a disappear during an appear drops the appear
 * callback.
 */
using System;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.Scripts.Models.MagicForest
{
    public class Wizard : MonoBehaviour
    {
        public void Appear(Action onComplete)
        {
            Application.MediaPlayer.PlaySound("SoundEffects/act5/turtle_wizard_appears", false);
            _appearAnimator.SetBool("StartAppear", true);
            _appearAnimator.SetBool("StartDisappear", false);
            _appearingCompleteAction = onComplete;
            _disappearingCompleteAction = null;
        }

        public void Disappear(Action onComplete)
        {
            _appearAnimator.SetBool("StartAppear", false);
            _appearAnimator.SetBool("StartDisappear", true);
            _appearingCompleteAction = null;
            _disappearingCompleteAction = onComplete;
        }

        private Animator _appearAnimator;
        private Action _appearingCompleteAction;
        private Action _disappearingCompleteAction;

        void Awake()
        {
            _appearAnimator = GetComponent<Animator>();
        }

        /// <summary>
        /// Runs the stored appear action if there is one; the action stays stored after it runs.
        /// </summary>
        public void HasAppeared()
        {
            if (_appearingCompleteAction != null)
            {
                _appearingCompleteAction();
            }
        }

        public void HasDisappeared()
        {
            if (_disappearingCompleteAction != null)
            {
                _disappearingCompleteAction();
            }
        }
    }
}
