/*
 * Lazily creates one plugin per factory instance, caches it in a field, and returns that same
 * object on later calls.
 */
namespace Assets.CyneTec.Unity3D.NativePlugins
{
    public class NativePluginFactory
    {
        private INativePlugin _curentNativePlugin;

        public INativePlugin GetNativePlugin()
        {
            if (_curentNativePlugin != null)
            {
                return _curentNativePlugin;
            }

            SelectRuntimePlatform();

            return _curentNativePlugin;
        }

        /// <summary>
        /// Picks AndroidNativePlugin in every case; the Default and Editor plugins are not created
        /// here.
        /// </summary>
        private void SelectRuntimePlatform()
        {
            _curentNativePlugin = new AndroidNativePlugin();
        }
    }
}
