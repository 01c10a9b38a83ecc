/*
 * A named collection of bleeps that a sound system can enumerate by index or look up by name. The
 * name lookup uses a dictionary that is built the first time a name is requested and then reused.
 */
using System.Collections.Generic;
using NiOctopus;
using Toolbox;
using UnityEngine;

namespace Uurnog
{
	public class BleepBank : SoundbankBase
	{
		public Bleep[] bleeps;

		Dictionary<string, Bleep> variationsByName;

		public float minPitch = 0.125f;
		public float maxPitch = 4f;

		public override string GetVariationName(int index)
		{
			return bleeps[index].name;
		}

		public override int GetVariationCount()
		{
			return bleeps.Length;
		}

		public Bleep GetVariation(int variationIndex)
		{
			return bleeps[variationIndex];
		}

		public Bleep GetVariationByName(string name)
		{
			// The map is built once from the current bleeps, so entries added or renamed later are
			// not seen. Two bleeps with the same name make Add throw, and an unknown name makes
			// the final indexer throw.
			if(variationsByName == null)
			{
				variationsByName = new Dictionary<string, Bleep>();
				for(int i = 0; i < bleeps.Length; i++)
				{
					variationsByName.Add(bleeps[i].name, bleeps[i]);
				}
			}

			return variationsByName[name];
		}
	}
}
