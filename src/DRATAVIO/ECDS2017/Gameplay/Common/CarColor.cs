using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Color/Item")]
    public class CarColor : ScriptableObject
    {
        // Car Color Info.
        public CarColorType Id;                   // Color Identification.
        public Material MaterialGarage;
        public Material MaterialActionPhase;
        public Color Color;

        // In App Purchase Item
        public TweakableCarPaintInAppPurchaseItem PurchaseItem;

        /// <summary>
        /// Maps the provided <cref ="CarColorType"/> to an index.
        /// </summary>
        /// <param name="_carColor">Car Color Type to retrieve index for.</param>
        /// <returns>An index for the car color type</returns>
        public static int GetIndex4CarColor(Common.Enums.CarColorType _carColor)
        {
            return (int)_carColor;
        }

        /// <summary>
        /// Maps th index provided to a Car Color Type <cref = "CarColorType"/>.
        /// </summary>
        /// <param name="_index">Index to convert.</param>
        /// <returns>A car color <cref = "CarColorType"/></returns>
        public static Common.Enums.CarColorType GetCarColor4Index(int _index)
        {
            return (Common.Enums.CarColorType)_index;
        }
    }
}
