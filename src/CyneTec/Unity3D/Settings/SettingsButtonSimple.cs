/*
 * A settings row holding a label and a simple button, with no value of its own.
 */
using Assets.CyneTec.Unity3D.Pages;

namespace Assets.CyneTec.Unity3D.Settings
{
    internal class SettingsButtonSimple : SettingsControlBase<object>
    {
        public UILabel Label;

        public UIButtonSimple UiButtonSimple;
    }
}
