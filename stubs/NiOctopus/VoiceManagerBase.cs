// Stand-in for the maker's NiOctopus library: the base of managers of voices.
using Uurnog;

namespace NiOctopus
{
	/// <summary>
	/// Collects its child voices, inactive ones too, on Awake, then lets the manager set up.
	/// </summary>
	public abstract class VoiceManagerBase : OctopusManagerBase
	{
		protected VoiceBase[] voices;
		protected int numberOfVoices;

		void Awake()
		{
			voices = GetComponentsInChildren<VoiceBase>(true);
			numberOfVoices = voices.Length;
			Initialize();
		}

		protected abstract void Initialize();
	}
}
