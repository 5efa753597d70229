/*
 * Loads textures from Resources into UITexture widgets and into material main textures, and
 * unloads them again, following lists set in the inspector. ExecuteInEditMode lets it run in the
 * editor as well. ApplicationBase.Current.LoadBytes decides how each path is loaded. When set, the
 * path is used as given, together with the entry's format and filter. Otherwise the name is
 * rebuilt from its directory and its extension-free file name. The unload methods clear what the
 * load methods assigned and release those textures. GetLoadUnloadRules lists the configured paths
 * under "Assets/Resources/".
 */
using System;
using System.Collections.Generic;
using System.IO;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.Pages;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets
{
	[ExecuteInEditMode]
	public class ResourcesLoader2 : MonoBehaviour
	{
		public PageBase Page;
		public List<ObjectToLoad> TexturesToLoad = new List<ObjectToLoad>();
		public List<ObjectToLoad> MaterialsToLoad = new List<ObjectToLoad>();
		public List<ObjectToLoad> DetectedTextures = new List<ObjectToLoad>();
		public List<ObjectToLoad> DetectedMaterials = new List<ObjectToLoad>();

		/// <summary>
		/// Unity calls Reset when the component is added or reset in the editor. It picks up the
		/// page on the same object.
		/// </summary>
		private void Reset()
		{
			Page = gameObject.GetComponent<PageBase>();
		}

		/// <summary>
		/// Null entries and entries with an empty path are skipped. Every object in
		/// ObjectsToLoading is cast to GameObject and must carry a UITexture. The same texture is
		/// assigned to all of them.
		/// </summary>
		public void LoadTextures()
		{
			for (int i = 0; i < TexturesToLoad.Count; i++)
			{
				ObjectToLoad objToLoad = TexturesToLoad[i];

				if (objToLoad == null)
					continue;

				if (string.IsNullOrEmpty(objToLoad.Path))
					continue;

				Texture texture;

				if (LoadBytes)
				{
					texture = ResourcesWrapper.Load(objToLoad.Path, objToLoad.TextureFormat, objToLoad.FilterMode) as Texture;
				}
				else
				{
					// Drops the extension, so "Textures/Bg/forest.png" becomes
					// "Textures/Bg/forest".
					string fileName = Path.GetDirectoryName(objToLoad.Path) + "/" + Path.GetFileNameWithoutExtension(objToLoad.Path);
					texture = ResourcesWrapper.Load(fileName, objToLoad.TextureFormat, objToLoad.FilterMode) as Texture;
				}

				if (objToLoad.ObjectsToLoading.Count == 0) continue;

				foreach (UnityEngine.Object objToAssign in objToLoad.ObjectsToLoading)
				{
					((GameObject) objToAssign).GetComponent<UITexture>().mainTexture = texture;
				}
			}
		}

		/// <summary>
		/// Skips null entries and empty paths in the same way as LoadTextures, and every target is
		/// cast to Material.
		/// </summary>
		public void LoadMaterials()
		{
			for (int i = 0; i < MaterialsToLoad.Count; i++)
			{
				if (MaterialsToLoad[i] == null)
					continue;

				if (string.IsNullOrEmpty(MaterialsToLoad[i].Path))
					continue;

				if (LoadBytes)
				{
					LoadTextureToMaterialAsBytes(MaterialsToLoad[i]);
				}
				else
				{
					LoadTextureToMaterials(MaterialsToLoad[i]);
				}
			}
		}

		private bool LoadBytes
		{
			get { return ApplicationBase.Current.LoadBytes; }
		}

		private void LoadTextureToMaterialAsBytes(ObjectToLoad objectToLoad)
		{
			Texture texture = ResourcesWrapper.Load(objectToLoad.Path, objectToLoad.TextureFormat, objectToLoad.FilterMode) as Texture;

			foreach (UnityEngine.Object objToAssign in objectToLoad.ObjectsToLoading)
			{
				((Material)objToAssign).mainTexture = texture;
			}
		}

		private void LoadTextureToMaterials(ObjectToLoad objectToLoad)
		{
			string fileName = Path.GetDirectoryName(objectToLoad.Path) + "/" + Path.GetFileNameWithoutExtension(objectToLoad.Path);

			// This branch ignores the entry's TextureFormat and FilterMode and always asks for
			// RGBA32 with bilinear filtering.
			var texture = ResourcesWrapper.Load(fileName, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;

			foreach (UnityEngine.Object objToAssign in objectToLoad.ObjectsToLoading)
			{
				((Material)objToAssign).mainTexture = texture;
			}
		}

		/// <summary>
		/// Empty paths are not checked here, so every target of each non-null entry is processed.
		/// </summary>
		public void UnloadTextures()
		{
			for (int i = 0; i < TexturesToLoad.Count; i++)
			{
				if (TexturesToLoad[i] == null)
					continue;

				foreach (UnityEngine.Object objToUnload in TexturesToLoad[i].ObjectsToLoading)
				{
					// The texture is read and the widget cleared before unloading, so the widget
					// no longer references the released asset.
					var texture = ((GameObject) objToUnload).GetComponent<UITexture>().mainTexture;
					((GameObject) objToUnload).GetComponent<UITexture>().mainTexture = null;
					ResourcesWrapper.UnloadAsset(texture);
				}
			}
		}

		public void UnloadMaterials()
		{
			for (int i = 0; i < MaterialsToLoad.Count; i++)
			{
				// The two branches differ only in the unload call: ResourcesWrapper.UnloadAsset
				// when loading bytes, Resources.UnloadAsset otherwise.
				if (LoadBytes)
				{
					if (MaterialsToLoad[i] == null)
						continue;

					foreach (UnityEngine.Object objToUnload in MaterialsToLoad[i].ObjectsToLoading)
					{
						var texture = ((Material) objToUnload).mainTexture;
						((Material) objToUnload).mainTexture = null;
						ResourcesWrapper.UnloadAsset(texture);
					}
				}
				else
				{
					if (MaterialsToLoad[i] == null)
						continue;

					foreach (UnityEngine.Object objToUnload in MaterialsToLoad[i].ObjectsToLoading)
					{
						var texture = ((Material)objToUnload).mainTexture;
						((Material)objToUnload).mainTexture = null;
						Resources.UnloadAsset(texture);
					}
				}
			}
		}

		/// <summary>
		/// Every path is preceded by a newline, so a non-empty result starts with one. Materials
		/// come before textures. Empty lists give an empty string.
		/// </summary>
		public string GetLoadUnloadRules()
		{
			string rows = string.Empty;

			foreach (var material in MaterialsToLoad)
			{
				rows = rows + Environment.NewLine + "Assets/Resources/" + material.Path;
			}

			foreach (var texture in TexturesToLoad)
			{
				rows = rows + Environment.NewLine + "Assets/Resources/" + texture.Path;
			}

			return rows;
		} 
	}
}
