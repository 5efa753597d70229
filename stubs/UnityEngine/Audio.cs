// Stand-in for Unity's AudioClip and AudioSource: nothing is heard; Play writes "sound: <clip>" to the log and the
// source counts as playing for the clip's length.
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, float lengthSeconds) { return new AudioClip { name = name, length = lengthSeconds }; }
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public float pitch = 1f;
		public float panLevel = 1f;
		[NonSerialized] double playingUntil = -1;

		public bool isPlaying { get { return playingUntil >= 0 && (loop || Time.unscaledD < playingUntil - 1e-6); } }

		public void Play()
		{
			if (clip == null) return;
			Host.Log("sound: " + clip.name);
			playingUntil = Time.unscaledD + clip.length;
		}

		public void Stop() { playingUntil = -1; }

		void OnDisable() { Stop(); }
	}
}
