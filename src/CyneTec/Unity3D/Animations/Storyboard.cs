/*
 * Component that runs a list of animations together: Begin enables it and initializes every child,
 * then each Update ticks the enabled children with the frame's deltaTime until none is enabled,
 * when it disables itself, raises Completed and destroys itself.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Animations
{
    public class Storyboard : MonoBehaviour
    {
        public bool IsEnabled = false;
        public List<SimpleAnimationBase> Children = new List<SimpleAnimationBase>();

        public bool IsDestroyOnStop = true;

        public event EventHandler Completed;
        protected virtual void OnCompleted()
        {
            // Copying the delegate to a local keeps a handler removed between the null check and
            // the call from causing a null invocation.
            EventHandler handler = Completed;
            if (handler != null) handler(this, EventArgs.Empty);
        }

        public void Begin()
        {
            IsEnabled = true;

            foreach (var simpleAnimation in this.Children)
            {
                simpleAnimation.InitAnimation();
            }
        }

       
        void Update()
        {
            if(!IsEnabled) return;

            // With an empty Children list this stays true, so the first Update after Begin
            // completes at once.
            bool allStopped = true;

            foreach (var animation in this.Children)
            {
                if (animation.IsEnabled)
                {
                    allStopped = false;
                    animation.OnTick(Time.deltaTime);
                }
            }

            if (allStopped)
            {
                IsEnabled = false;
                OnCompleted();
                // Runs after Completed and whatever IsDestroyOnStop holds; that flag only governs
                // Stop.
                NGUITools.Destroy(this);
            }
        }

        public void Stop()
        {
            IsEnabled = false;

            if (IsDestroyOnStop)
                NGUITools.Destroy(this);

        }
    }
}
