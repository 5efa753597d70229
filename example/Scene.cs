// Builds the objects that the game's scene holds, as Unity loads a scene: the application object and
// one object a page, with the inspector fields that the code reads filled in, then wakes them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Example
{
    public static partial class Scene
    {
        private const int FillDepth = 4;

        /// <summary>Array and list fields: how many elements the scene gives them ("Type.Field").</summary>
        private static readonly Dictionary<string, int> Counts = new Dictionary<string, int>();

        private static readonly List<PageBase> Pages = new List<PageBase>();

        /// <summary>Inspector fields that the scene leaves unset, as their code has a default for them ("Type.Field").</summary>
        private static readonly HashSet<string> Unset = new HashSet<string> { "UIButtonLockable.ChildLockParentPanel" };

        /// <summary>Builds the scene under an object named "Scene", wakes it and runs its first frame.</summary>
        public static GameObject Build()
        {
            Pages.Clear();
            FreeHands.Clear();
            // The game runs as in the editor's play mode, with the Android bridge standing in for the device.
            UnityEngine.Application.platform = RuntimePlatform.WindowsEditor;
            // An open pop-up's background collider lies above the page, so NGUI's raycast hits nothing behind it.
            UICamera.topPopUp = () =>
            {
                var page = Assets.CyneTec.Unity3D.Application.ApplicationBase.NavigationController.ActivPage();
                return page != null && page.PopUps.Count > 0 ? page.PopUps[page.PopUps.Count - 1].gameObject : null;
            };
            var root = new GameObject("Scene");
            root.SetActive(false);
            // As under NGUI's UI root, the camera is the root's first child (StripManager looks for it there).
            Child(root, "Camera");
            var application = Child(root, "Application").AddComponent<Assets.Scripts.Application>();
            BuildPages(root, application);
            foreach (var component in root.GetComponentsInChildren<Component>(true).ToList())
            {
                Fill(component, 0);
            }
            Arrange(root, application);
            root.SetActive(true);
            Host.Step();
            return root;
        }

        private static readonly HashSet<Component> FreeHands = new HashSet<Component>();

        /// <summary>
        /// A hand hint that its page places itself: the hand sits in a holder of its own, as the hint
        /// moves its parent; it follows no objects, and its animator sends the events that end its clips.
        /// </summary>
        public static T Hand<T>(GameObject parent, string name) where T : Assets.CyneTec.Unity3D.HandHint.HandHintBase
        {
            var hand = Child(Child(parent, name), "Hand");
            hand.AddComponent<UISprite>().spriteName = "hand";
            hand.AddComponent<Animator>().runtimeAnimatorController = new PlaceholderAnimatorController { name = "hand" }
                .On("hand_Appears", "Appeared", 0.3f)
                .On("hand_Taps", "Finished", 0.7f)
                .On("Press", "Taken", 0.3f)
                .On("Unpress", "VisualUnpressed", 0.2f)
                .On("Unpress", "UnpressFinished", 0.4f);
            var hint = hand.AddComponent<T>();
            FreeHands.Add(hint);
            return hint;
        }

        public static GameObject Child(GameObject parent, string name)
        {
            var child = new GameObject(name);
            child.transform.parent = parent.transform;
            return child;
        }

        public static T Page<T>(GameObject root) where T : PageBase
        {
            var page = Child(root, typeof(T).Name).AddComponent<T>();
            Pages.Add(page);
            return page;
        }

        /// <summary>
        /// Gives every unset reference field that the inspector shows a value, as a scene holds it: a page
        /// field points at the scene's page, an object or component field at a child named after the
        /// field that carries the field's type, a sound or picture at a blank placeholder.
        /// </summary>
        public static void Fill(Component component, int depth)
        {
            if (component == null || depth > FillDepth || FreeHands.Contains(component)|| component.GetType().Assembly == typeof(GameObject).Assembly && !(component is MonoBehaviour))
            {
                return;
            }
            for (var type = component.GetType(); type != null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!field.IsPublic && field.GetCustomAttribute<SerializeField>() == null || field.GetCustomAttribute<HideInInspector>() != null
                        || Unset.Contains(type.Name + "." + field.Name))
                    {
                        continue;
                    }
                    var current = field.GetValue(component);
                    if (current is UnityEngine.Object unityObject ? unityObject != null : current != null && !(current is IList list && list.Count == 0))
                    {
                        continue;
                    }
                    var value = ValueFor(component, field, field.FieldType, field.Name, depth);
                    if (value != null)
                    {
                        field.SetValue(component, value);
                    }
                }
            }
        }

        private static object ValueFor(Component owner, FieldInfo field, Type type, string name, int depth)
        {
            if (type.IsArray || type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
                int count;
                if (!Counts.TryGetValue(field.DeclaringType.Name + "." + field.Name, out count))
                {
                    return null;
                }
                var items = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
                for (int i = 0; i < count; i++)
                {
                    items.Add(ValueFor(owner, field, elementType, name + i, depth));
                }
                if (!type.IsArray)
                {
                    return items;
                }
                var array = Array.CreateInstance(elementType, count);
                items.CopyTo(array, 0);
                return array;
            }
            if (typeof(PageBase).IsAssignableFrom(type) && type != typeof(PageBase))
            {
                return Pages.FirstOrDefault(type.IsInstanceOfType);
            }
            if (type == typeof(GameObject))
            {
                return name.EndsWith("Prefab") ? PrefabObject(name) : Child(owner.gameObject, name);
            }
            Type concrete;
            if (Concrete.TryGetValue(type, out concrete))
            {
                type = concrete;
            }
            if (typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && type != typeof(Component))
            {
                // A prefab field gets a prefab asset; any other field a child carrying its type.
                var holder = name.EndsWith("Prefab") ? PrefabObject(name) : Child(owner.gameObject, name);
                var component = type == typeof(Transform) ? holder.transform : holder.AddComponent(type);
                holder.AddComponent<BoxCollider>();
                if (component is Assets.CyneTec.Unity3D.HandHint.HandHintBase)
                {
                    // A hand hint plays its animations on an animator below it.
                    holder.AddComponent<Animator>();
                }
                Fill(component, depth + 1);
                return component;
            }
            if (type == typeof(AudioClip) || type == typeof(Texture2D) || type == typeof(Texture))
            {
                return Resources.Load(name, type);
            }
            if (type == typeof(RuntimeAnimatorController))
            {
                return new PlaceholderAnimatorController { name = name };
            }
            return null;
        }
    }
}
