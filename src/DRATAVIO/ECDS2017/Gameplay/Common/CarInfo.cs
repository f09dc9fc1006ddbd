/*
 * Editor-created asset describing one car: its type, stock color, action and garage prefabs, AO
 * texture, detail material, UI sprite and two reflection cube maps. The two public instantiate
 * methods each pick a prefab and share one private path. That path spawns the prefab under a
 * parent and, if it has a CarStatus, passes it this asset, the saved car data and the color list
 * so the new instance configures itself.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Info/Item")]
    public class CarInfo : ScriptableObject
    {
        public CarType CarType;

        public CarColorType StockColor;

        // Car prefab instantiated in the action phase.
        public GameObject ActionPrefab;

        // Car prefab instantiated in the garage phase.
        public GameObject GaragePrefab;

        public Texture2D AOTexture;

        // Car detail material.
        public Material DetailMaterial;
        
        // Car sprite for UI.
        public Sprite CarSprite;

        // Car garage reflection cube map.
        public Cubemap GarageCubeMap;

        // Car action reflection cube map.
        public Cubemap ActionPhaseCubeMap;

        /// <summary>
        /// Retrieves the display name for the car type provided.
        /// </summary>
        public static string GetDisplayName(CarType _carId)
        {
            // The key comes from the enum member name, so a member named X gives STR_X; a value
            // with no named member makes GetName return null and the key becomes just STR_.
            string key = "STR_" + System.Enum.GetName(typeof(CarType), _carId);
            UIBackendAddon uiBackend = Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;

            // Without the UI backend addon the raw key is returned instead of translated text.
            return (uiBackend != null) ? uiBackend.TranslationMgr.GetString(key) : key;
        }

        public GameObject InstanciateActionCar(Transform _parent, CarData _carData, AvailableCarColors _carColors)
        {
            // A missing prefab returns null and instantiates nothing.
            if (ActionPrefab == null)
            {
                return null;
            }

            return InstanciateCar(ActionPrefab, _parent, _carData, _carColors);
        }

        public GameObject InstanciateGarageCar(Transform _parent, CarData _carData, AvailableCarColors _carColors)
        {
            if (GaragePrefab == null)
            {
                return null;
            }
            return InstanciateCar(GaragePrefab, _parent, _carData, _carColors);
        }

        private GameObject InstanciateCar(GameObject _prefab, Transform _parent, CarData _carData, AvailableCarColors _carColors)
        {
            GameObject car = GameObject.Instantiate(_prefab, _parent);
            if (car != null)
            {
                CarStatus carStatus = car.GetComponent<CarStatus>();

                // A prefab without a CarStatus is returned unconfigured.
                if (carStatus != null)
                {
                    carStatus.Configure(this, _carData, _carColors);
                }
            }

            return car;
        }
    }
}
