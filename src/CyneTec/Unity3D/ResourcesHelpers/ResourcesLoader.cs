/*
 * Loads a texture or an NGUI atlas prefab from Resources whenever the component is enabled, and
 * assigns it to TargetTexture or TargetSprite. It releases the asset again when the component is
 * disabled. PathForLoading is derived from FullPath by UpdatePathForLoad. Textures go through
 * ResourcesWrapper, so byte-decoded textures are destroyed on unload, while atlases are loaded
 * directly with Resources.Load. Unload also clears NGUI draw calls, unloads unused assets and
 * forces a garbage collection, so every disable is costly.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.CyneTec.Unity3D.Application;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ResourcesHelpers
{
    /// <summary>
    /// Because of ExecuteInEditMode, OnEnable and OnDisable also run in the editor, so Load and
    /// Unload fire there too.
    /// </summary>
    [ExecuteInEditMode]
    public class ResourcesLoader : MonoBehaviour
    {
        public UITexture TargetTexture;

        public UISprite TargetSprite;

        [HideInInspector]
        public string PathForLoading;

        [HideInInspector]
        public string FullPath;

        [HideInInspector]
        public PathStatus CurrentPathStatus;

        [HideInInspector]
        public Type TypeOfResource;

        private Texture _loadedTexture;
        private GameObject _loadedPrefab;


        private void Update()
        {

        }

        /// <summary>
        /// TargetSprite is checked last, so when both targets are set the type ends up as
        /// GameObject.
        /// </summary>
        public void InitTypeOfResource()
        {
            if (TargetTexture != null)
            {
                TypeOfResource = typeof(Texture);
            }

            if (TargetSprite != null)
            {
                TypeOfResource = typeof(GameObject);
            }
        }

        private void OnEnable()
        {
            if (ApplicationBase.Current.LoadBytes)
            {
            }
            // Loading on every enable pairs with the Unload in OnDisable, so the asset is held
            // only while the object is active.
            Load();
        }

        public void Load()
        {
            InitTypeOfResource();

            if (!TextureOrSpriteAssigned())
            {
				// A missing target is reported only in play mode, to keep edit mode quiet while
				// the component is being configured.
				if(UnityEngine.Application.isPlaying)
                	Debug.LogError("ResourcesLoader on " + gameObject.name + ": set TargetTexture or TargetSprite.");
                return;
            }

            if (string.IsNullOrEmpty(PathForLoading))
            {
                Debug.LogError("ResourcesLoader on " + gameObject.name + ": get correct PathForLoading.");
                return;
            }

            // When both targets are set, only the texture is loaded.
            if (TargetTexture != null)
            {
                _loadedTexture = ResourcesWrapper.Load(PathForLoading) as Texture;

                if (_loadedTexture == null)
                {
                    Debug.LogError("ResourcesLoader on " + gameObject.name + ": Can not load Texture. Get correct PathForLoading.");
                    return;
                }

                TargetTexture.mainTexture = _loadedTexture;
            }
            else
            {
                // Atlas prefabs bypass ResourcesWrapper, so the LoadBytes mode never applies to
                // them.
                _loadedPrefab = Resources.Load<GameObject>(PathForLoading);
                if (_loadedPrefab == null)
                {
                    Debug.LogError("ResourcesLoader on " + gameObject.name + ": Can not load Prefab. Get correct PathForLoading.");
                    return;
                }

                var resourceAtlas = _loadedPrefab.GetComponent<UIAtlas>();
                TargetSprite.atlas = resourceAtlas;
            }
        }

        private void OnDisable()
        {
            Unload();
        }


        public void Unload()
        {
            if (TargetTexture != null)
            {
                TargetTexture.mainTexture = null;
            }
            else if (TargetSprite != null)
            {
                TargetSprite.atlas = null;
            }
            // Only textures that came through ResourcesWrapper are unloaded here, and the prefab
            // reference is simply dropped.
            if (_loadedTexture != null)
            {
                ResourcesWrapper.UnloadAsset(_loadedTexture);
            }

            _loadedPrefab = null;
            UIDrawCall.ClearAll();
            Resources.UnloadUnusedAssets();
            GC.Collect();
        }

        public bool TextureOrSpriteAssigned()
        {
            // Unity's object-to-bool conversion treats destroyed components as false, not just
            // null references.
            return TargetTexture || TargetSprite;
        }


        /// <summary>
        /// Turns an asset path such as "Assets/Resources/UI/Bg.png" into the Resources path
        /// "UI/Bg". Only the first "Resources" folder counts; '/' and '\' both separate folders, as
        /// the directory name comes back with '\' on Windows.
        /// </summary>
        public void UpdatePathForLoad()
        {
            string directory = Path.GetDirectoryName(FullPath);
            List<string> dirs = directory.Split('/', '\\').ToList();

            // The match is on an exact, case-sensitive folder name "Resources".
            if (!dirs.Contains("Resources"))
            {
                Debug.LogError("ResourcesLoader on " + gameObject.name + " Please place the file " + Path.GetFileName(FullPath) + " inside the 'Resources' folder");
                PathForLoading = string.Empty;
                CurrentPathStatus = PathStatus.OutsideOfResources;
                return;
            }

            string path = string.Empty;
            // For "Assets/Resources/Bg.png" nothing follows "Resources", so the loop adds no
            // folders and the result is just "Bg".
            int startPartInd = dirs.IndexOf("Resources") + 1;
            for (int i = startPartInd; i < dirs.Count; i++)
            {
                path += dirs[i] + "/";
            }

            PathForLoading = path + Path.GetFileNameWithoutExtension(FullPath);
            CurrentPathStatus = PathStatus.CorrectPath;
        }

        /// <summary>
        /// Only detaches the resource from the targets. Nothing is unloaded.
        /// </summary>
        public void RemoveResourceFromInspector()
        {
            if (TargetTexture != null)
            {
                TargetTexture.mainTexture = null;
            }
            if (TargetSprite != null)
            {
                TargetSprite.atlas = null;
            }
        }

        public void SetResource(UnityEngine.Object resource)
        {
            if (TargetTexture != null)
            {
                TargetTexture.mainTexture = resource as Texture;
            }
            if (TargetSprite != null)
            {
                // For a sprite target the resource must be a GameObject, or the cast yields null
                // and GetComponent throws.
                TargetSprite.atlas = (resource as GameObject).GetComponent<UIAtlas>();
            }
        }
    }
}
