/*
 * Drives the cauldron view by fading a word label in and out, switching the soup Animator between
 * spinning and idle, and lighting firework particle systems one per call in turn. Word fades run
 * on a single Storyboard component that is replaced on each call. Delayed steps use a
 * DispatcherTimer component added to this game object, which destroys itself on its first tick.
 * The firework position is a static field shared by all instances; it is read from and written
 * back to Application.AppOptions.FireworkIndex. StopSpin raises SpinStopEvent after the sound and
 * animator have been switched back.
 */
using System;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;
using TimeSpan = System.TimeSpan;

namespace Assets.Scripts.Models.MagicForest
{
    public class Cauldron : MonoBehaviour
    {
        /// <summary>
        /// NGUI color tag put in front of every word, so the label draws the word in this color.
        /// </summary>
        private const string WordColor = "[0f0fff]";

        /// <summary>
        /// Static, so every Cauldron instance shares it; it stays -1 until Awake loads the stored
        /// value.
        /// </summary>
        private static int _fireworksIndex = -1;

        public UILabel WordLabel;
        public RuntimeAnimatorController[] SpinControllers;
        public ParticleSystem[] RealFireworks;
        public AudioClip MixingSoundClip;

        private Animator _soupAnimator;
        private Storyboard _wordStoryboard;
        private int _fireworksCount;

        public event Action SpinStopEvent;

        private void OnSpinStopEvent()
        {
            Action handler = SpinStopEvent;
            if (handler != null) handler();
        }

        // Use this for initialization
        private void Awake()
        {
            WordLabel.alpha = 0;

            _fireworksCount = RealFireworks.Length;
            // A stored value at or past the end of RealFireworks is wrapped back to 0 by
            // PlayFireworks.
            _fireworksIndex = Application.AppOptions.FireworkIndex;
            _soupAnimator = GetComponent<Animator>();
            // Font size is 27% of the widget height; for example, a height of 200 gives (int)54.0
            // = 54.
            WordLabel.fontSize = (int)(0.27f * gameObject.GetComponent<UIWidget>().height);
        }

        /// <summary>
        /// Sets the text, then fades the label alpha over 700 ms and the outline alpha over 500 ms,
        /// starting the outline at beginTimeForOutline; onComplete runs when the storyboard reports
        /// Completed.
        /// </summary>
        private void AnimateAlphaWord(string word, float from, float to, TimeSpan beginTimeForOutline, Action onComplete)
        {
            WordLabel.text = WordColor + word;

            var animationWord = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(700),
                From = from,
                To = to
            };

            animationWord.Tick += (value) => WordLabel.alpha = (float)value;

            var animationOutline = new DoubleAnimation
            {
                Duration = TimeSpan.FromMilliseconds(500),
                From = from,
                To = to,
                BeginTime = beginTimeForOutline
            };

            // The outline stays white and only its alpha follows the animation.
            animationOutline.Tick += (value) => WordLabel.effectColor = new Color(1, 1, 1, (float)value);

            // Any storyboard still running is destroyed first, so two storyboards never drive the
            // label at the same time.
            if(_wordStoryboard != null)
            {
                Destroy(_wordStoryboard);
            }

            _wordStoryboard = gameObject.AddComponent<Storyboard>();

            _wordStoryboard.Children.Add(animationWord);
            _wordStoryboard.Children.Add(animationOutline);

            _wordStoryboard.Completed += delegate
            {
                if (onComplete != null)
                {
                    onComplete();
                }
            };

            _wordStoryboard.Begin();
        }

        public void AnimateHideWord(string word)
        {
            // Both fades start together and run from 1 to 0; no callback is given.
            AnimateAlphaWord(word, 1.0f, 0f, TimeSpan.Zero, null);
        }

        public void AnimateShowWord(string word, Action onComplete)
        {
            // The outline starts 500 ms late, so the text is fully shown at 700 ms and the outline
            // at 1000 ms.
            AnimateAlphaWord(word, 0f, 1f, TimeSpan.FromMilliseconds(500), onComplete);
        }

        /// <summary>
        /// After the delay, puts in the controller at controllerIndex, which must lie inside
        /// SpinControllers, and sets the same bools as StopSpin; the timer fires once because it
        /// destroys itself.
        /// </summary>
        public void FillWithColor(int controllerIndex, TimeSpan delay)
        {
            var dt = gameObject.AddComponent<DispatcherTimer>();
            dt.Interval = delay;
            dt.Tick += (sender, args) =>
                       {
                           _soupAnimator.runtimeAnimatorController = SpinControllers[controllerIndex];
                           _soupAnimator.SetBool("StartSpin", false);
                           _soupAnimator.SetBool("BackToIdle", true);
                           Destroy(dt);
                       };

            dt.Begin();
        }

        /// <summary>
        /// Example with 3 fireworks and a stored index of 2: firework 2 is lit and 3 is stored, and
        /// the next call wraps to 0. When duration ends, the timer stops emission on every
        /// firework, not just the one it lit.
        /// </summary>
        public void PlayFireworks(TimeSpan duration)
        {
            if(_fireworksIndex >= _fireworksCount)
            {
                _fireworksIndex = 0;
            }

            RealFireworks[_fireworksIndex].enableEmission = true;

            _fireworksIndex++;
            Application.AppOptions.FireworkIndex = _fireworksIndex;

            var dt = gameObject.AddComponent<DispatcherTimer>();
            dt.Interval = duration;
            dt.Tick += (sender, args) =>
                       {
                           Destroy(dt);
                           StopAllFireworks();
                       };

            dt.Begin();
        }

        public void StartSpin()
        {
            // The mixing sound starts together with the spin state; StopSpin stops the same clip.
            Application.MediaPlayer.PlaySoundEffect(MixingSoundClip);

            _soupAnimator.SetBool("StartSpin", true);
            _soupAnimator.SetBool("BackToIdle", false);
        }

        public void StopSpin()
        {
            Application.MediaPlayer.StopSoundEffect(MixingSoundClip);

            _soupAnimator.SetBool("StartSpin", false);
            _soupAnimator.SetBool("BackToIdle", true);

            // Listeners run after the animator has been set back to idle.
            OnSpinStopEvent();
        }

        /// <summary>
        /// Returns the cauldron to a blank state: fireworks stop and are cleared, any word fade is
        /// destroyed, and the label is hidden.
        /// </summary>
        public void Reset()
        {
            StopAllFireworks();
            ClearAllFireworks();

            if(_wordStoryboard != null)
            {
                Destroy(_wordStoryboard);
            }

            WordLabel.alpha = 0;
        }

        public void ClearAllFireworks()
        {
            foreach (ParticleSystem firework in RealFireworks)
            {
                // Clear(true) also clears child particle systems, so no particles stay on screen.
                firework.Clear(true);
            }
        }

        /// <summary>
        /// Only turns off emission, so particles already emitted remain until they die or
        /// ClearAllFireworks runs.
        /// </summary>
        private void StopAllFireworks()
        {
            foreach (ParticleSystem firework in RealFireworks)
            {
                firework.enableEmission = false;
            }
        }
    }
}
