/*
 * Manager holding eight public LayerMask fields for tilemaps, players, humans, doors and other
 * groups; its awake hook does nothing.
 */
using UnityEngine;
using DravaVia;

namespace Uurnog
{
	public class LayerManager : OctopusManagerBase
	{
		public LayerMask tilemaps;
		public LayerMask destructAreas;
		public LayerMask playerColliders;
		public LayerMask humanColliders;
		public LayerMask pickupables;
		public LayerMask doors;
		public LayerMask noGunTrigger;
		public LayerMask uurnog;

		public override void OnAwake()
        {

        }
	}
}
