using UnityEngine;

namespace Uurnog
{
	/// <summary>
	/// Plays bleeps on free voices of ToneManager, at once or at a DSP time. A bleep finding no
	/// free voice is not heard.
	/// </summary>
	public class BleepManager : OctopusManagerBase
	{
		ToneManager toneManager;

		void Awake()
		{
			toneManager = Octopus.GetManager<ToneManager>();
		}

		/// <summary>
		/// Plays one of the bleep's clips, chosen at random.
		/// </summary>
		public void AllocateAndPlay(Bleep bleep, Transform transform, float volume = 1, double dspTime = 0)
		{
			AllocateAndPlay(bleep, bleep == null ? 0 : Random.Range(0, bleep.clips.Length), transform, volume, dspTime);
		}

		/// <summary>
		/// A dspTime of 0 plays at once. The voice is released when the clip ends.
		/// </summary>
		public void AllocateAndPlay(Bleep bleep, int variation, Transform transform, float volume, double dspTime)
		{
			ToneVoice voice = bleep == null ? null : toneManager.GetFreeVoiceOrNull();
			if (voice == null)
				return;
			AudioClip clip = bleep.clips[variation];
			voice.Take().SchedulePlay(clip, bleep.mixerGroup, dspTime, false, bleep.volume * volume, 0, bleep.pitch);
			voice.ReleaseAndDecay(System.Math.Max(dspTime, toneManager.GetAccurateDspTime()) + clip.length / bleep.pitch);
		}
	}
}
