/*
 * Exposes the zone, spawner and tilemap editing tools as public fields, and its OnAwake override
 * does nothing.
 */
using UnityEngine;
using NiOctopus;
using Toolbox;

namespace Uurnog
{
    public class ModalUtilityManager : OctopusManagerBase
    {
        public ZoneEditor zoneEditor;
        public SpawnerEditor spawnerEditor;
        public TilemapResizer tilemapResizer;
        public TilemapPainter tilemapPainter;
        public TilemapSelector tilemapSelector;

        public override void OnAwake()
        {

        }

    }
}
