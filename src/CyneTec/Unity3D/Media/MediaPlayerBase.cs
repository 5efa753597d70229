using System;
using System.Collections.Generic;
using Assets.CyneTec.Unity3D.Timer;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.Media
{
    /// <summary>
    /// Plays sounds by name. Clips load from Resources under the sounds path, e.g. "Sounds/" plus
    /// "Complements/correct2", and each gets its own AudioSource on the root object, kept until
    /// Finalize.
    /// </summary>
    public class MediaPlayerBase
    {
        /// <summary>
        /// Pause between two sounds of a sounds line.
        /// </summary>
        private const int SoundsLinePauseMilliseconds = 500;

        protected GameObject _root;
        private readonly string _soundsPath;

        private readonly Dictionary<string, AudioSource> _sounds = new Dictionary<string, AudioSource>();
        private readonly List<DispatcherTimer> _deferredSounds = new List<DispatcherTimer>();

        public MediaPlayerBase(GameObject root, string soundsPath)
        {
            _root = root;
            _soundsPath = soundsPath;
        }

        public void PlaySound(string soundFileName, bool isStopAllSounds = true, bool isLooped = false)
        {
            AudioSource sound = GetSound(soundFileName);
            if (sound == null) return;

            if (isStopAllSounds)
            {
                StopAllSounds();
            }

            sound.loop = isLooped;
            sound.Play();
        }

        /// <summary>
        /// Plays the sound after the given delay. Finalize cancels a sound that is still waiting.
        /// </summary>
        public void DeferredSoundPlay(string soundFileName, int milliseconds, bool isStopAllSounds = true)
        {
            var dt = _root.AddComponent<DispatcherTimer>();
            _deferredSounds.Add(dt);
            dt.IntervalMilliseconds = milliseconds;
            dt.Tick += (sender, args) =>
            {
                UnityEngine.Object.Destroy(dt);
                _deferredSounds.Remove(dt);
                PlaySound(soundFileName, isStopAllSounds);
            };
            dt.Begin();
        }

        /// <summary>
        /// Plays the sounds one after another, the first at once.
        /// </summary>
        public List<string> PlaySoundsLine(params string[] sounds)
        {
            return PlaySoundsLine(TimeSpan.Zero, sounds);
        }

        /// <summary>
        /// Plays the sounds one after another, the first after startTimeOffset and each next one
        /// 500 ms after the one before it ends. Returns the names in playing order.
        /// </summary>
        public List<string> PlaySoundsLine(TimeSpan startTimeOffset, params string[] sounds)
        {
            var soundsLine = new List<string>();
            TimeSpan offset = startTimeOffset;
            foreach (string sound in sounds)
            {
                // The first sound stops whatever plays; the rest of the line must not cut it.
                DeferredSoundPlay(sound, (int) offset.TotalMilliseconds, soundsLine.Count == 0);
                soundsLine.Add(sound);
                offset += GetSoundDuration(sound) + TimeSpan.FromMilliseconds(SoundsLinePauseMilliseconds);
            }

            return soundsLine;
        }

        /// <summary>
        /// Zero when the clip cannot be loaded.
        /// </summary>
        public TimeSpan GetSoundDuration(string soundFileName)
        {
            AudioSource sound = GetSound(soundFileName);
            if (sound == null) return TimeSpan.Zero;

            return TimeSpan.FromSeconds(sound.clip.length);
        }

        public void StopSound(string soundFileName)
        {
            if (_sounds.ContainsKey(soundFileName))
            {
                _sounds[soundFileName].Stop();
            }
        }

        /// <summary>
        /// Stops the sounds played by name; sounds waiting to start are left alone.
        /// </summary>
        public void StopAllSounds()
        {
            foreach (var pair in _sounds)
            {
                pair.Value.Stop();
            }
        }

        /// <summary>
        /// Cancels the waiting sounds and removes every AudioSource made for a sound, so the clips
        /// can be unloaded. Later calls load them again.
        /// </summary>
        public void Finalize()
        {
            foreach (var dt in _deferredSounds)
            {
                UnityEngine.Object.Destroy(dt);
            }

            _deferredSounds.Clear();

            foreach (var pair in _sounds)
            {
                pair.Value.Stop();
                UnityEngine.Object.Destroy(pair.Value);
            }

            _sounds.Clear();
        }

        private AudioSource GetSound(string soundFileName)
        {
            AudioSource sound;
            if (_sounds.TryGetValue(soundFileName, out sound))
            {
                return sound;
            }

            var clip = Resources.Load<AudioClip>(_soundsPath + soundFileName);
            if (clip == null)
            {
                Debug.LogWarning("MediaPlayer: can not find sound " + _soundsPath + soundFileName);
                return null;
            }

            sound = _root.AddComponent<AudioSource>();
            sound.clip = clip;
            _sounds.Add(soundFileName, sound);
            return sound;
        }
    }
}
