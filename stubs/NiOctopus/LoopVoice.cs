// Stand-in for the maker's NiOctopus library: a looping voice following a transform.
using UnityEngine;
using Uurnog;

namespace NiOctopus
{
	/// <summary>
	/// Lifecycle: Take, then Play, then ReleaseAndDecay, after which it frees itself once faded.
	/// </summary>
	public class LoopVoice : VoiceBase
	{
		public AudioSource source;

		ToneManager toneManager;
		Transform target;
		bool isFree = true;
		Bleep bleep;
		float volumeMultiplier;
		float decayLength;
		bool decaying;
		float decayT = 1;

		protected override void Awake()
		{
			base.Awake();
			toneManager = Octopus.GetManager<ToneManager>();
		}

		public LoopVoice Take(Transform transform)
		{
			isFree = false;
			target = transform;
			this.transform.position = target.position;
			return this;
		}

		/// <summary>
		/// Loops the bleep's first clip at its volume and pitch times the multipliers.
		/// </summary>
		public void Play(Bleep bleep, float volume, float pitch)
		{
			this.bleep = bleep;
			decaying = false;
			decayT = 1;
			source.clip = bleep.clips[0];
			source.outputAudioMixerGroup = toneManager.mixerGroups[bleep.mixerGroup];
			source.loop = true;
			SetVolumeMultiplier(volume);
			SetPitchMultiplier(pitch);
			source.Play();
		}

		public void SetVolumeMultiplier(float multiplier)
		{
			volumeMultiplier = multiplier;
			source.volume = bleep.volume * volumeMultiplier * decayT;
		}

		public void SetPitchMultiplier(float multiplier)
		{
			source.pitch = bleep.pitch * multiplier;
		}

		/// <summary>
		/// Fades the voice out over decayLength seconds, then stops and frees it.
		/// </summary>
		public void ReleaseAndDecay(float decayLength)
		{
			this.decayLength = decayLength;
			decaying = true;
		}

		void Update()
		{
			if (isFree)
				return;
			transform.position = target.position;
			if (!decaying)
				return;
			decayT = decayLength == 0 ? 0 : Mathf.Max(decayT - Time.deltaTime / decayLength, 0);
			SetVolumeMultiplier(volumeMultiplier);
			if (decayT == 0)
			{
				source.Stop();
				isFree = true;
			}
		}

		public override bool IsFree()
		{
			return isFree;
		}
	}
}
