/*
 * A soundbank whose variations each hold several clips of the same sound at different accent
 * strengths. A caller picks a variation by index or name, then picks a clip with a 0 to 1 accent
 * value. Name lookups use a dictionary that is built on first use.
 */
using System;
using System.Collections.Generic;
using NiOctopus;
using Toolbox;
using UnityEngine;

namespace Uurnog
{
	public class MultiAccentBank : SoundbankBase
	{
		public Variation[] variations;
		Dictionary<string, Variation> variationsByName;

		public float minPitch = 0.125f;
		public float maxPitch = 4f;

		[Serializable]
		public class Variation
		{
			public string name;
			public bool loop;
			public AudioClip[] accents;

			public AudioClip GetClip(float accent)
			{
				// The accent scales across the clip indices. With 4 clips, accent 0 gives index 0,
				// 0.5 gives RoundToInt(1.5) = 2, and 1 gives index 3. An accent outside 0 to 1 can
				// produce an index outside the array and throw.
				return accents[ Mathf.RoundToInt(accent * (accents.Length - 1)) ];
			}
		}

		public override string GetVariationName(int index)
		{
			return variations[index].name;
		}

		public override int GetVariationCount()
		{
			return variations.Length;
		}

		public Variation GetVariation(int variationIndex)
		{
			return variations[variationIndex];
		}

		public Variation GetVariationByName(string name)
		{
			// The map is filled once from the variations present at that moment. A duplicate name
			// throws in Add, and an unknown name throws at the indexer.
			if(variationsByName == null)
			{
				variationsByName = new Dictionary<string, Variation>();
				for(int i = 0; i < variations.Length; i++)
				{
					variationsByName.Add(variations[i].name, variations[i]);
				}
			}

			return variationsByName[name];
		}
	}
}
