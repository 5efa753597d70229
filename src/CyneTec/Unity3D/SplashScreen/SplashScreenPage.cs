/*
 * Shows a splash panel and, once StartHide is called, waits TimeToShowSeconds with a
 * DispatcherTimer. It then fades the UIPanel's alpha from 1 over TimeToDissolutionSeconds with a
 * Storyboard. StartHideEvent fires just before the fade begins and FinishHideEvent when the
 * storyboard completes; after that both textures are unloaded and the object is destroyed. The
 * static LoadingTextValue is shared by every instance and is applied to LoadingTexture at Start.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.SplashScreen
{
    public class SplashScreenPage : MonoBehaviour
    {
        public UITexture Background;
        public UITexture LoadingTexture;
        public static Texture2D LoadingTextValue;
        public float TimeToShowSeconds = 3.5f;
        public float TimeToDissolutionSeconds = 0.3f;

        private UIPanel _panel;

        public event Action StartHideEvent;

        public event Action FinishHideEvent;

        protected virtual void OnStartHideEvent()
        {
            Action handler = StartHideEvent;
            if (handler != null)
            {
                handler();
            }
        }

        protected virtual void OnFinishHideEvent()
        {
            Action handler = FinishHideEvent;
            if (handler != null)
            {
                handler();
            }
        }

        private void Awake()
        {
            // Cached here for the fade animation, which writes the panel's alpha on each tick.
            _panel = GetComponent<UIPanel>();
        }

        private void Start()
        {
            if (LoadingTextValue != null)
            {
                LoadingTexture.mainTexture = LoadingTextValue;
            }
        }

        public void StartHide()
        {
            var dt = gameObject.AddComponent<DispatcherTimer>();
            dt.Interval = TimeSpan.FromSeconds(TimeToShowSeconds);
            dt.Tick += (sender, args) =>
            {
                // The timer is destroyed on its first tick so the fade is started only once.
                Destroy(dt);
                var doubleAnimation = new DoubleAnimation
                {
                    Duration = TimeSpan.FromSeconds(TimeToDissolutionSeconds),
                    From = 1f
                };
                doubleAnimation.Tick += value => _panel.alpha = (float)value;
                var storyboard = gameObject.AddComponent<Storyboard>();
                storyboard.Children.Add(doubleAnimation);
                OnStartHideEvent();
                storyboard.Begin();
                storyboard.Completed += (o, eventArgs) =>
                {
                    OnFinishHideEvent();
                    FinalizeSpalsh();
                };
            };
            dt.Begin();
        }

        public void StartHide(TimeSpan timeToShow)
        {
            // Overwrites the field, so later parameterless calls reuse this duration.
            TimeToShowSeconds = (float) timeToShow.TotalSeconds;
            StartHide();
        }

        private void FinalizeSpalsh()
        {
            // The background is detached from its UITexture before it is unloaded. The loading
            // texture is unloaded while still assigned, just before the object itself is
            // destroyed.
            var bkgTexture = Background.mainTexture;
            Background.mainTexture = null;
            Resources.UnloadAsset(bkgTexture);
            Resources.UnloadAsset(LoadingTexture.mainTexture);
            Destroy(gameObject);
        }
    }
}
