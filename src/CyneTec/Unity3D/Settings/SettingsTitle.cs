/*
 * A settings row that only shows Label in the first child UILabel at Start, and logs an error
 * instead when there is none.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public class SettingsTitle : SettingsControlBase<object>
    {
        public string Label;

        private UILabel _uiLabel;

        private void Start()
        {
            _uiLabel = gameObject.GetComponentInChildren<UILabel>();
            if (_uiLabel == null)
            {
                Debug.LogError("SettingsTitle can`t find UILabel.");
            }
            else
            {
                _uiLabel.text = Label;
            }
        }
    }
}
