/*
 * Builds a scrollable settings list. Awake maps each settings control type to its prefab, so
 * AddControl<T> works only after Awake. AddControl instantiates the prefab under SettingsList,
 * prefixes its name with its insertion index and points its drag handler at this object's
 * UIScrollView. Start redirects the drag handlers of the parent's children, clips the panel to the
 * full width and 90% of the screen height, and scales and positions the list so that the first
 * row's collider spans the Background width.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Layout;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public class SettingsHelper : MonoBehaviour
    {
        public UIList SettingsList;
        public UIScrollView ScrollView;
        public UISprite Background;

        public GameObject CheckboxPrefab;
        public GameObject SliderPrefab;
        public GameObject TitlePrefab;
        public GameObject RedirectPrefab;
        public GameObject RadioButtonsGroupPrefab;
        public GameObject ButtonSimplePrefab;

        /// <summary>
        /// The indexer is used on this map, so calling AddControl with a type not listed here
        /// throws KeyNotFoundException.
        /// </summary>
        public Dictionary<Type, GameObject> _prefabsDictionary;

        private readonly List<GameObject> _setttingsControls = new List<GameObject>();

        public void Awake()
        {
            _prefabsDictionary = new Dictionary<Type, GameObject>
                {
                    {typeof (SettingsCheckbox), CheckboxPrefab}, {typeof (SettingsSlider), SliderPrefab},
                    {typeof (SettingsTitle), TitlePrefab}, {typeof (SettingsRedirect), RedirectPrefab},
                    {typeof (SettingsRadioButtonGroup), RadioButtonsGroupPrefab},
                    {typeof (SettingsButtonSimple), ButtonSimplePrefab}
                };
        }

        public void Start()
        {
            if (SettingsList != null)
            {
                //correct colliders
                var panel = gameObject.transform.parent.gameObject;
                var scrollView = gameObject.GetComponent<UIScrollView>();
                // Every child of the parent that has a UIDragScrollView is pointed at this
                // object's scroll view, so dragging any of them scrolls the list.
                for (int i = 0; i < panel.transform.childCount; i++)
                {
                    var item = panel.transform.GetChild(i);
                    var dragable = item.GetComponent<UIDragScrollView>();
                    if (dragable != null)
                    {
                        dragable.scrollView = scrollView;
                    }
                }

                gameObject.transform.localPosition = Vector3.zero;
                var panelComp = ScrollView.GetComponent<UIPanel>();
                panelComp.clipRange = new Vector4(0f, 0f, Screen.width, Screen.height*0.9f);

                if (SettingsList.transform.childCount > 0)
                {
                    var firstItem = SettingsList.transform.GetChild(0);

                    BoxCollider boxCollider = firstItem.GetComponent<BoxCollider>();
                    float width = Background.width;

                    // For example, a Background width of 600 and a collider width of 300 give coef
                    // 2, so the list is drawn at twice its size.
                    float coef = width/boxCollider.size.x;

                    float xpos = width*0.5f;
                    // With a screen height of 1000, a collider height of 50 and coef 2, ypos is
                    // 500 - 50 = 450. The list then sits at y 400 after the 5% drop and at x -300,
                    // half of the width.
                    float ypos = Screen.height*0.5f - ((boxCollider.size.y*coef)*0.5f);

                    SettingsList.transform.localScale = Vector3.one*coef;
                    SettingsList.transform.localPosition = new Vector3(-xpos, ypos - (Screen.height*0.05f));
                }
            }
        }

        public T AddControl<T>()
            where T : MonoBehaviour
        {
            if (SettingsList == null)
            {
                Debug.LogError("Can`t find SettingsList.");
                return null;
            }

            GameObject prefab = _prefabsDictionary[typeof (T)];

            if (prefab == null)
            {
                Debug.LogError("No good prefab for specified type.");
                return null;
            }

            GameObject itemGameObject = NGUITools.AddChild(SettingsList.gameObject, prefab);
            // The third control added gets the prefix "2.", so names sort in insertion order.
            itemGameObject.name = _setttingsControls.Count + "." + itemGameObject.name;
            _setttingsControls.Add(itemGameObject);

            var settingsControlMonoBehaviour = itemGameObject.GetComponent<T>();
            if (settingsControlMonoBehaviour == null)
            {
                Debug.LogError("settingsControlMonoBehaviour is null for " + itemGameObject.name);
            }

            var scrollView = gameObject.GetComponent<UIScrollView>();
            // The prefab must carry a UIDragScrollView, or the next line throws.
            var dragable = itemGameObject.GetComponent<UIDragScrollView>();
            dragable.scrollView = scrollView;

            return settingsControlMonoBehaviour;
        }
    }
}
