/*
 * Swaps the sprite name on this GameObject's UISprite between a pressed and a normal name. Start
 * finds the UISprite, records its atlas and settles the normal name. OnPress sets the name and
 * calls MakePixelPerfect when SetSourceSize is on. Disabling the button or resuming the app forces
 * the released state.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Pages
{
	[ExecuteInEditMode]
	public class UIImageButtonSimple : MonoBehaviour
	{
		#region Properties

		[HideInInspector]
		public UIAtlas Atlas;
		[HideInInspector]
		public string PressedSpriteName;
		[HideInInspector]
		public string NormalSpriteName;
		[HideInInspector]
		public UISprite TargetUiSprite;
		public bool SetSourceSize;

		#endregion

		#region Init methods

		private void Start()
		{
			TargetUiSprite = gameObject.GetComponent<UISprite>();
			if (TargetUiSprite == null)
			{
				Debug.LogError("UIImageButtonSimple: can not find UISprite. Please, add UISprite for this GameObject.");
			}
			else
			{
				Atlas = TargetUiSprite.atlas;
				// An empty NormalSpriteName keeps the sprite already set in the scene, and a release
				// puts that sprite back.
				if (!string.IsNullOrEmpty(NormalSpriteName))
				{
					TargetUiSprite.spriteName = NormalSpriteName;
				}
				else
				{
					NormalSpriteName = TargetUiSprite.spriteName;
				}
			}
		}
		#endregion

		#region Aux methods

		private void OnPress(bool pressed)
		{
			TargetUiSprite.spriteName = pressed ? PressedSpriteName : NormalSpriteName;
			if (SetSourceSize)
			{
				TargetUiSprite.MakePixelPerfect();
			}
		}

		#endregion

		#region Helpers methods

		private void OnApplicationPause(bool pauseStatus)
		{
			// Only a resume resets the sprite, so a press that was held when the app paused is not
			// left drawn as pressed.
			if (!pauseStatus)
				OnPress(false);
		}

		private void OnDisable()
		{
			OnPress(false);
		}
		#endregion

	}
}
