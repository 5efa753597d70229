/*
 * A base class for settings controls that holds a typed Value. Assigning Value raises OnChange,
 * while InitValue stores the value silently so callers can seed the initial state without
 * triggering handlers.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public abstract class SettingsControlBase<T> : MonoBehaviour
    {
        public delegate void SettingsDelegate<T1>(T value) where T1 : T;
        private T _value;

        public SettingsDelegate<T> OnChange;

        public T Value
        {
            get { return _value; }
            set
            {
                _value = value;
                if (OnChange != null) OnChange(value);
            }
        } 

        public void InitValue(T value)
        {
            _value = value;
        }
    }
}
