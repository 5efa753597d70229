/*
 * Holds the state and helpers shared by the hand hints. Subclasses set the start point through
 * Init and implement Play and Stop. InitPosition follows InitObject when one is set; it is copied
 * in Update once per newly assigned object, and again whenever UpdateInitPosition is called.
 * UpdatePosition writes in local or world space according to IsLocalPosition, and disabling the
 * component calls Stop.
 */
using UnityEngine;
using Assets.CyneTec.Unity3D.Animations;

namespace Assets.CyneTec.Unity3D.HandHint
{
    public abstract class HandHintBase : MonoBehaviour
    {
        public bool IsAnimating { get; protected set; }
        public GameObject InitObject;
        public Vector2 InitPosition;
        public bool IsLocalPosition;
        /// <summary>
        /// Found among the children in Awake, so it is null until Awake has run.
        /// </summary>
        protected Animator Animator;

        private GameObject _initObject;

        protected void Init(Vector2 from, bool isLocalPosition)
        {
            IsAnimating = false;
            InitPosition = from;
            IsLocalPosition = isLocalPosition;
        }

        protected virtual void Awake()
        {
            Animator = GetComponentInChildren<Animator>();
        }

        public abstract void Play();

        public abstract void Stop();

        protected virtual void Update()
        {
            if (InitObject != null && InitObject != _initObject)
            {
                InitPosition = InitObject.transform.position;
                _initObject = InitObject;
            }
        }

        /// <summary>
        /// Runs on every disable, so each subclass's Stop must work even when nothing is playing.
        /// </summary>
        private void OnDisable()
        {
            Stop();
        }

        protected void UpdateInitPosition()
        {
            if (InitObject != null)
            {
                InitPosition = InitObject.transform.position;
                _initObject = InitObject;
            }
        }

        /// <summary>
        /// The Vector2 converts to a Vector3 with z set to 0, so the transform's z is reset by
        /// every call.
        /// </summary>
        protected void UpdatePosition(Transform targetTransform, Vector2 value)
        {
            if (IsLocalPosition)
            {
                targetTransform.localPosition = value;
            }
            else
            {
                targetTransform.position = value;
            }
        }
    }
}
