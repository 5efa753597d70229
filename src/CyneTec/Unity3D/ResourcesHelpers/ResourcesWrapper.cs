/*
 * Loads textures and sprites either natively from Resources or, when
 * ApplicationBase.Current.LoadBytes is set, by decoding image bytes stored as TextAssets into new
 * Texture2D objects. Decoded textures are recorded in a static list, so UnloadAsset can Destroy
 * them instead of calling Resources.UnloadAsset, which only works on assets that came from
 * Resources.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Application;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ResourcesHelpers
{
    public class ResourcesWrapper : MonoBehaviour
    {
        /// <summary>
        /// The list is static, so it is shared by all callers for the lifetime of the domain.
        /// </summary>
        private static List<UnityEngine.Object> _texturesFromBytes = new List<UnityEngine.Object>();

        public static UnityEngine.Object Load(string path, TextureFormat textureFormat = TextureFormat.ARGB32, FilterMode filterMode = FilterMode.Bilinear)
        {
            if (!ApplicationBase.Current.LoadBytes)
            {
                return Resources.Load<Texture>(path);
            }

            return LoadBytes(path, textureFormat, filterMode);
        }

        public static UnityEngine.Object LoadBytes(string path, TextureFormat textureFormat = TextureFormat.ARGB32, FilterMode filterMode = FilterMode.Bilinear)
        {
            var textAsset = Resources.Load<TextAsset>(path);
            if (textAsset == null)
            {
                // A file such as "Bg.png.bytes" has the Resources path "Bg.png", so the extension
                // is tried as a fallback.
                textAsset = Resources.Load<TextAsset>(path + ".png");
            }
            if (textAsset == null) return null;
            // The 2x2 size is only a starting point, because LoadImage resizes the texture to the
            // decoded image.
            var tex = new Texture2D(2, 2, textureFormat, false);
            tex.filterMode = filterMode;
            tex.LoadImage(textAsset.bytes);
            _texturesFromBytes.Add(tex);
            return tex;
        }

        public static Sprite LoadSprite(String path)
        {
            if (!ApplicationBase.Current.LoadBytes)
            {
                return Resources.Load<Sprite>(path);
            }
            // Load takes the byte path here, because LoadBytes was already found to be set. A
            // missing asset gives null and then throws at texture.width.
            var texture = Load(path) as Texture2D;

            // The sprite covers the whole texture, with a centred pivot and one pixel per unit.
            return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f), 1f);
        }


        public static void UnloadAsset(UnityEngine.Object assetToUnload)
        {
            if (assetToUnload == null) return;
            if (_texturesFromBytes.Contains(assetToUnload))
            {
                _texturesFromBytes.Remove(assetToUnload);
                Destroy(assetToUnload);
            }
            else
            {
                Resources.UnloadAsset(assetToUnload);
            }
        }
    }
}
