// Stand-in for Unity's audio: the DSP clock, sources playing clips, silent clips, and the mixers
// and their groups (UnityEngine.Audio) that the game's scripts route sound to. Nothing is heard.
using System;

namespace UnityEngine
{
	/// <summary>
	/// DSP time advances in blocks of 1024 samples at 48 kHz, so it can stay unchanged across
	/// a frame, as real DSP time does.
	/// </summary>
	public static class AudioSettings
	{
		const int sampleRate = 48000;
		const int blockSize = 1024;

		public static double dspTime { get; private set; }

		internal static void Update()
		{
			long samples = (long)Time.frameCount * sampleRate / 60;
			dspTime = (double)(samples / blockSize * blockSize) / sampleRate;
		}
	}

	public sealed class AudioClip : Object
	{
		public float length { get; private set; }

		/// <summary>
		/// A silent clip of that many samples.
		/// </summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	/// <summary>
	/// Plays its clip from the DSP time it was scheduled for, from its start time at its pitch,
	/// until the clip ends, unless it loops, or until it is stopped.
	/// </summary>
	public sealed class AudioSource : Behaviour
	{
		bool playing;
		double start;

		public AudioClip clip { get; set; }
		public Audio.AudioMixerGroup outputAudioMixerGroup { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public float panStereo { get; set; }
		public float time { get; set; }
		public bool loop { get; set; }

		public bool isPlaying
		{
			get { return playing && (loop || AudioSettings.dspTime < start + (clip.length - time) / pitch); }
		}

		public void Play()
		{
			PlayScheduled(AudioSettings.dspTime);
		}

		public void PlayScheduled(double time)
		{
			playing = true;
			start = Math.Max(time, AudioSettings.dspTime);
		}

		public void Stop()
		{
			playing = false;
		}
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}

	public class AudioMixerGroup : Object
	{
	}
}
