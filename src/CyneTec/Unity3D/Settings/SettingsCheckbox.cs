/*
 * Binds a child NGUI toggle to the inherited bool Value in both directions, and writes Label into
 * the toggle's child label.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public class SettingsCheckbox : SettingsControlBase<bool>
    {
        public string Label;
        private UILabel _uiLabel;
        private BoxCollider _boxCollider;


        private void Start()
        {
            UIToggle uiCheckbox = gameObject.GetComponentInChildren<UIToggle>();
            if (uiCheckbox == null)
            {
                Debug.LogError("SettingsCheckbox can`t find UICheckbox.");
                return;
            }

            // The toggle is set before the listener is added, so this initial sync does not write
            // back into Value or raise OnChange.
            uiCheckbox.value = Value;

            uiCheckbox.onChange.Add(new EventDelegate(() => { Value = uiCheckbox.value ; }));

            _boxCollider = uiCheckbox.GetComponent<BoxCollider>();
            if (_boxCollider == null)
            {
                Debug.LogError("SettingsCheckbox can`t find BoxCollider.");
            }

            _uiLabel = uiCheckbox.GetComponentInChildren<UILabel>();
            if (_uiLabel == null)
            {
                Debug.LogError("SettingsCheckbox can`t find UILabel.");
            }
            else
            {
                _uiLabel.text = Label;
            }
        }
    }
}
