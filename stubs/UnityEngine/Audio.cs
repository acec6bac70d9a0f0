// Stand-in for the Unity engine, which cannot run here: only what this project calls.
// Playing a sound prints "sound: CLIPNAME".
using System;

namespace UnityEngine
{
	public class AudioClip : Object
	{
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) => new AudioClip { name = name, length = (float)lengthSamples / frequency };
	}

	/// <summary>Playing until the last clip that it started has run its length.</summary>
	public class AudioSource : Component
	{
		public AudioClip clip;
		float playingUntil;

		public bool isPlaying => Time.time < playingUntil;

		public void Play()
		{
			playingUntil = Time.time;
			PlayOneShot(clip);
		}

		public void PlayOneShot(AudioClip clip)
		{
			Console.WriteLine("sound: " + clip.name);
			playingUntil = Math.Max(playingUntil, Time.time + clip.length);
		}

		public void Stop() => playingUntil = Time.time;
	}
}
