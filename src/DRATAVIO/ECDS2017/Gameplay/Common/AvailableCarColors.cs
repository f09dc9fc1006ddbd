using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Color/List")]
    public class AvailableCarColors : ScriptableObject
    {
        public CarColor[] Colors;

        /// <summary>
        /// Retrieves a material for the car color provided.
        /// </summary>
        public Material GetMaterial4CarColor(Common.Enums.CarColorType _carColor, bool garageMaterial = true)
        {
            if (garageMaterial)
            {
                return Colors.FirstOrDefault((_item) => _item.Id == _carColor).MaterialGarage;
            }
            else
            {
                return Colors.FirstOrDefault((_item) => _item.Id == _carColor).MaterialActionPhase;
            }
        }

        /// <summary>
        /// Retrieves a car color for the car color provided.
        /// </summary>
        /// <returns>A car color for the car color provided.</returns>
        public CarColor GetCarColor4CarColor(Common.Enums.CarColorType _carColor)
        {
            return Colors.FirstOrDefault((_item) => _item.Id == _carColor);
        }

        /// <summary>
        /// Retrieves a color for the car color provided.
        /// </summary>
        /// <returns>A color associated to the car color provided.</returns>
        public Color GetColor4CarColor(Common.Enums.CarColorType _carColor)
        {
            return Colors.FirstOrDefault((_item) => _item.Id == _carColor).Color;
        }
    }
}
