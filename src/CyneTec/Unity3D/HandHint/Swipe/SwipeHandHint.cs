/*
 * Plays a swipe gesture in one of four directions from InitPosition. Play places the parent,
 * clears any rotation or mirroring left from an earlier Play, then flips or rotates the hand for
 * Direction and starts hand_swipe. Stop and Finished clear IsAnimating; Stop also switches to
 * Idle.
 */
using UnityEngine;
using Assets.CyneTec.Unity3D.Animations;

namespace Assets.CyneTec.Unity3D.HandHint.Swipe
{
    public class SwipeHandHint: HandHintBase
    {
        public UnityEngine.UI.Scrollbar.Direction Direction;

        public void Init(Vector2 from, UnityEngine.UI.Scrollbar.Direction direction, bool isLocalPosition = false)
        {
            Init(from, isLocalPosition);
            Direction = direction;
        }

        public override void Play()
        {
            IsAnimating = true;
            UpdateInitPosition();

            UpdatePosition(transform.parent, InitPosition);

            // Without this, an earlier RightToLeft mirror would stay on a later vertical swipe,
            // and an earlier rotation would stay on a later horizontal one.
            InitTransform();

            switch (Direction)
            {
                // LeftToRight uses the unmirrored, unrotated hand. RightToLeft mirrors it on x,
                // and the vertical cases rotate it by 90 or -90 degrees about z.
                case UnityEngine.UI.Scrollbar.Direction.LeftToRight:
                    transform.localScale = Vector3.one;
                    break;
                case UnityEngine.UI.Scrollbar.Direction.RightToLeft:
                    transform.localScale = new Vector3(-1, 1, 1);
                    break;
                case UnityEngine.UI.Scrollbar.Direction.BottomToTop:
                    Vector3 upRotation = transform.localEulerAngles;
                    upRotation.z = 90f;
                    transform.localEulerAngles = upRotation;
                    break;
                case UnityEngine.UI.Scrollbar.Direction.TopToBottom:
                    Vector3 downRotation = transform.localEulerAngles;
                    downRotation.z = -90f;
                    transform.localEulerAngles = downRotation;
                    break;
            }


            Animator.Play("hand_swipe");
        }

        private void InitTransform()
        {
            Vector3 rotation = transform.localEulerAngles;
            rotation.z = 0f;
            transform.localEulerAngles = rotation;
            transform.localScale = Vector3.one;
        }

        public override void Stop()
        {
            IsAnimating = false;
            Animator.Play("Idle");
        }

        /// <summary>
        /// Clears only IsAnimating and leaves the animator state as it is.
        /// </summary>
        void Finished()
        {
            IsAnimating = false;
        }
    }
}
