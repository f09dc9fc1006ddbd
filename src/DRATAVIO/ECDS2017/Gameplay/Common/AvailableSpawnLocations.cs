/*
 * Editor-created asset that only holds an array of spawn location assets.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Spawn Location/List")]
    public class AvailableSpawnLocations : ScriptableObject
    {
        public SpawnLocation[] Locations;
    }
}
