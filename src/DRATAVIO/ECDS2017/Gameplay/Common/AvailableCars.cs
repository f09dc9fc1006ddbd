using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;
using UnityEngine;
using System.Linq;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Info/List")]
    public class AvailableCars : ScriptableObject
    {
        public CarInfo[] Cars;

        /// <summary>
        /// Retrieves the sprite associated to the car type provided.
        /// </summary>
        /// <param name="_carId">The car type.</param>
        /// <returns>A sprite for the car type.</returns>
        public Sprite GetSprite4CarType(Common.Enums.CarType _carId)
        {
            foreach (CarInfo carInfo in Cars)
            {
                if (carInfo.CarType == _carId)
                {
                    return carInfo.CarSprite;
                }
            }

            return null;
        }

        /// <summary>
        /// Retrieves the car info available for the car type provided.
        /// </summary>
        /// <param name="_carId">The car type.</param>
        /// <returns>A car info container for the car type provided.</returns>
        public CarInfo GetCarInfo4CarType(Common.Enums.CarType _carId)
        {
            return Cars.FirstOrDefault((_item) => _item.CarType == _carId);
        }

        private void LocalizationHelper()
        {
            UIBackendAddon uiBackend = Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon; 

            uiBackend.TranslationMgr.GetString("STR_SC01_MAXI5");
            uiBackend.TranslationMgr.GetString("STR_SC02_SUPERLIGHT");
            uiBackend.TranslationMgr.GetString("STR_SC03_GALLOPGT");
            uiBackend.TranslationMgr.GetString("STR_SC04_SUPERWASP");
            uiBackend.TranslationMgr.GetString("STR_SC05_SUPERTURISMO");
            uiBackend.TranslationMgr.GetString("STR_SC06_REBEL");
            uiBackend.TranslationMgr.GetString("STR_SC07_FORZONGTX");
            uiBackend.TranslationMgr.GetString("STR_SC08_HYPERSPORT");
            uiBackend.TranslationMgr.GetString("STR_SUV01_ARENA");
            uiBackend.TranslationMgr.GetString("STR_SUV02_CONQUEROR");
            uiBackend.TranslationMgr.GetString("STR_SUV03_SAURUS");
            uiBackend.TranslationMgr.GetString("STR_SUV04_BOXER");
        }
    }
}
