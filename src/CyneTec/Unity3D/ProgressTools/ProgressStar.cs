/*
 * A star item that shows either an empty background sprite or a filled foreground sprite. The fill
 * animation plays an Animator state and an AudioSource taken from the same object in Awake.
 */
using UnityEngine;

namespace Assets.CyneTec.Unity3D.ProgressTools
{
    public class ProgressStar : ProgressItemBase
    {
        public UISprite Background;
        public UISprite Foreground;
        private Animator _animator;
        private AudioSource _appearingSound;
        private bool _isFirst;
        private bool _isLast;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
            _appearingSound = GetComponent<AudioSource>();
        }

        public override void SetFill()
        {
            Background.gameObject.SetActive(false);
            Foreground.gameObject.SetActive(true);
        }

        public override void AnimateFill()
        {
            SetFill();
            _animator.Play("ZoomInOutAnimation");

            _appearingSound.Play();
        }

        public override void SetEmpty()
        {
            // The first star always looks filled, so the starting point shows even at progress 0.
            if (_isFirst)
            {
                SetFill();
            }
            else
            {
                Foreground.gameObject.SetActive(false);
                Background.gameObject.SetActive(true);

                // The last star uses its own empty sprite.
                Background.spriteName = _isLast ? "unmarkedStar_last" : "unmarkedStar";
            }
        }

        public override int GetWidth()
        {
            // Both size values come from the background sprite.
            return Background.width;
        }

        public override int GetHeight()
        {
            return Background.height;
        }

        public override int Depth
        {
            set
            {
                Background.depth = value;
                // The foreground is drawn three above the background and so also above the
                // segments, which use depth minus 1 and minus 2.
                Foreground.depth = value + 3;
            }
        }

        public override bool IsFirst
        {
            set { _isFirst = value; }
        }

        public override bool IsLast
        {
            set { _isLast = value; }
        }
    }
}
