/*
 * Builds one NGUI toggle for each member of the enum type of Value. The toggles share a group
 * number, so only one stays on, and turning one on writes its enum member back to Value. Value
 * must therefore hold a non-null enum before Start runs. Row labels come from RadiobuttonsLabels
 * or from the member name. The first and last rows get top and bottom background sprites. The
 * background is then sized to fit the rows' colliders.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.CyneTec.Unity3D.Layout;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Settings
{
    public class SettingsRadioButtonGroup : SettingsControlBase<IComparable>
    {
        public GameObject RadioButtonPrefab;

        public UILabel Label;
        public string Title;

        public UIList ContentList;
        public Dictionary<IComparable, string> RadiobuttonsLabels = new Dictionary<IComparable, string>();

        private readonly Dictionary<IComparable, UIToggle> _valueCheckboxesMap = new Dictionary<IComparable, UIToggle>();

        /// <summary>
        /// The counter is static, so each group built in the session gets its own group number and
        /// groups do not switch each other's toggles off.
        /// </summary>
        private static int _lastGroupIndex = 1; 

        private void Start()
        {
            if (Value == null)
            {
                Debug.LogError("Value of SettingsRadioButtonGroup can not be null.");
                return;
            }

            if (!(Value is Enum))
            {
                Debug.LogError("Value.GetType() of SettingsRadioButtonGroup must be Enum.");
                return;
            }

            // The fallback label is looked up before any rows are added, so it cannot pick up a
            // row's label.
            if (Label == null)
            {
                Label = ContentList.GetComponentInChildren<UILabel>();
            }

            Label.text = Title;
           

            Array enums = Enum.GetValues(Value.GetType());

            int currentGroupIndex = _lastGroupIndex;
            _lastGroupIndex++;

            for (int i = 0; i < enums.Length; i++)
            {
                var enumElement = (IComparable)enums.GetValue(i);
                
                GameObject itemGameObject = NGUITools.AddChild(ContentList.gameObject, RadioButtonPrefab);
                var uiCheckbox = itemGameObject.GetComponent<UIToggle>();
                uiCheckbox.group = currentGroupIndex;
                _valueCheckboxesMap.Add(enumElement, uiCheckbox);

                var value = enumElement;
                uiCheckbox.onChange.Add(
                    new EventDelegate(() =>
                        {
                            // Only a toggle turning on writes Value, so toggles being switched off
                            // inside the group do not overwrite it.
                            if (uiCheckbox.value) Value = value;
                        }));
                // Toggles for the other members are switched off, while the matching one keeps the
                // state it came with from the prefab.
                if (!Value.Equals(value))
                {
                    uiCheckbox.value = false;
                }

                var uiLabel = uiCheckbox.gameObject.GetComponentInChildren<UILabel>();
                if (uiLabel != null)
                {
                    // Without a mapping, a member named Low shows as "Low" and its row is named
                    // "1. Low".
                    string labelText = value.ToString();
                    if (RadiobuttonsLabels.ContainsKey(value))
                    {
                        labelText = RadiobuttonsLabels[value];
                    }

                    uiLabel.text = labelText;
                    itemGameObject.name = (i + 1) + ". " + labelText;
                }

                if (i == 0)
                {
                    var childSprites = itemGameObject.GetComponentsInChildren<UISprite>();
                    var background = childSprites.FirstOrDefault(s => s.name == "Background");
                    if (background != null)
                    {
                        background.spriteName = "RadiobuttonTopBackground";
                    }
                }

                // With a single enum member both branches run, and the bottom sprite wins.
                if (i == enums.Length-1)
                {
                    var childSprites = itemGameObject.GetComponentsInChildren<UISprite>();
                    var background = childSprites.FirstOrDefault(s => s.name == "Background");
                    if (background != null)
                    {
                        background.spriteName = "RadiobuttonBotomBackground";
                    }
                }
            }

            float height = 20;
            float maxWidth = 0;
            for (int i = 0; i < ContentList.gameObject.transform.childCount; i++)
            {
                var child = ContentList.gameObject.transform.GetChild(i);
                // Every child of ContentList, not only the new rows, gets its index prefixed, so a
                // row "1. Low" at index 0 becomes "0. 1. Low".
                child.name = i + ". " + child.name;


                BoxCollider boxCollider = child.GetComponent<BoxCollider>();
                if (boxCollider != null)
                {
                    // The height is 20 plus the sum of the row heights, and the width is the
                    // widest row. For example, three rows of 300x40 give a size of 300x140.
                    height += boxCollider.size.y;
                    float width = boxCollider.size.x;
                    if (width > maxWidth) maxWidth = width;
                }
            }
            SetSize(new Vector3(maxWidth, height));
        }

        private void SetSize(Vector3 size)
        {
            var background = gameObject.GetComponent<UISprite>();
            background.width = (int)size.x;
            background.height = (int)size.y;
            // For a size of 300x140 the list is placed at (-150, 40), putting its left edge at the
            // background's left and its top 30 units below the top.
            ContentList.transform.localPosition = new Vector3(-size.x * 0.5f, (size.y * 0.5f) - 30, -0.5f);
        }
    }
}
