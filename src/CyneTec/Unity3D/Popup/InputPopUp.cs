/*
 * Text pop-up with an NGUI input field. Each frame the input's label copies the message font size,
 * and when BlockOkButtonIfEmpty is set, OK cannot be touched while the input is empty.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Popup
{
	public class InputPopUp : TextPopUp
	{
		public UIInput Input;
        public bool BlockOkButtonIfEmpty { private get; set; }

		public string InputText
		{
			get { return Input.value; }
		}

		protected override void Awake()
		{
			// Hides the text field that the on-screen keyboard would otherwise show, and is set
			// before base.Awake.
			TouchScreenKeyboard.hideInput = true;
			base.Awake();
		}

		protected override void Update()
		{
			Input.label.fontSize = Message.fontSize;

            if (BlockOkButtonIfEmpty)
            {
                OkButton.GetComponent<BoxCollider>().enabled = !string.IsNullOrEmpty(InputText);
            }
		    base.Update();
		}

		protected override void DisableTouches()
		{
			// Update no longer follows the input, so OK stays off while the pop-up closes.
			BlockOkButtonIfEmpty = false;
			base.DisableTouches();
		}

		public void SetPlaceholder(string text)
		{
			Input.defaultText = text;
		}
	}
}
