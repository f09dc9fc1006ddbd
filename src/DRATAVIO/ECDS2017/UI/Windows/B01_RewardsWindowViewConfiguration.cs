/*
 * Window configuration asset, created from the Unity asset menu, that carries one flag,
 * RewardShowFreeRoam.
 */
namespace DRATAVIO.ECDS2017.UI.Windows
{
    using GameLibrary.Core.UI.Windows.ViewController;
    using UnityEngine;

    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/UI/Window Configuration/B01 Rewards")]
    public class B01_RewardsWindowViewConfiguration : WindowConfiguration
    {
        public bool RewardShowFreeRoam;
    }
}
