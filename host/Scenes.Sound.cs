/*
 * Creates the audio managers under the given parent: a ToneManager with eight voices and two mixer
 * groups, its bleep and accent banks, and a LoopManager with ten voices. It also adds the music
 * player at tempo 120, a modulation manager with three sources named Bomb, Gun and Uurnog, and the
 * bleep manager. Every clip comes from Clip, which makes a mono clip of 48000 samples per second
 * with no data written, so sounds have length but stay silent.
 */
using NiOctopus;
using Ondskan;
using UnityEngine;
using UnityEngine.Audio;
using Uurnog;

namespace Host
{
	public static partial class Scenes
	{
		/// <summary>
		/// The sound managers: tone voices and their sound banks, loop voices, the beat clock,
		/// the modulation sources and the bleeps.
		/// </summary>
		static void Sound(Transform managers)
		{
			ToneManager tones = Add<ToneManager>("ToneManager", managers);
			// Mixer groups are bare objects named Effects and Music, at indexes 0 and 1.
			tones.mixerGroups = new[] { new AudioMixerGroup { name = "Effects" }, new AudioMixerGroup { name = "Music" } };
			for (int i = 0; i < 8; ++i)
			{
				ToneVoice voice = Add<ToneVoice>("ToneVoice " + i, tones);
				// Each tone voice gets two AudioSources on its own object, one for left and one
				// for right.
				voice.leftSource = voice.gameObject.AddComponent<AudioSource>();
				voice.rightSource = voice.gameObject.AddComponent<AudioSource>();
			}

			tones.soundbankRoot = Add<Transform>("Soundbanks", managers);
			Add<BleepBank>("Bleeps", tones.soundbankRoot).bleeps = new[]
			{
				OneClipBleep("Blip", 0.25f),
				new Bleep { name = "Count", clips = new[] { Clip("Count 0", 0.5f), Clip("Count 1", 0.5f), Clip("Count 2", 0.5f) }, volume = 0.5f },
			};
			Add<MultiAccentBank>("Accents", tones.soundbankRoot).variations = new[]
			{
				new MultiAccentBank.Variation { name = "Drum", accents = new[] { Clip("Drum Soft", 0.5f), Clip("Drum Mid", 0.5f), Clip("Drum Hard", 0.5f) } },
				new MultiAccentBank.Variation { name = "Pad", loop = true, accents = new[] { Clip("Pad", 2) } },
			};

			LoopManager loops = Add<LoopManager>("LoopManager", managers);
			for (int i = 0; i < 10; ++i)
			{
				LoopVoice voice = Add<LoopVoice>("LoopVoice " + i, loops);
				voice.source = voice.gameObject.AddComponent<AudioSource>();
			}

			Add<MusicPlayer>("MusicPlayer", managers).tempo = 120;
			ModulationManager modulation = Add<ModulationManager>("ModulationManager", managers);
			Add<BombModulationSource>("BombModulationSource", modulation).id = "Bomb";
			Add<GunModulationSource>("GunModulationSource", modulation).id = "Gun";
			Add<UurnogModulationSource>("UurnogModulationSource", modulation).id = "Uurnog";
			Add<BleepManager>("BleepManager", managers);
		}

		/// <summary>
		/// A bleep of one silent clip of that length.
		/// </summary>
		static Bleep OneClipBleep(string name, float seconds)
		{
			return new Bleep { name = name, clips = new[] { Clip(name, seconds) } };
		}

		static AudioClip Clip(string name, float seconds)
		{
			// The sample count is seconds × 48000, truncated, e.g. 0.25 s gives 12000 samples; the
			// clip is mono and not streamed.
			return AudioClip.Create(name, (int)(seconds * 48000), 1, 48000, false);
		}
	}
}
