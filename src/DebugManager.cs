/*
 * Manager exposing an AudioMixer field; its awake and start hooks do nothing.
 */
using UnityEngine;
using DravaVia;
using UnityEngine.Audio;

namespace Uurnog
{
	public class DebugManager : OctopusManagerBase
	{
        public override void OnAwake()
        {

        }

		public AudioMixer audioMixer;

		void Start ()
		{

		}
	}
}
