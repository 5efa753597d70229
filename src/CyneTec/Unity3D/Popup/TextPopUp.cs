/*
 * Drives a text popup made of a title, a message, up to three buttons and a cross close control,
 * on top of PopUpBase. Font sizes are kept as base values and rescaled from the screen size at
 * Awake and whenever any of them changes. The popup size lives in PopupRelativeSize, which
 * SettingStretch copies into the popup widget's UIStretch at Awake and on every Update. Alignment
 * setters move a label's pivot and its UIAnchor together. When AnimateOpenClose is off, Awake
 * hides both panels and a short timer shows them again; disabling the component destroys the whole
 * game object.
 */
using System;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;



namespace Assets.CyneTec.Unity3D.Popup
{
    public class TextPopUp : PopUpBase
    {
        public GameObject CancelButton;
        public UILabel CancelButtonLable;
        public GameObject LaterButton;
        public UILabel LaterButtonLabel;
        public GameObject OkButton;
        public UILabel OkButtonLable;
        public UILabel Title;
        public UILabel Message;
        public UIWidget PopUpWidget;
        public UIPanel HeaderPanel;
        public GameObject CrossCancel;

        // Стартовые размеры шрифтов     
        private float _titleFontSize = 20;
        private float _messageFontSize = 19;
        private float _cancelFontSize = 18;
        private float _laterFontSize = 20;
        private float _okFontSize = 20;

        /// <summary>
        /// Fraction of the parent area the popup widget stretches to; SizeType overwrites it, and
        /// it only reaches the UIStretch on the next SettingStretch call, at the latest the next
        /// Update.
        /// </summary>
        public Vector2 PopupRelativeSize = new Vector2(0.75f, 0.65f);
        private TextPopupType _sizeType = TextPopupType.CenteredPopup;
        private TextAlignment _messageAlignment = TextAlignment.Center;
        private TextAlignment _titleAlignment = TextAlignment.Center;
        private bool _messageColorBlack = true;


        /// <summary>
        /// Write-only; while the cross is hidden, ExtendCrossCollider skips it. Awake always starts
        /// it hidden.
        /// </summary>
        public bool CrossCancelVisible
        {         
            set { CrossCancel.gameObject.SetActive(value);}
        }

        /// <summary>
        /// Setting any of the five size properties rescales all five labels at once, so every label
        /// reference must already be assigned.
        /// </summary>
        public float TitleFontSize
        {
            get { return _titleFontSize;}
            set
            {
                _titleFontSize = value;
                CalculateAndSetFontSizes();
            }
        }

        public float MessageFontSize
        {
            get { return _messageFontSize;}
            set
            {
                _messageFontSize = value;
                CalculateAndSetFontSizes();
            }
        }

        public float CancelFontSize
        {
            get { return _cancelFontSize;}
            set
            {
                _cancelFontSize = value;
                CalculateAndSetFontSizes();
            }
        }

        public float LaterFontSize
        {
            get { return _laterFontSize;}
            set
            {
                _laterFontSize = value;
                CalculateAndSetFontSizes();
            }
        }

        public float OkFontSize
        {
            get { return _okFontSize;}
            set
            {
                _okFontSize = value;
                CalculateAndSetFontSizes();
            }
        }

        public TextPopupType SizeType
        {
            get { return _sizeType; }
            set
            {
                _sizeType = value;

                // Each type sets both the relative size and the message alignment. The alignment
                // is applied to the label at once, while the size waits for the next stretch pass.
                switch (_sizeType)
                {

                    case TextPopupType.FullScreenPopup:
                        PopupRelativeSize = new Vector2(0.94f, 0.94f);
                        MessageAlignment = TextAlignment.Left;
                        break;

                    case TextPopupType.CenteredPopup:
                        PopupRelativeSize = new Vector2(0.75f, 0.65f);
                        MessageAlignment = TextAlignment.Center;
                        break;

                    default:
                        // The value is already stored in _sizeType before this throws.
                        throw new ArgumentOutOfRangeException();

                }
            }
        }

        public TextAlignment MessageAlignment
        {
            get { return _messageAlignment; }
            set
            {
                _messageAlignment = value;

                // Message must carry a UIAnchor. Left and Right keep the current vertical offset
                // and inset the text by 0.1 of the width, while Center resets both offsets to
                // zero.
                var anchor = Message.GetComponent<UIAnchor>();

                switch (_messageAlignment)
                {


                    case TextAlignment.Left:
                        Message.pivot = UIWidget.Pivot.Left;

                        anchor.side = UIAnchor.Side.Left;
                        anchor.relativeOffset = new Vector2(0.1f, anchor.relativeOffset.y);
                        break;

                    case TextAlignment.Center:
                        Message.pivot = UIWidget.Pivot.Center;

                        anchor.side = UIAnchor.Side.Center;
                        anchor.relativeOffset = new Vector2(0, 0);
                        break;

                    case TextAlignment.Right:
                        Message.pivot = UIWidget.Pivot.Right;

                        anchor.side = UIAnchor.Side.Right;
                        anchor.relativeOffset = new Vector2(-0.1f, anchor.relativeOffset.y);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        public TextAlignment TitleAlignment
        {
            get { return _titleAlignment; }
            set
            {
                _titleAlignment = value;
                Title.pivot = UIWidget.Pivot.Left;

                var anchor = Title.GetComponent<UIAnchor>();

                // Same mapping as MessageAlignment, applied to the title label and its UIAnchor.
                switch (_titleAlignment)
                {

                    case TextAlignment.Left:
                        Title.pivot = UIWidget.Pivot.Left;

                        anchor.side = UIAnchor.Side.Left;
                        anchor.relativeOffset = new Vector2(0.1f, anchor.relativeOffset.y);
                        break;

                    case TextAlignment.Center:
                        Title.pivot = UIWidget.Pivot.Center;

                        anchor.side = UIAnchor.Side.Center;
                        anchor.relativeOffset = new Vector2(0, 0);
                        break;

                    case TextAlignment.Right:
                        Title.pivot = UIWidget.Pivot.Right;

                        anchor.side = UIAnchor.Side.Right;
                        anchor.relativeOffset = new Vector2(-0.1f, anchor.relativeOffset.y);
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

            }
        }


        /// <summary>
        /// The header panel is kept one depth above the popup's own panel, e.g. 10 puts the header
        /// at 11, so the header draws over the body.
        /// </summary>
        public int Depth
        {
            set {
                    GetComponent<UIPanel>().depth = value;
                    HeaderPanel.depth = value + 1;
            }
        }

        protected override Transform ObjectForOpenCloseAnimation
        {
            get { return PopUpWidget.transform; }
        }

        protected override void Awake()
        {
            CalculateAndSetFontSizes();
            SettingStretch();
            CrossCancelVisible = false;

            // Without an open animation both panels start fully transparent and a 50 ms
            // DispatcherTimer makes them opaque; on its first tick the timer stops and destroys
            // itself, so it fires only once.
            if (!AnimateOpenClose)
            {
                var gameObjectPanel = gameObject.GetComponent<UIPanel>();
                gameObjectPanel.alpha = HeaderPanel.alpha = 0f;

                var dt = gameObject.AddComponent<DispatcherTimer>();
                dt.Interval = new TimeSpan(0, 0, 0, 0, 50);
                dt.Tick += delegate(object sender, EventArgs args)
                {
                    gameObjectPanel.alpha = HeaderPanel.alpha = 1f;
                    dt.Stop();
                    Destroy(dt);
                };

                dt.Begin();
            }

            
            // The base class runs only after fonts, stretch, the cross and the fade are set up.
            base.Awake();
        }

        protected override void Update()
        {
            // Reapplied every frame so that changes to PopupRelativeSize and to the cross widget's
            // size take effect without an explicit call.
            SettingStretch();
            ExtendCrossCollider();

            base.Update();
        }

        void OnDisable()
        {
            // Disabling the popup destroys its game object, so the same popup cannot be hidden and
            // shown again.
            Destroy(gameObject);
        }

        void CalculateAndSetFontSizes()
        {
            float screenWidth = Screen.width;
            float screenHeigth = Screen.height;

            // Landscape scales by 5.5% of screen height per 20 base units, portrait and square
            // screens by 4%. Example: 1920x1080 gives k = 1080 * 0.055 / 20 = 2.97, so a title
            // base of 20 becomes 59; on 1080x1920, k = 3.84 and the title becomes 76.
            float k = screenWidth > screenHeigth ? (screenHeigth * 0.055f) / 20f : (screenHeigth * 0.04f) / 20f;



            // The int cast drops the fraction, so sizes round down.
            Title.fontSize = (int)(TitleFontSize * k);
            Message.fontSize = (int)(MessageFontSize * k);
            CancelButtonLable.fontSize = (int)(CancelFontSize * k);
            LaterButtonLabel.fontSize = (int)(LaterFontSize * k);
            OkButtonLable.fontSize = (int)(OkFontSize * k);

        }

        public bool MessageColorBlack
        {
            get { return _messageColorBlack; }
            set
            {   
                _messageColorBlack = value;
                // Only black or white are possible; any other color must be set on Message
                // directly.
                Message.color = _messageColorBlack ? Color.black : Color.white; 
            }
        }

        void SettingStretch()
        {
            var popUpStretch = PopUpWidget.GetComponent<UIStretch>();
            popUpStretch.relativeSize = PopupRelativeSize;



        }

        void ExtendCrossCollider()
        {
            // activeInHierarchy is false when the cross or any of its parents is inactive.
            if (!CrossCancel.activeInHierarchy) return;

            var cross = CrossCancel.GetComponent<UIWidget>();
            var box = CrossCancel.GetComponent<BoxCollider>();

            // The touch area is made larger than the visible cross, e.g. a 40x30 widget gets a
            // 64x45 collider; the two-argument Vector3 leaves depth at zero.
            box.size = new Vector3(cross.width * 1.6f, cross.height * 1.5f);
        }


        /// <summary>
        /// Only counts 1, 2 and 3 change anything; other values leave the buttons as they are. When
        /// okButtonLeft is true, Ok gets the positive x offset and Cancel the negative one, and
        /// every button sits at vertical offset -0.3.
        /// </summary>
        public void SetButtonsCount(int count, bool okButtonLeft)
        {


            // This case hides Later and Cancel and centres Ok horizontally without changing its
            // vertical offset or label stretch. It does not activate Ok.
            if (count == 1)
            {

                LaterButton.SetActive(false);
                CancelButton.SetActive(false);

                OkButton.GetComponent<UIAnchor>().relativeOffset.x = 0;
            }

            if (count == 2)
            {

                // The stretch that sizes each button sits on its child UILabel, not on the button
                // object itself.
                OkButton.GetComponentInChildren<UILabel>().GetComponent<UIStretch>().relativeSize = new Vector2(0.34f, 0.17f);
                CancelButton.GetComponentInChildren<UILabel>().GetComponent<UIStretch>().relativeSize = new Vector2(0.34f, 0.17f);

                OkButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(okButtonLeft ? 0.24f : -0.24f, -0.3f);
                CancelButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(okButtonLeft ? -0.24f : 0.24f, -0.3f);

                // Cancel is not activated here, so after an earlier one-button setup it stays
                // hidden.
                LaterButton.SetActive(false);
            }

            if (count == 3)
            {
                // Later is centred between Ok and Cancel. Ok's label gets a slightly larger
                // stretch than the other two.
                LaterButton.SetActive(true);



                OkButton.GetComponentInChildren<UILabel>().GetComponent<UIStretch>().relativeSize = new Vector2(0.24f, 0.18f);
                CancelButton.GetComponentInChildren<UILabel>().GetComponent<UIStretch>().relativeSize = new Vector2(0.225f, 0.17f);
                LaterButton.GetComponentInChildren<UILabel>().GetComponent<UIStretch>().relativeSize = new Vector2(0.225f, 0.17f);

                OkButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(okButtonLeft ? 0.32f : -0.32f, -0.3f);
                CancelButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(okButtonLeft ? -0.32f : 0.32f, -0.3f);
                LaterButton.GetComponent<UIAnchor>().relativeOffset = new Vector2(0, -0.3f);
            }

        }

        public void SetTitle(String text)
        {
            Title.text = text;
        }

        public void SetMessage(String text)
        {
            Message.text = text;
        }

        public void SetOkButtonLable(String text)
        {
            OkButtonLable.text = text;
        }

        public void SetCancelButtonLable(String text)
        {
            CancelButtonLable.text = text;
        }



        /// <summary>
        /// Turns off the colliders of all four controls so they no longer take touches; the
        /// components themselves stay active.
        /// </summary>
        protected override void DisableTouches()
        {
            DisableBoxColliderForButton(OkButton);
            DisableBoxColliderForButton(LaterButton);
            DisableBoxColliderForButton(CancelButton);
            DisableBoxColliderForButton(CrossCancel);
        }

        private static void DisableBoxColliderForButton(GameObject button)
        {
            // A missing button or a button without a BoxCollider is skipped instead of throwing.
            if (button != null)
            {
                var box = button.GetComponent<BoxCollider>();
                if (box != null)
                {
                    box.enabled = false;
                }
            }
        }

    }
}
