/*
 * Editor-created asset pairing a car class type with its sprite, plus a static helper that turns a
 * class type into translated display text. The helper maps each known enum value to a fixed string
 * key and asks the passed translation manager for that key's text.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.UI.Localization;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Class/Item")]
    public class CarClass : ScriptableObject
    {
        public CarClassType CarClassType;
        public Sprite CarClassSprite;

        /// <summary>
        /// Each of the seven listed cases reads from the passed translation manager; only unlisted
        /// values skip it.
        /// </summary>
        public static string GetDisplayName(TranslationManager _translationMgr, CarClassType _carClass)
        {
            switch (_carClass)
            {
                case CarClassType.LIGHTWEIGHT:
                    return _translationMgr.GetString("STR_CLASS_LIGHTWEIGHT");
                case CarClassType.CLASSIC:
                    return _translationMgr.GetString("STR_CLASS_CLASSIC");
                case CarClassType.SPORT:
                    return _translationMgr.GetString("STR_CLASS_SPORT");
                case CarClassType.ELECTRIC:
                    return _translationMgr.GetString("STR_CLASS_ELECTRIC");
                case CarClassType.HYPERCAR:
                    return _translationMgr.GetString("STR_CLASS_HYPERCAR");
                case CarClassType.OFFROAD:
                    return _translationMgr.GetString("STR_CLASS_OFFROAD");
                case CarClassType.ALL:
                    return _translationMgr.GetString("STR_CLASS_ALL");
                default:
                    // Any value outside the listed cases gets this literal placeholder instead of
                    // a translation.
                    return "??";
            }
        }
    }
}
