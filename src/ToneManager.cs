/*
 * Owns the pool of tone voices, the soundbanks found under a root transform, and a smoothed audio
 * clock. Callers take a free voice, look up a soundbank by name and schedule playback. Voices read
 * GetAccurateDspTime to drive their envelopes.
 */
using System.Collections.Generic;
using System.Linq;
using NiOctopus;
using Toolbox;
using UnityEngine;
using UnityEngine.Audio;

namespace Uurnog
{
    public class ToneManager : VoiceManagerBase
    {
		#region Inspector
		public AudioMixerGroup[] mixerGroups;
		
		private SoundbankBase[] _soundbanks;
		public Transform soundbankRoot;
		#endregion

		ToneVoice[] toneVoices;

		int lastDspTimeCheck = 0;
		double lastDspTime = 0;
		double accurateDspTime = 0;

		public SoundbankBase[] soundbanks
		{
			get
			{
				// The array is built once from the root's direct children. A child without a
				// SoundbankBase leaves a null slot, and children added later are not picked up.
				if (_soundbanks == null)
				{
					int count = soundbankRoot.childCount;
					_soundbanks = new SoundbankBase[count];

					for (int i = 0; i < count; i++)
					{
						_soundbanks[i] = soundbankRoot.GetChild(i).GetComponent<SoundbankBase>();
					}
				}

				return _soundbanks;
			}
		}

		protected override void Initialize()
		{			
			// Every voice from the base class must be a ToneVoice, or this cast throws.
			toneVoices = voices.Select((v) => (ToneVoice)v).ToArray();
		}

		public ToneVoice GetFreeVoiceOrNull()
		{			
			// This returns the first free voice in array order, or null when all are taken. It
			// does not mark the voice as taken; the caller does that with Take.
			for(int i = 0; i < numberOfVoices; i++)
			{
				if (toneVoices[i].IsFree())
				{
					return toneVoices[i];
				}
			}

			return null;
		}

		void Update()
		{
			RefreshAccurateDspTime();
		}

		void RefreshAccurateDspTime()
		{
			// The clock advances at most once per frame, whether it is reached through Update or
			// through GetAccurateDspTime.
			if (lastDspTimeCheck >= Time.frameCount)
			{
				return;
			}

			// AudioSettings.dspTime moves in audio-buffer steps. When it has not changed since the
			// last frame, the value is carried forward by unscaled frame time. When it has
			// changed, it snaps back to the real clock.
			if(lastDspTime != AudioSettings.dspTime)
			{
				accurateDspTime = lastDspTime = AudioSettings.dspTime;
			}
			else
			{
				accurateDspTime += Time.unscaledDeltaTime;
			}

			lastDspTimeCheck = Time.frameCount;
		}

		public double GetAccurateDspTime()
		{
			RefreshAccurateDspTime();
			return accurateDspTime;
		}

		public int CountAllocatedVoices()
		{
			int count= 0;
			for(int i = 0; i < voices.Length; i++)
			{
				if (!voices[i].IsFree())
				{
					count++;
				}
			}
			return count;
		}

		Dictionary<string, SoundbankBase> soundbanksByName;

		public SoundbankBase GetSoundbankByName(string name)
		{
			// Null soundbank slots are skipped. Two soundbanks with the same object name make Add
			// throw. The map is built once, on the first lookup.
			if (soundbanksByName == null)
			{
				Dictionary<string, SoundbankBase> map = new Dictionary<string, SoundbankBase>();
				for (int i = 0; i < soundbanks.Length; i++)
				{
					if (soundbanks[i] != null)
					{
						map.Add(soundbanks[i].name, soundbanks[i]);
					}
				}
				soundbanksByName = map;
			}

			// A missing name is logged as an error and returns null rather than throwing.
			if (!soundbanksByName.ContainsKey(name))
			{
				Debug.LogError("Missing Soundbank: " + name + "!");
				return null;
			}
			else return soundbanksByName[name];
		}
	}
}
