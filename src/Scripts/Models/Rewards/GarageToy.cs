using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Animations.EasingFunction;
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    /// <summary>
    /// A collected toy standing in the garage or the backyard. Id links it to a RewardModel.
    /// </summary>
    public class GarageToy : MonoBehaviour
    {
        public string Id;

        /// <summary>
        /// Shows the toy growing from nothing to its size with an overshoot, then calls onComplete.
        /// </summary>
        public void PresentAsNew(Action onComplete)
        {
            gameObject.SetActive(true);
            var size = transform.localScale;
            transform.localScale = Vector3.zero;
            AnimateScale(Vector3.zero, size, TimeSpan.FromSeconds(1),
                new BackEase {EasingMode = EasingMode.EaseOut, Amplitude = 1.5f}, () =>
                {
                    if (onComplete != null) onComplete();
                });
        }

        /// <summary>
        /// Shrinks a shown toy to nothing and hides it; its size is kept for the next showing.
        /// </summary>
        public void DisappearAnimating()
        {
            if (!gameObject.activeSelf) return;

            var size = transform.localScale;
            AnimateScale(size, Vector3.zero, TimeSpan.FromSeconds(0.5), new QuadraticEase {EasingMode = EasingMode.EaseIn}, () =>
            {
                gameObject.SetActive(false);
                transform.localScale = size;
            });
        }

        private void AnimateScale(Vector3 from, Vector3 to, TimeSpan duration, EasingFunctionBase easing, Action onComplete)
        {
            var animation = new Vector3Animation
            {
                From = from,
                To = to,
                Duration = duration,
                EasingFunction = easing
            };
            animation.Tick += value => transform.localScale = (Vector3) value;

            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(animation);
            storyboard.Completed += (sender, args) => onComplete();
            storyboard.Begin();
        }
    }
}
