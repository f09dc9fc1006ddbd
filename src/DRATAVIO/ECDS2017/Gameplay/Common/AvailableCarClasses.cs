/*
 * Editor-created list of car classes, used to find the sprite for a class type by scanning the
 * array in order.
 */
using UnityEngine;
using System.Collections.Generic;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Class/List")]
    public class AvailableCarClasses : ScriptableObject
    {
        // Car Info
        public CarClass[] CarClasses;

        /// <summary>
        /// Retrieves the sprite associated to the car class.
        /// </summary>
        /// <returns></returns>
        public Sprite GetSprite4CarClassType(Common.Enums.CarClassType _carClass)
        {
            foreach (CarClass classInfo in CarClasses)
            {
                if (classInfo.CarClassType == _carClass)
                {
                    return classInfo.CarClassSprite;
                }
            }

            // Null when no entry has the requested class type, including when the array is empty.
            return null;
        }
    }
}
