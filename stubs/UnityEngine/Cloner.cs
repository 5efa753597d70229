// Stand-in for Unity's object cloning behind Instantiate: copies the hierarchy and the serialized fields.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

#pragma warning disable SYSLIB0050 // Unity's serialization rules read the [Serializable]/[NonSerialized] flags.

namespace UnityEngine
{
	internal static class Cloner
	{
		// Copies go and its children with their components; references into the copied hierarchy are remapped.
		internal static GameObject Clone(GameObject original, out Dictionary<Object, Object> map)
		{
			map = new Dictionary<Object, Object>();
			var copy = CopyObjects(original, null, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)pair.Value, c.GetType(), map);
			Host.RefreshHierarchy(copy);
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(original.name) { layer = original.layer, tag = original.tag };
			copy.active = original.active;
			var t = copy.transform;
			if (parent != null)
			{
				t.parentTransform = parent;
				parent.children.Add(t);
			}
			t.pos = original.transform.pos;
			t.rot = original.transform.rot;
			t.scale = original.transform.scale;
			map[original] = copy;
			map[original.transform] = t;
			foreach (var c in original.components)
			{
				if (c is Transform || c.destroyed) continue;
				var cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.go = copy;
				if (c is Behaviour b) ((Behaviour)cc).SetEnabledQuiet(b.enabled);
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (var child in original.transform.children) CopyObjects(child.gameObject, t, map);
			return copy;
		}

		static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth = 0)
		{
			for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || (f.Attributes & FieldAttributes.NotSerialized) != 0) continue;
					if (!standIn && !f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
					if (!Serializable(f.FieldType)) continue;
					f.SetValue(to, CopyValue(f.GetValue(from), map, depth));
				}
			}
		}

		static bool Serializable(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
			// Unlike Unity, which skips nested collections, an array or List whose elements are
			// arrays or Lists counts as serializable here.
			if (type.IsArray) return type.GetArrayRank() == 1 && Serializable(type.GetElementType());
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(type.GetGenericArguments()[0]);
			if (type.IsGenericType || type.IsAbstract || type.IsInterface || (type.Namespace ?? "").StartsWith("System")) return false;
			return type.IsValueType || (type.Attributes & TypeAttributes.Serializable) != 0;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
		{
			// A null field stays null here, where Unity's serializer would give a field of a
			// serializable class a new instance.
			if (value == null || value is string || value.GetType().IsPrimitive || value.GetType().IsEnum) return value;
			if (value is Object o) return map.TryGetValue(o, out var mapped) ? mapped : o;
			if (depth > 10) return null;
			if (value is Array array)
			{
				var copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (var item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (value.GetType().IsValueType && value.GetType().Namespace == "UnityEngine") return value;
			// A serialized class without a parameterless constructor is made without one, its fields then copied.
			var result = value.GetType().IsValueType ? value
				: value.GetType().GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(value.GetType(), true)
					: System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(value.GetType());
			CopyFields(value, result, value.GetType(), map, depth + 1);
			return result;
		}
	}
}
