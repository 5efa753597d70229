using System;
using UnityEngine;

namespace Assets.Scripts.Models.Rewards
{
    /// <summary>
    /// Tommy in the garage. The animator is expected to call ThumbsUpFinished, for example from an
    /// animation event at the end of the thumbs-up clip.
    /// </summary>
    public class GarageTommy : MonoBehaviour
    {
        private Animator _animator;
        private Action _thumbsUpCompleteAction;

        private void Awake()
        {
            _animator = GetComponent<Animator>();
        }

        public void Wave()
        {
            _animator.SetTrigger("Wave");
        }

        /// <summary>
        /// Tommy shows up if hidden and raises thumbsCount thumbs; onComplete runs when the
        /// animation ends.
        /// </summary>
        public void ThumbsUp(int thumbsCount, Action onComplete)
        {
            gameObject.SetActive(true);
            _thumbsUpCompleteAction = onComplete;
            _animator.SetInteger("ThumbsCount", thumbsCount);
            _animator.SetTrigger("ThumbsUp");
        }

        public void ThumbsUpFinished()
        {
            var handler = _thumbsUpCompleteAction;
            _thumbsUpCompleteAction = null;
            if (handler != null) handler();
        }
    }
}
