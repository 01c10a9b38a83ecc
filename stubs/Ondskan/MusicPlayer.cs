// Stand-in for the maker's Ondskan library: the music player, as far as its beat clock goes.
using System;
using Uurnog;

namespace Ondskan
{
	/// <summary>
	/// The beat clock: beat is true on the frame in which a beat of the tempo falls, on the
	/// accurate DSP time of ToneManager, and beatDspTime is that beat's DSP time.
	/// </summary>
	public class MusicPlayer : OctopusManagerBase
	{
		public float tempo = 120;
		public bool beat;
		public double beatDspTime;

		ToneManager toneManager;
		long beatCount = -1;

		void Awake()
		{
			toneManager = Octopus.GetManager<ToneManager>();
		}

		void Update()
		{
			long count = (long)Math.Floor(toneManager.GetAccurateDspTime() * tempo / 60);
			beat = count > beatCount;
			if (beat)
			{
				beatCount = count;
				beatDspTime = count * 60.0 / tempo;
			}
		}
	}
}
