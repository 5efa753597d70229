/*
 * Plays the game's sounds on top of MediaPlayerBase: randomly chosen feedback clips, sounds with
 * completion callbacks, a looping background track whose volume is faded, and sound effects cached
 * as AudioSource components keyed by clip name. Completion callbacks come from DispatcherTimer
 * components added to the current application's game object, with the interval set to the sound
 * duration plus any delay. Each timer destroys itself and leaves _dispatcherTimers when it fires.
 * The constructor only prepares the background source. Playback starts through
 * PlayBackgroundMusicIfEnabled, which reads the flag kept in the application's OptionsProvider.
 */
using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Animations;
using Assets.CyneTec.Unity3D.Media;
using Assets.CyneTec.Unity3D.Timer;
using Assets.Scripts;
using UnityEngine;
using Application = Assets.CyneTec.Unity3D.Application.ApplicationBase;

namespace Assets.Classes
{
	public class MediaPlayer : MediaPlayerBase
	{
		private const int IncorrectSoundsCount = 6;
		private const string IncorrectSoundName = "Unsuccess/try_again_";
		private const float MaxBackgroundVolume = 0.6f;
		private const float MinBackgroundVolume = 0.07f;

		private const string BackroundMusicFullFileName = "Sounds/common/Background_Music";

		private AudioSource _backgroundMusic;
		protected Dictionary<string, AudioSource> NameSoundEffectMap = new Dictionary<string, AudioSource>();

		private List<DispatcherTimer> _dispatcherTimers = new List<DispatcherTimer>(); 
		
		public MediaPlayer(GameObject root, string soundsPath) : base(root, soundsPath)
		{
			SetBackgroundMusic();
		}

		public void PlayIncorrectSound()
		{
			var random = new System.Random();
			// Next(6) yields 0 to 5, so names run from "Unsuccess/try_again_0" to
			// "Unsuccess/try_again_5". This numbering is zero-based, unlike PlaySoundRandomly.
			PlaySound(IncorrectSoundName + random.Next(IncorrectSoundsCount), true);
		}

		public TimeSpan PlaySoundRandomly(string prefixName, short soundsCount)
		{
			var random = new System.Random();
			// Next(1, soundsCount + 1) yields 1 to soundsCount. With a count of 3, the suffix is
			// 1, 2 or 3. The chosen sound's duration is returned so callers can wait for it.
			string soundName = prefixName + random.Next(1, soundsCount + 1);
			PlaySound(soundName, true);
			return GetSoundDuration(soundName);
		}

		public void PlaySound(string soundFileName, Action onComplete, bool isStopAllSounds = true, bool isLooped = false)
		{
			PlaySound(soundFileName, isStopAllSounds, isLooped);

			// The timer is kept in _dispatcherTimers so Finalize can destroy it if it has not
			// fired yet.
			var dt = Application.Current.gameObject.AddComponent<DispatcherTimer>();
			_dispatcherTimers.Add(dt);
			dt.Interval = GetSoundDuration(soundFileName);
			dt.Tick += (sender, args) =>
			{
				// The timer is removed and destroyed before the callback runs, so it fires once. A
				// null onComplete is allowed.
				UnityEngine.Object.Destroy(dt);
				_dispatcherTimers.Remove(dt);
				if (onComplete != null) onComplete();
			};
			dt.Begin();
		}

		public void DeferredSoundPlay(string soundFileName, int milliseconds, Action onComplete, bool isStopAllSounds = true)
		{
			DeferredSoundPlay(soundFileName, milliseconds, isStopAllSounds);

			var dt = Application.Current.gameObject.AddComponent<DispatcherTimer>();
			_dispatcherTimers.Add(dt);
			// The wait covers both the delay and the sound. A 2 s sound deferred by 500 ms
			// completes after 2.5 s.
			dt.Interval = GetSoundDuration(soundFileName) + TimeSpan.FromMilliseconds(milliseconds);
			dt.Tick += (sender, args) =>
			{
				UnityEngine.Object.Destroy(dt);
				_dispatcherTimers.Remove(dt);
				if (onComplete != null) onComplete();
			};
			dt.Begin();
		}
    
        public List<string> PlaySoundsLine(TimeSpan startTimeOffset, Action onComplete, params string[] sounds)
        {
			var dt = Application.Current.gameObject.AddComponent<DispatcherTimer>();
	        double totalSoundLineLength = 0;

	        for (int i = 0; i < sounds.Length; i++)
	        {
		        totalSoundLineLength += GetSoundDuration(sounds[i]).TotalMilliseconds;
	        }

	        // The total adds 500 ms between consecutive sounds and the start offset, with the
	        // offset truncated to whole milliseconds. Sounds of 1000, 1500 and 2000 ms with a 200
	        // ms offset give 4500 + 2 × 500 + 200 = 5700 ms.
	        totalSoundLineLength += (sounds.Length - 1) * 500 + (int)startTimeOffset.TotalMilliseconds;
	        dt.IntervalMilliseconds = (int)totalSoundLineLength;
	        _dispatcherTimers.Add(dt);
	        dt.Tick += (sender, args) =>
		    {
				UnityEngine.Object.Destroy(dt);
				_dispatcherTimers.Remove(dt);
				if (onComplete != null) onComplete();
			};
	        dt.Begin();
	        return PlaySoundsLine(startTimeOffset, sounds);
        }

		/// <summary>
		/// The cast throws InvalidCastException if Options is not an OptionsProvider. Changing the
		/// flag neither starts nor stops the track.
		/// </summary>
		public bool EnableBackgroundMusic
		{
			get
			{
				return ((OptionsProvider)Application.Options).EnableBackgroundMusic;
			}
			private set
			{
				((OptionsProvider)Application.Options).EnableBackgroundMusic = value;
			}
		}

		public void SwitchEnableBackgroundMusic()
		{
			EnableBackgroundMusic = !EnableBackgroundMusic;
		}

		/// <summary>
		/// An existing source is reused, so repeated calls do not add more AudioSource components
		/// to _root.
		/// </summary>
		private void SetBackgroundMusic()
		{
			if (_backgroundMusic == null)
			{
				_backgroundMusic = _root.AddComponent<AudioSource>();
			}

			_backgroundMusic.clip = Resources.Load<AudioClip>(BackroundMusicFullFileName);
			_backgroundMusic.loop = true;
			_backgroundMusic.volume = MaxBackgroundVolume;
		}

		public void PlayBackgroundMusicIfEnabled()
		{
			if (!EnableBackgroundMusic) return;
			// Without this check, a repeated call would restart a track that is already playing.
			if (_backgroundMusic.isPlaying) return;

			_backgroundMusic.Play();
		}

		public void StopBackgroundMusic()
		{
			_backgroundMusic.Stop();
		}

		public void MakeBackgroundMusicLoud()
		{
			TuneBackroundVolumeTo(MaxBackgroundVolume);
		}

		public void MakeBackgroundMusicQuiet()
		{
			TuneBackroundVolumeTo(MinBackgroundVolume);
		}

		private void TuneBackroundVolumeTo(float targetValue)
		{
			TuneBackroundVolumeTo(targetValue, 1.5f);
		}

		/// <summary>
		/// Fades linearly from the current volume to the target. Targets within 0.01 of the current
		/// volume are skipped. For example, going quiet moves 0.6 to 0.07 over 1.5 s. Each call
		/// adds its own Storyboard to _root, which is destroyed on completion. Overlapping fades
		/// all write the volume until each ends.
		/// </summary>
		private void TuneBackroundVolumeTo(float targetValue, float durationSec)
		{
			if (Math.Abs(targetValue - _backgroundMusic.volume) < 0.01f) return;

			var animation = new DoubleAnimation()
			{
				Duration = TimeSpan.FromSeconds(durationSec),
				From = _backgroundMusic.volume,
				To = targetValue
			};

			animation.Tick += value => { _backgroundMusic.volume = (float) value; };
			var storyboard = _root.AddComponent<Storyboard>();
			storyboard.Children.Add(animation);
			storyboard.Completed += (sender, args) => UnityEngine.Object.Destroy(storyboard);
			storyboard.Begin();
		}

		public AudioSource LoadSoundEffect(AudioClip soundClip)
		{
			// The cache is keyed by clip name, so a different clip with the same name gets the
			// already cached source.
			if (NameSoundEffectMap.ContainsKey(soundClip.name))
			{
				return NameSoundEffectMap[soundClip.name];
			}

			AudioSource currentSoundEffect = _root.AddComponent<AudioSource>();
			currentSoundEffect.clip = soundClip;

			NameSoundEffectMap.Add(soundClip.name, currentSoundEffect);

			// Significantly reduce the impact of 3D acoustics
			currentSoundEffect.panLevel = 0f;

			return currentSoundEffect;
		}

		public void StopSoundEffect(AudioClip soundClip)
		{
			// Names that were never loaded are ignored.
			if (NameSoundEffectMap.ContainsKey(soundClip.name))
			{
				NameSoundEffectMap[soundClip.name].Stop();
			}
		}

		public void PlaySoundEffect(AudioClip soundClip)
		{
			PlaySoundEffect(soundClip, true);
		}

		public void PlaySoundEffect(AudioClip soundClip, bool isStopAllSounds)
		{
			PlaySoundEffect(soundClip, isStopAllSounds, false);
		}

		public void PlaySoundEffect(AudioClip soundClip, bool isStopAllSounds, bool isLooped)
		{
			if (!NameSoundEffectMap.ContainsKey(soundClip.name))
			{
				// Effects are loaded lazily on first play.
				LoadSoundEffect(soundClip);
			}

			if (NameSoundEffectMap.ContainsKey(soundClip.name))
			{
				if (isStopAllSounds)
				{
					StopAllSounds();
				}

				AudioSource currentSoundEffect = NameSoundEffectMap[soundClip.name];
				// The loop flag is set on every play because one source is shared by all plays of
				// that clip.
				currentSoundEffect.loop = isLooped;
				currentSoundEffect.Play();
			}
		}

		/// <summary>
		/// Stops only cached effect sources, not the background music.
		/// </summary>
		public void StopAllSoundEffects()
		{
			foreach (var pair in NameSoundEffectMap)
			{
				pair.Value.Stop();
			}
		}

		/// <summary>
		/// Destroys timers that have not fired and all effect sources, then clears both collections
		/// before the base cleanup runs.
		/// </summary>
		public void Finalize()
		{
			foreach (var dispatcherTimer in _dispatcherTimers)
			{
				NGUITools.Destroy(dispatcherTimer);
			}

			_dispatcherTimers.Clear();
			
			foreach (var pair in NameSoundEffectMap)
			{
				NGUITools.Destroy(pair.Value);
			}

			NameSoundEffectMap.Clear();

			base.Finalize();
		}
	}
}
