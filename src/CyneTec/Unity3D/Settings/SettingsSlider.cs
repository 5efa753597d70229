/*
 * Binds the float Value to a child UISlider. Start maps Value into the slider's 0 to 1 range, and
 * an onChange callback maps the slider back into Min..Max; a child UILabel shows Label.
 */
using System;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public class SettingsSlider : SettingsControlBase<float>
    {
        public string Label;
        public float Min;
        public float Max;

        private UISlider _uiSlider;
        private UILabel _uiLabel;

        private void Start()
        {
            // A range narrower than 0.01 skips all setup, so neither the slider nor the label is
            // touched.
            if ( Math.Abs(Max - Min) < 0.01)
            {
                Debug.LogError("Insert correct Max and Min.");
                return;
            }
            _uiSlider = gameObject.GetComponentInChildren<UISlider>();
            var delta = Max - Min;
            // Example: Min 0, Max 10 and Value 15 give 1.5, which is clamped to 1; Value -2 gives
            // -0.2, which is clamped to 0.
            float slideValue = (Value - Min) / delta;
            if (slideValue < 0)
            {
                slideValue = 0;
            }
            if (slideValue > 1)
            {
                slideValue = 1;
            }
            _uiSlider.value = slideValue;
            _uiSlider.onChange.Add(new EventDelegate(new EventDelegate.Callback(()=>
            {
                Value = Mathf.Lerp(Min, Max, _uiSlider.value);
            })));
            _uiLabel = gameObject.GetComponentInChildren<UILabel>();
            _uiLabel.text = Label;
        }
    }
}
