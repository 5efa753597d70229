using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.ResourcesHelpers;
using UnityEngine;

namespace Assets.Scripts.Models.MakeWords
{
    /// <summary>
    /// The picture of the word to make. A texture set for a later task waits until StartFlipping
    /// turns the canvas edge-on, and is shown as it turns back.
    /// </summary>
    public class Canvas : MonoBehaviour
    {
        private const float HalfFlipDurationSeconds = 0.3f;

        public UITexture Picture;

        private Texture _nextTexture;

        /// <summary>
        /// The first task's picture is shown at once; a later one waits for StartFlipping.
        /// </summary>
        public void SetTexture(string path, bool firstTime)
        {
            var texture = ResourcesWrapper.Load(path, TextureFormat.RGBA32, FilterMode.Bilinear) as Texture;
            if (firstTime)
            {
                Unload();
                Picture.mainTexture = texture;
            }
            else
            {
                _nextTexture = texture;
            }
        }

        /// <summary>
        /// Narrows the canvas to nothing, swaps in the waiting picture, then widens it back; finished
        /// runs when the flip ends.
        /// </summary>
        public void StartFlipping(Action finished = null)
        {
            AnimateWidth(1, 0, () =>
            {
                if (_nextTexture != null)
                {
                    ResourcesWrapper.UnloadAsset(Picture.mainTexture);
                    Picture.mainTexture = _nextTexture;
                    _nextTexture = null;
                }
                AnimateWidth(0, 1, finished);
            });
        }

        public void Unload()
        {
            ResourcesWrapper.UnloadAsset(Picture.mainTexture);
            Picture.mainTexture = null;
            if (_nextTexture != null)
            {
                ResourcesWrapper.UnloadAsset(_nextTexture);
                _nextTexture = null;
            }
        }

        /// <summary>
        /// A tap on the picture needs the collider, so switching it off ignores taps.
        /// </summary>
        public void SetTouchDetection(bool enable)
        {
            collider.enabled = enable;
        }

        private void AnimateWidth(float from, float to, Action onComplete)
        {
            var animation = new DoubleAnimation
            {
                Duration = TimeSpan.FromSeconds(HalfFlipDurationSeconds),
                From = from,
                To = to
            };
            animation.Tick += value =>
            {
                var scale = transform.localScale;
                scale.x = (float) value;
                transform.localScale = scale;
            };

            var storyboard = gameObject.AddComponent<Storyboard>();
            storyboard.Children.Add(animation);
            storyboard.Completed += (sender, args) => { if (onComplete != null) onComplete(); };
            storyboard.Begin();
        }
    }
}
