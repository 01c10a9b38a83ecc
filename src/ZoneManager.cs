/*
 * A manager that holds scene references for zones, namely a zone prefab and the transforms for
 * zones, indicators and door connection guides. Its awake hook does nothing.
 */
using Toolbox;
using UnityEngine;
using NiOctopus;

namespace Uurnog
{
    public class ZoneManager : OctopusManagerBase
    {
		public Zone zonePrefab;
		public Transform zoneRoot;
		public Transform zoneIndicators;
		public Transform doorConnectionGuides;

		public override void OnAwake()
		{
			
		}
    }

}
