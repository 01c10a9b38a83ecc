/*
 * Tests tone voices, sound banks, bleeps, loops and the music beat in a freshly built World. xUnit
 * makes a new instance per test, so the fields build a new world and a new silent clip each time.
 * The clip is 4800 mono samples at 48000 Hz, which makes it 0.1 s long. Voice waits two steps and
 * takes a free voice. The tests count waits in steps, and the DSP-time test expects each step to
 * add 1/60 s.
 */
using System;
using System.Collections.Generic;
using NiOctopus;
using Ondskan;
using UnityEngine;
using UnityEngine.UI;
using Uurnog;
using Xunit;

namespace Tests
{
	public class SoundTests
	{
		readonly Harness world = new Harness("World");
		readonly ToneManager tones = Harness.Find<ToneManager>();
		readonly AudioClip clip = AudioClip.Create("Tone", 4800, 1, 48000, false);

		ToneVoice Voice()
		{
			world.Run("wait 2");
			return tones.GetFreeVoiceOrNull().Take();
		}

		[Fact]
		public void VoicePlaysFromItsDspTimeUntilTheClipEnds()
		{
			ToneVoice voice = Voice();
			voice.SchedulePlay(clip, 1, tones.GetAccurateDspTime() + 0.2, false);
			Assert.Equal("Music", voice.leftSource.outputAudioMixerGroup.name);
			Assert.False(voice.rightSource.isPlaying);
			// The start is 0.2 s ahead: after 15 steps (0.25 s) the clip plays, and 6 more steps
			// (0.35 s) pass its 0.1 s end.
			world.Run("wait 15");
			Assert.True(voice.leftSource.isPlaying);
			world.Run("wait 6");
			Assert.False(voice.leftSource.isPlaying);
			voice.ReleaseVoice();
			Assert.True(voice.IsFree());
		}

		[Fact]
		public void NoVoiceIsFreeWhenAllAreTaken()
		{
			Voice();
			while (tones.GetFreeVoiceOrNull() != null)
				tones.GetFreeVoiceOrNull().Take();
			Assert.Equal(8, tones.CountAllocatedVoices());
		}

		[Fact]
		public void VoiceRisesOverTheAttackAndFadesOverTheDecay()
		{
			ToneVoice voice = Voice();
			voice.SchedulePlay(clip, 0, tones.GetAccurateDspTime(), true, attackLength: 0.2f, decayLength: 0.5f);
			// Six steps are 0.1 s, half of the 0.2 s attack, so the volume sits near 0.5; after 18
			// steps the attack is over.
			world.Run("wait 6");
			Assert.InRange(voice.leftSource.volume, 0.3f, 0.7f);
			world.Run("wait 12");
			Assert.Equal(1, voice.leftSource.volume);
			voice.ReleaseAndDecay(tones.GetAccurateDspTime());
			// A decaying voice is still held, so a plain release throws.
			Assert.Throws<InvalidOperationException>(() => voice.ReleaseVoice());
			// Fifteen steps are 0.25 s of the 0.5 s decay, leaving half volume; 16 more end it and
			// free the voice.
			world.Run("wait 15");
			Assert.Equal(0.5f, voice.leftSource.volume, 3);
			Assert.False(voice.IsFree());
			world.Run("wait 16");
			Assert.True(voice.IsFree());
		}

		[Fact]
		public void UnisonSplitsThePitchesAndBalanceLowersOneSide()
		{
			ToneVoice voice = Voice();
			// Unison 12 puts the two sources an octave below and above, at pitches 0.5 and 2.
			// Separation 0.5 pans them to -0.5 and 0.5, and balance 0.25 lowers the left volume to
			// 0.75.
			voice.SchedulePlay(clip, 0, 0, false, stereoSeparation: 0.5f, balance: 0.25f, unison: 12);
			Assert.Equal((0.5f, 0.75f, -0.5f), (voice.leftSource.pitch, voice.leftSource.volume, voice.leftSource.panStereo));
			Assert.Equal((2f, 1f, 0.5f), (voice.rightSource.pitch, voice.rightSource.volume, voice.rightSource.panStereo));
			Assert.True(voice.rightSource.isPlaying);
		}

		[Fact]
		public void OneShotOffsetPastItsEndIsNotPlayed()
		{
			ToneVoice voice = Voice();
			// Phase 0.6 plus a stereo offset of 0.5 puts the right source's start at 1.1 of the
			// clip, past its end, so only the left one plays.
			voice.SchedulePlay(clip, 0, 0, false, phase: 0.6f, stereoSeparation: 1, stereoOffset: 0.5f);
			Assert.True(voice.leftSource.isPlaying);
			Assert.False(voice.rightSource.isPlaying);
		}

		[Fact]
		public void FreeOrTakenVoiceRefusesTheWrongCall()
		{
			world.Run("");
			ToneVoice voice = tones.GetFreeVoiceOrNull();
			// A voice must be taken before it can play, and it cannot be taken twice.
			Assert.Throws<InvalidOperationException>(() => voice.SchedulePlay(clip, 0, 0, false));
			voice.Take();
			Assert.Throws<InvalidOperationException>(() => voice.Take());
		}

		[Fact]
		public void AccurateDspTimeMovesOnBetweenDspUpdates()
		{
			world.Run("wait 4");
			double dsp = AudioSettings.dspTime;
			double accurate = tones.GetAccurateDspTime();
			world.Run("");
			// The raw DSP time stays the same across one step, while the estimate moves on by a
			// frame.
			Assert.Equal(dsp, AudioSettings.dspTime);
			Assert.Equal(accurate + 1 / 60.0, tones.GetAccurateDspTime(), 5);
		}

		[Fact]
		public void BanksGiveVariationsByIndexAndNameAndAccentPicksTheClip()
		{
			Host.Scenes.Add<Transform>("Notes", tones.soundbankRoot);
			BleepBank bleeps = (BleepBank)tones.GetSoundbankByName("Bleeps");
			Assert.Equal((2, "Count"), (bleeps.GetVariationCount(), bleeps.GetVariationName(1)));
			Assert.Same(bleeps.GetVariation(1), bleeps.GetVariationByName("Count"));
			MultiAccentBank accents = (MultiAccentBank)tones.GetSoundbankByName("Accents");
			Assert.Equal("Drum Mid", accents.GetVariationByName("Drum").GetClip(0.5f).name);
			Assert.Equal("Drum Hard", accents.GetVariation(0).GetClip(1).name);
			Assert.Null(tones.GetSoundbankByName("Missing"));
			Assert.Contains("Missing Soundbank: Missing!", Harness.Find<Text>("FeedText").text);
		}

		[Fact]
		public void BleepsPlayAtOnceOrAtTheirDspTimeThenFreeTheirVoices()
		{
			BleepManager manager = Harness.Find<BleepManager>();
			BleepBank bank = Harness.Find<BleepBank>();
			world.Run("wait 2");
			manager.AllocateAndPlay(bank.GetVariation(1), 2, manager.transform, 1, tones.GetAccurateDspTime() + 0.5);
			// A variation played without a DSP time starts at once; a null variation takes no
			// voice, so two voices are allocated.
			manager.AllocateAndPlay(bank.GetVariation(0), manager.transform);
			manager.AllocateAndPlay(null, manager.transform);
			Assert.Equal(2, tones.CountAllocatedVoices());
			AudioSource count = Harness.Find<ToneVoice>("ToneVoice 0").leftSource;
			Assert.Equal(("Count 2", 0.5f), (count.clip.name, count.volume));
			// Voices are freed as their bleeps end: one after 20 steps, the other within 45 more.
			world.Run("wait 20");
			Assert.Equal(1, tones.CountAllocatedVoices());
			world.Run("wait 45");
			Assert.Equal(0, tones.CountAllocatedVoices());
		}

		[Fact]
		public void LoopFollowsItsTransformWithItsMultipliersThenFades()
		{
			LoopManager loops = Harness.Find<LoopManager>();
			Transform target = new GameObject("Target").transform;
			LoopVoice voice = loops.GetFreeVoice().Take(target);
			voice.Play(Harness.Find<BleepBank>().GetVariation(1), 0.5f, 2);
			Assert.Equal((0.25f, 2f, true), (voice.source.volume, voice.source.pitch, voice.source.loop));
			voice.SetVolumeMultiplier(1);
			voice.SetPitchMultiplier(0.5f);
			target.position = new Vector3(3, 4, 0);
			world.Run("");
			Assert.Equal((0.5f, 0.5f, target.position), (voice.source.volume, voice.source.pitch, voice.transform.position));
			Assert.NotSame(voice, loops.GetFreeVoice());
			// A 0.2 s decay is half over after six steps, taking 0.5 down to 0.25; after seven
			// more steps the voice is free and stopped.
			voice.ReleaseAndDecay(0.2f);
			world.Run("wait 6");
			Assert.Equal(0.25f, voice.source.volume, 3);
			world.Run("wait 7");
			Assert.True(voice.IsFree());
			Assert.False(voice.source.isPlaying);
		}

		[Fact]
		public void BeatFallsOnOneFramePerBeatWithItsDspTime()
		{
			MusicPlayer music = Harness.Find<MusicPlayer>();
			world.Run("");
			List<double> beats = new List<double>();
			// 130 steps are about 2.17 s, so beats every 0.5 s give four entries, each flagged in
			// one frame only.
			for (int i = 0; i < 130; ++i)
			{
				world.Run("");
				if (music.beat)
					beats.Add(music.beatDspTime);
			}
			Assert.Equal(new[] { 0.5, 1.0, 1.5, 2.0 }, beats);
		}
	}
}
