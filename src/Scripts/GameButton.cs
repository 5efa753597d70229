/*
 * Menu button for a game page. In Awake it either marks itself locked and opens the full-version
 * promo on click, in the lite version when LockedInLite is set, or adds navigation to TargetPage.
 * DrawCheckmark shows a reward-specific checkmark only when the target page's piece id is "-1". It
 * plays a zoom animation and the checkmark's sound when the mark goes from hidden to shown.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Application;
using Assets.CyneTec.Unity3D.Pages;
using Assets.Scripts.Models.Rewards;
using Assets.Scripts.Pages;
using UnityEngine;

namespace Assets.Scripts
{
	public class GameButton : MonoBehaviour
	{
		public GameObject Checkmark;
		public PageBase TargetPage;
		public bool LockedInLite;

		private UISprite _sprite;

		public void Awake()
		{
			_sprite = GetComponent<UISprite>();

			if (!ApplicationBase.Current.IsFullVersion && LockedInLite)
			{
				// The sprite atlas needs a sprite with the "_locked" suffix, for example "level1"
				// becomes "level1_locked".
				_sprite.spriteName = _sprite.spriteName + "_locked";
				// The current page is looked up at click time, so the promo opens on whichever
				// page is current then.
				gameObject.AddComponent<UIButtonSimple>().Click += (sender, args) 
					=> ((Application) ApplicationBase.Current).ShowFullVersionPromo(NavigationController.Pages[NavigationController.CurrentPageIndex]);
			}
			else
			{
				gameObject.AddComponent<UIButtonNavigateTo>().TargetPanel = TargetPage.gameObject;
			}
		}

		public void DrawCheckmark()
		{
			if (RewardsDataManager.Instance.CurrentReward == null)
			{
				Checkmark.SetActive(false);
				return;
			}

			// The previous visibility is kept so the animation plays only on a hidden-to-shown
			// change.
			bool wasCheckMarkDrawnEarlier = Checkmark.activeSelf;

			// The sprite name comes from the reward id, so id 3 gives "checkmark3".
			Checkmark.GetComponent<UISprite>().spriteName = "checkmark" + RewardsDataManager.Instance.CurrentReward.Id;
			if (!ApplicationBase.Current.IsFullVersion && LockedInLite)
			{
				Checkmark.SetActive(false);
			}
			else
			{
				// TargetPage must be a RewardablePageBase, or the cast throws.
				bool isCheckmarkAssociatedWithCurrentLevel = ((RewardablePageBase) TargetPage).GetPieceId() == "-1";
				Checkmark.SetActive(isCheckmarkAssociatedWithCurrentLevel);
			}

			if (!wasCheckMarkDrawnEarlier && Checkmark.activeSelf)
			{
				// The animation and sound are scheduled through PerformAfterDelay with zero delay
				// rather than run inline.
				gameObject.PerformAfterDelay(() =>
				{
					AnimateZoomInZoomOut(Checkmark);
					Checkmark.GetComponent<AudioSource>().Play();
				}, TimeSpan.Zero);
			}
		}

		private void AnimateZoomInZoomOut(GameObject objectToAnimate)
		{
			// Scales from 1 to 1.4 over 0.5 s, and AutoReverse brings it back to 1.
			var zoomInZoomOutAnimation = new Vector3Animation()
			{
				From = Vector3.one,
				To = new Vector3(1.4f, 1.4f, 1.4f),
				AutoReverse = true,
				Duration = TimeSpan.FromSeconds(0.5),
				EasingFunction = new Assets.CyneTec.Unity3D.Animations.EasingFunction.QuarticEase() { EasingMode = Assets.CyneTec.Unity3D.Animations.EasingFunction.EasingMode.EaseIn }
			};

			zoomInZoomOutAnimation.Tick += value =>
			{
				objectToAnimate.transform.localScale = (Vector3) value;
			};
			var storyboard = gameObject.AddComponent<Storyboard>();
			storyboard.Children.Add(zoomInZoomOutAnimation);
			storyboard.Begin();
		}
	}
}
