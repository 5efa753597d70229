// Stand-in for Unity's Resources and TextAsset: text assets come from <output>/Resources/, other assets are blank
// placeholders named after their path (a texture takes the size of a blank <path>.png there).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		readonly byte[] data;

		internal TextAsset(string name, byte[] data) { this.name = name; this.data = data; }

		public string text { get { return Encoding.UTF8.GetString(data); } }
		public byte[] bytes { get { return (byte[])data.Clone(); } }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".json", ".txt", ".bytes" };
		static readonly Dictionary<(string, Type), Object> loaded = new Dictionary<(string, Type), Object>();

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type)
		{
			if (loaded.TryGetValue((path, type), out var cached) && cached != null) return cached;
			var asset = Create(path, type);
			if (asset != null) loaded[(path, type)] = asset;
			return asset;
		}

		/// <summary>
		/// A path with no file behind it gives null only for a TextAsset request; other types still
		/// get a placeholder, whereas Unity's Resources.Load returns null for a missing asset.
		/// </summary>
		static Object Create(string path, Type type)
		{
			var name = path.Split('/').Last();
			var root = Path.Combine(AppContext.BaseDirectory, "Resources");
			if (type.IsAssignableFrom(typeof(TextAsset)))
			{
				foreach (var ext in textExtensions)
				{
					var file = Path.Combine(root, path + ext);
					if (File.Exists(file)) return new TextAsset(name, File.ReadAllBytes(file));
				}
				if (type == typeof(TextAsset)) return null;
			}
			if (type.IsAssignableFrom(typeof(Texture2D)))
			{
				// A blank image shipped as <path>.png gives the placeholder its size.
				var texture = new Texture2D(1, 1) { name = name };
				var image = Path.Combine(root, path + ".png");
				if (File.Exists(image)) texture.LoadImage(File.ReadAllBytes(image));
				return texture;
			}
			if (type == typeof(Sprite)) return Sprite.Create(new Texture2D(1, 1) { name = name }, new Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f), 100f);
			if (type == typeof(AudioClip)) return AudioClip.Create(name, 1f);
			if (type == typeof(Material)) return new Material((Shader)null) { name = name };
			if (type == typeof(GameObject))
			{
				var prefab = new GameObject(name);
				Host.Prefab(prefab);
				return prefab;
			}
			return null;
		}

		public static Object[] FindObjectsOfTypeAll(Type type)
		{
			var found = new List<Object>();
			foreach (var go in Host.gameObjects.ToArray())
			{
				if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
				foreach (var c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
			}
			found.AddRange(loaded.Values.Where(o => o != null && type.IsInstanceOfType(o) && !(o is GameObject)));
			return found.ToArray();
		}

		public static void UnloadAsset(Object assetToUnload)
		{
			foreach (var key in loaded.Where(p => p.Value == (object)assetToUnload).Select(p => p.Key).ToArray()) loaded.Remove(key);
		}

		/// <summary>
		/// Does nothing in this stub, while Unity frees the assets that nothing references any
		/// more.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		internal static void Reset() { loaded.Clear(); }
	}
}
