// Stand-in for Unity's audio (UnityEngine.Audio): mixers and their groups, which the game's
// scripts route sound to. Nothing is heard.
namespace UnityEngine.Audio
{
	public class AudioMixer : Object
	{
	}

	public class AudioMixerGroup : Object
	{
	}
}
