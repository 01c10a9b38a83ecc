/*
 * A single two-source voice that plays one clip, split into left and right sources for stereo
 * width, unison detune and offset. Its lifecycle is Take, then SchedulePlay, then ReleaseVoice or
 * ReleaseAndDecay. SchedulePlay and both release methods throw on a voice that is free or already
 * decaying. Update applies a linear attack and decay envelope each frame using ToneManager's
 * smoothed DSP time, and frees the voice once the decay reaches zero.
 */
using System;
using System.Linq;
using NiOctopus;
using Toolbox;
using UnityEngine;
using UnityEngine.Audio;

namespace Uurnog
{
	public class ToneVoice : VoiceBase
	{
		public AudioSource leftSource;
		public AudioSource rightSource;

		ToneManager toneManager;

		/// <summary>
		/// isFree is the pool flag read by ToneManager. The two scheduled flags tell Update whether
		/// an envelope is still running.
		/// </summary>
		bool isFree = true;
		bool hasScheduledAttack = false;
		double scheduledAttack;
		float attackLength;
		bool hasScheduledDecay = false;
		double scheduledDecay;
		float decayLength;

		float leftVolume = 1f;
		float rightVolume = 1f;

		float decayT = 1f;

		protected override void Awake()
		{
			base.Awake();

			toneManager = Octopus.GetManager<ToneManager>();
		}

		public ToneVoice Take()
		{
			if (!isFree)
			{
				throw new InvalidOperationException("Take() was called on an allocated voice!");
			}

			isFree = false;
			return this;
		}

		public void SchedulePlay(AudioClip audioClip, int mixerGroup, double dspTime, bool loop, float volume = 1f, float panning = 0f, float pitch = 1f, float attackLength = 0f,
			float phase = 0f, float stereoSeparation = 0f, float balance = 0f, float stereoOffset = 0f, float unison = 0f, float decayLength = 0f)
		{
			ThrowErrorIfFreeOrDecaying();

			leftSource.Stop();
			rightSource.Stop();

			leftSource.outputAudioMixerGroup = rightSource.outputAudioMixerGroup = toneManager.mixerGroups[mixerGroup];

			leftVolume = volume;
			rightVolume = volume;

			// Balance only applies when the sources are split. A positive balance lowers the left
			// side and a negative one lowers the right, so balance 0.25 leaves left at 75% of
			// volume.
			if (stereoSeparation != 0)
			{
				if (balance > 0)
				{
					leftVolume *= (1 - balance);
				}

				if (balance < 0)
				{
					rightVolume *= (1 + balance);
				}
			}

			// With an attack, both sources start silent and Update raises them. Without one, the
			// target volumes are set at once.
			hasScheduledAttack = attackLength != 0;
			if (!hasScheduledAttack)
			{
				leftSource.volume = leftVolume;
				rightSource.volume = rightVolume;
			}
			else
			{
				leftSource.volume = rightSource.volume = 0;
				this.attackLength = attackLength;
				scheduledAttack = dspTime;
			}
			
			this.decayLength = decayLength;
			hasScheduledDecay = false;
			decayT = 1f;				

			// Unison is in semitones spread in opposite directions. Unison 12 plays the right
			// source at double pitch and the left at half.
			leftSource.pitch = pitch * Mathf.Pow(2, -unison / 12f);
			rightSource.pitch = pitch * Mathf.Pow(2, unison / 12f);

			leftSource.loop = rightSource.loop = loop;
			leftSource.panStereo = -stereoSeparation;
			rightSource.panStereo = +stereoSeparation;

			leftSource.clip = rightSource.clip = audioClip;

			// The offset is a fraction of the clip length and delays only one side. An offset of
			// 0.1 on a 2 s clip starts the right source at 0.2 s and the left at 0.
			leftSource.time = stereoOffset < 0 ? (-stereoOffset * audioClip.length) : 0;
			rightSource.time = stereoOffset > 0 ? stereoOffset * audioClip.length : 0;

			if(loop)
			{
				// Looping clips wrap the phase back into the clip. One-shots keep the sum, which
				// can run past the end and is checked below.
				leftSource.time = (leftSource.time + phase * audioClip.length) % audioClip.length;
				rightSource.time = (rightSource.time + phase * audioClip.length) % audioClip.length;
			}
			else
			{
				leftSource.time = leftSource.time + phase * audioClip.length;
				rightSource.time = rightSource.time + phase * audioClip.length;
			}

			leftSource.panStereo = Mathf.Clamp(leftSource.panStereo + panning, -1, 1);
			rightSource.panStereo = Mathf.Clamp(rightSource.panStereo + panning, -1, 1);

			// A one-shot whose start time lies beyond the clip is not played.
			if (loop || leftSource.time < audioClip.length)
			{
				leftSource.PlayScheduled(dspTime);
			}

			// The right source plays only when it differs from the left. Otherwise the left source
			// alone carries the sound, panned by the panning value.
			if (stereoSeparation != 0 || unison != 0)
			{
				if (loop || rightSource.time < audioClip.length)
				{
					rightSource.PlayScheduled(dspTime);
				}
			}
		}

		void Update()
		{
			if(isFree || (!hasScheduledAttack && !hasScheduledDecay))
			{
				return;
			}

			// Once a decay is pending and neither source is still playing, the voice is freed
			// without waiting for the ramp.
			if(hasScheduledDecay && !leftSource.isPlaying && !rightSource.isPlaying)
			{
				Release();
				return;
			}

			double t = toneManager.GetAccurateDspTime();

			float factor = 1f;

			if(hasScheduledAttack && attackLength != 0)
			{
				// Attack is measured on the DSP clock. With attackLength 0.5, a time 0.25 s after
				// scheduledAttack gives a factor of 0.5, and the factor is held at 1 afterwards.
				factor *= Mathf.Clamp01((float)(MathTools.Remap(t, scheduledAttack, scheduledAttack + attackLength, 0, 1)));
			}

			if (hasScheduledDecay && t >= scheduledDecay)
			{
				if(decayLength == 0)
				{
					decayT = 0;
					factor = 0;
				}
				else
				{
					// Decay steps by frame time rather than DSP time. With decayLength 2, decayT
					// falls by 0.5 per second, so it lasts about 2 s.
					decayT = Mathf.Max(decayT - (1f / decayLength) * Time.deltaTime, 0);
					factor *= decayT;
				}
			}

			leftSource.volume = factor * leftVolume;
			rightSource.volume = factor * rightVolume;

			// A decay that reaches zero frees the voice in the same frame.
			if (hasScheduledDecay && decayT == 0)
			{
				Release();
			}
		}

		void Release()
		{
			leftSource.Stop();
			rightSource.Stop();

			hasScheduledAttack = false;
			hasScheduledDecay = false;

			isFree = true;
		}

		public void ReleaseVoice()
		{
			ThrowErrorIfFreeOrDecaying();
			Release();
		}

		/// <summary>
		/// Nothing stops here. The fade begins once the smoothed clock reaches dspTime, and after
		/// that the voice rejects further changes.
		/// </summary>
		public void ReleaseAndDecay(double dspTime)
		{
			ThrowErrorIfFreeOrDecaying();
			
			hasScheduledDecay = true;
			scheduledDecay = dspTime;
		}

		public override bool IsFree()
		{
			return isFree;
		}

		public void ThrowErrorIfFreeOrDecaying()
		{
			if (isFree || hasScheduledDecay)
			{
				throw new InvalidOperationException("Attempt to modify a free or decaying voice!");
			}
		}

		/// <summary>
		/// The decay is only ever shortened. With allowForFreeVoices true, the length can also be
		/// trimmed on a free or decaying voice.
		/// </summary>
		public void LimitDecay(bool allowForFreeVoices, float limit)
		{
			if (!allowForFreeVoices)
			{
				ThrowErrorIfFreeOrDecaying();
			}

			decayLength = Mathf.Min(decayLength, limit);
		}
	}
}
