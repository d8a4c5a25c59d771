// Stand-in for Unity's audio: AudioClip, AudioSource, AudioListener, Audio.AudioMixerSnapshot. No sound is made;
// sources keep their state: isPlaying from Play until Stop or until the clip's length has passed in Time.time (a looping
// source keeps playing).
using System;

namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		private int _samples;
		private int _frequency;

		public float length { get { return _frequency > 0 ? (float)_samples / _frequency : 0f; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			AudioClip clip = new AudioClip();
			clip.name = name;
			clip._samples = lengthSamples;
			clip._frequency = frequency;
			return clip;
		}
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public float pitch = 1f;
		public bool loop;
		private bool _playing;
		private float _start; // Time.time at which the clip's start is (or was) heard

		public bool isPlaying
		{
			get
			{
				if (!_playing || clip == null) return false;
				if (!loop && Time.time - _start >= clip.length) _playing = false;
				return _playing;
			}
		}

		// playback position in seconds
		public float time
		{
			get
			{
				if (!isPlaying) return 0f;
				float t = Math.Max(0f, Time.time - _start);
				return loop && clip.length > 0f ? t % clip.length : t;
			}
			set { _start = Time.time - value; }
		}

		public void Play() { _playing = true; _start = Time.time; }
		public void PlayDelayed(float delay) { _playing = true; _start = Time.time + delay; }
		public void Stop() { _playing = false; }
	}

	public sealed class AudioListener : Behaviour
	{
		public static bool pause;
		public static float volume = 1f;
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerSnapshot : Object
	{
		// the snapshot last transitioned to (null before any)
		public static AudioMixerSnapshot current;

		public void TransitionTo(float timeToReach)
		{
			current = this;
		}
	}
}
