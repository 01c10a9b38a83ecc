// Stand-in for the maker's NiOctopus library: the manager of loop voices.
using System.Linq;

namespace NiOctopus
{
	public class LoopManager : VoiceManagerBase
	{
		LoopVoice[] loopVoices;

		protected override void Initialize()
		{
			loopVoices = voices.Cast<LoopVoice>().ToArray();
		}

		/// <summary>
		/// The first free voice, or null when all are taken. The caller still has to Take() it.
		/// </summary>
		public LoopVoice GetFreeVoice()
		{
			return loopVoices.FirstOrDefault(v => v.IsFree());
		}
	}
}
