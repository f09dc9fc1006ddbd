/*
 * Scene marker linking a spawn location asset to its level loader.
 */
using GameLibrary.Core.App.Utils;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    public class SpawnLocationBehaviour : MonoBehaviour
    {
        public SpawnLocation SpawnLocation;
        public WaitForNextLevel LevelLoader;
    }
}
