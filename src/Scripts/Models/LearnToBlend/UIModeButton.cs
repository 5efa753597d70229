/*
 * Mode buttons that act as a radio group: the static Current holds the pressed button, and
 * pressing another one releases it and sets Mode.CurrentModeType. Enabling a button toggles user
 * interaction and switches its material between colour and the other state through a shader float.
 */
using UnityEngine;

namespace Assets.Scripts.Models.LearnToBlend
{
    public class UIModeButton : PlayableMonoBehaviour
    {
        public UIWidget Widget;
        public GameObject WhiteSprite;

        /// <summary>
        /// Shared by every UIModeButton, so at most one is marked pressed at a time.
        /// </summary>
        public static UIModeButton Current;

        public ModeType ModeType;
        private bool _isEnabled;

        public string StatePressedWhiteName { private get; set; }

        public void SetColorful(bool value)
        {
            if (Widget != null && Widget.material != null)
            {
                const string factorName = "_ColorCoef";
                // True writes 0 and false writes 1 to the shader coefficient.
                Widget.material.SetFloat(factorName, (float) (value ? 0 : 1));

                // Turning the object off and then on sends it through its disable and enable
                // handling after the material change.
                Widget.gameObject.SetActive(false);
                Widget.gameObject.SetActive(true);
            }
        }

        public bool IsEnabled
        {
            get { return _isEnabled; }
            set
            {
                _isEnabled = value;
                IsUserInteractionEnabled = value;

                SetColorful(_isEnabled);
            }
        }

        private bool _isPressed;
        public bool IsPressed
        {
            get { return _isPressed; }
            set
            {
                _isPressed = value;
                WhiteSprite.gameObject.SetActive(_isPressed);
            }
        }

        public void OnButtonPress()
        {
            if (Current != null)
            {
                Current.IsPressed = false;
            }
            Current = this;
            Current.IsPressed = true;

            Mode.CurrentModeType = ModeType;
        }

        private void OnDisable()
        {
            // Clears whichever button is current, even when the button being disabled is a
            // different one.
            if (Current == null)
            {
                return;
            }
    
            Current.IsPressed = false;
            Current = null;
        }

    }
}
