using Assets.CyneTec.Unity3D.Animations;
using UnityEngine;

namespace Assets.Scripts.Models
{
    /// <summary>
    /// Base of the tappable, animated pieces of an activity. While IsUserInteractionEnabled is off
    /// the collider is switched off, so NGUI delivers no presses to the object.
    /// </summary>
    public class PlayableMonoBehaviour : MonoBehaviour
    {
        private bool _isUserInteractionEnabled = true;

        public bool IsUserInteractionEnabled
        {
            get { return _isUserInteractionEnabled; }
            set
            {
                _isUserInteractionEnabled = value;

                if (collider != null)
                {
                    collider.enabled = value;
                }
            }
        }

        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
        }

        public virtual void Update()
        {
        }

        /// <summary>
        /// Removes every storyboard on this object; their Completed handlers never run.
        /// </summary>
        public void StopAllAnimations()
        {
            foreach (var storyboard in GetComponents<Storyboard>())
            {
                Destroy(storyboard);
            }
        }
    }
}
