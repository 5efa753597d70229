/*
 * NGUI pop-up that shows a texture scaled to fit the screen, with up to three buttons. Awake fixes
 * the button priority order Yes, Cancel, Later and looks up the UIPanel. Init must follow: it
 * raises the panel depth, sets the texture, which gives Message its size, and then sizes and
 * activates the first count buttons from that size. Start refits the button colliders to the final
 * sprite sizes and shows or hides CloseButton.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.Layout;
using Assets.CyneTec.Unity3D.Pages;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
    public class ImagePopUp : PopUpBase
    {
        /// <summary>
        /// Button height as a share of Message height: with a 400-pixel-high image and 20, each
        /// button is 80 pixels high.
        /// </summary>
        public int ButtonsHeightInPercents = 20;

        public int MarginPercent = 5;

        protected override Transform ObjectForOpenCloseAnimation
        {
            get { return Message.transform; }
        }

        public GameObject CancelButton;
        public GameObject LaterButton;
        public UIWidget Message;
        public GameObject YesButton;
        public GameObject CloseButton;
        public bool ShowCloseButton = false;

        private UIPanel _panel;

        /// <summary>
        /// The index order decides which buttons remain at a smaller count: 1 keeps Yes, and 2
        /// keeps Yes and Cancel.
        /// </summary>
        private List<GameObject> _buttonsOrderedByPriority = new List<GameObject>();

        protected override void Awake()
        {
            _buttonsOrderedByPriority.Add(YesButton);
            _buttonsOrderedByPriority.Add(CancelButton);
            _buttonsOrderedByPriority.Add(LaterButton);

            _panel = GetComponent<UIPanel>();

            // On a prefab without a panel, returning here skips base.Awake, so the open animation
            // is not started.
            if (_panel == null)
            {
                Debug.LogError("ImagePopup - Awake: No panel on ImagePopup prefab");
                return;
            }

            base.Awake();
        }

        protected override void Start()
        {
            base.Start();
            foreach (GameObject button in _buttonsOrderedByPriority)
            {
                // Refits each collider to the sprite size that SetButtonsCount gave its button.
                button.GetComponent<UISprite>().ResizeCollider();
            }
            CloseButton.SetActive(ShowCloseButton);
        }

        private void ConfigureButton(GameObject button, float buttonWidth, float buttonHeight)
        {
            var spriteButton = button.GetComponent<UISprite>();
            spriteButton.width = (int) buttonWidth;
            spriteButton.height = (int) buttonHeight;
        }
        public void Init(Texture texture)
        {
            Init(texture, 3);
        }
        public void Init(Texture texture, int buttonCount)
        {
            // Takes NGUI's next unused depth so this panel draws above the panels already present.
            _panel.depth = UIPanel.nextUnusedDepth;

            SetTexture(texture);
            // Must come after SetTexture, because button sizes are computed from Message's width
            // and height, which SetTexture sets to the texture size.
            SetButtonsCount(buttonCount);
        }

        protected virtual void SetButtonsCount(int count)
        {
            // Example: a Message 600 wide with count 2 gives 300 per button; with count 1 it gives
            // 600, which is halved to 300 below.
            float buttonWidth = ((float)Message.width / count);
            float buttonHeight = Message.height/100f*ButtonsHeightInPercents;
            foreach (var button in _buttonsOrderedByPriority)
            {
                button.SetActive(false);   
            }
            // A single button is narrowed to half the width and pinned to the bottom centre of the
            // image.
            if (count == 1)
            {
                buttonWidth *= 0.5f;
                var button = _buttonsOrderedByPriority[0];
                button.GetComponent<UISprite>().pivot = UIWidget.Pivot.Bottom;
                button.GetComponent<UIAnchor>().side = UIAnchor.Side.Bottom;
            }
            // Counts above three activate only the three buttons in the list.
            for (int i = 0, size=System.Math.Min(count, _buttonsOrderedByPriority.Count); i < size; i++)
            {
                ConfigureButton(_buttonsOrderedByPriority[i], buttonWidth, buttonHeight);
                _buttonsOrderedByPriority[i].SetActive(true);
            }
        }

        protected virtual void SetTexture(Texture texture)
        {
            Shader shader = Shader.Find("Unlit/Transparent Colored");
            if (shader != null)
            {
                Material material = new Material(shader);
                material.mainTexture = Message.mainTexture = texture;
                Message.material = material;
                Message.color = Color.white;
                Message.MakePixelPerfect();
                // The margin is computed from the screen width only. Example: a 1000-pixel-wide
                // screen at 5 percent gives 50 pixels, which are removed from each side of both
                // screen dimensions before fitting.
                float marginInPixels = Screen.width / 100f * MarginPercent;
                Vector2 size = new Vector2(texture.width, texture.height);
                Message.width = texture.width;
                Message.height = texture.height;
                // Message is sized to the raw texture first and then scaled by the factor Stretch
                // returns for the reduced screen area. Message must be a UITexture for the
                // SetScale call.
                float scale = Stretch.FindScaleCoefficientUniform(Stretch.ScreenSize - Vector2.one * marginInPixels * 2, size);
                (Message as UITexture).SetScale(size*scale);
            }
        }

        protected override void DisableTouches()
        {
			// Turns off only the box colliders of these three buttons during the close animation,
			// rather than every child collider as PopUpBase does.
			DisableBoxColliderForButton(YesButton);
			DisableBoxColliderForButton(LaterButton);
			DisableBoxColliderForButton(CancelButton);
		}

        private void DisableBoxColliderForButton(GameObject button)
        {
            if (button != null)
            {
                var collider = button.GetComponent<BoxCollider>();
                if (collider != null)
                {
                    collider.enabled = false;
                }
            }
        }
    }
}
