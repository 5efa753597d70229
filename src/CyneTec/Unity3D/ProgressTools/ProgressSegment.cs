/*
 * Draws the link between two items as an unmarked sprite with a marked sprite over it.
 * FillProgress animates the marked sprite's width through a Storyboard and runs the caller's
 * callback once that animation completes.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ProgressTools
{
    public class ProgressSegment : MonoBehaviour
    {
        /// <summary>
        /// Progress, in items, that lies before this segment.
        /// </summary>
        public float CountMarketStarsBefore;
        public UISprite Marked;
        public UISprite Unmarked;
        private Storyboard _storyboard;

        private void Start()
        {
            SetEmpty();
        }

        public int Depth
        {
            set
            {
                // Both sprites sit just below the depth the bar gives, with the marked sprite over
                // the unmarked one.
                Unmarked.depth = value - 2;
                Marked.depth = value - 1;
            }
        }

        public void SetEmpty()
        {
            Marked.width = 1;
        }

        public void FillProgress(float progress, Action callback, bool animate = true)
        {
            float progressPerItem = progress - CountMarketStarsBefore;
            // Progress 2.3 with 2 before gives 0.3 of the unmarked width; anything past 1 is
            // capped at full width.
            int width = (int) (Mathf.Min(1.0f, progressPerItem)*Unmarked.width);

            if (Marked.width != width)
            {
                // Destroying the previous storyboard keeps a single animation driving the width.
                if (_storyboard != null)
                {
                    Destroy(_storyboard);
                }

                _storyboard = gameObject.AddComponent<Storyboard>();

                var animation = new DoubleAnimation
                    {
                        From = Marked.width,
                        To = width,
                        Duration = TimeSpan.FromSeconds(animate ? 0.5 : 00)
                    };

                animation.Tick += value => { Marked.width = (int) (float) value; };

                _storyboard.Children.Add(animation);

                _storyboard.Completed += delegate(object sender, EventArgs args)
                    {
                        if (callback != null)
                        {
                            callback();
                        }
                    };

                _storyboard.Begin();
            }
        }

        public void SetWidth(int width)
        {
            Unmarked.width = width;
            Vector3 pos = Unmarked.transform.localPosition;
            // The marked sprite is placed at the unmarked sprite's centre minus half its width,
            // which is its left edge.
            pos.x -= width*0.5f;
            Marked.transform.localPosition = pos;
        }
    }
}
