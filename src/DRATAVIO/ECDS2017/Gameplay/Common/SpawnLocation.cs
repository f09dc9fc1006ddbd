/*
 * Editor-created asset describing a starting zone: its zone id, sprites, logo background color and
 * translation key.
 */
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.Utils;
using UnityEngine;

namespace DRATAVIO.ECDS2017.Gameplay.Common
{
    [CreateAssetMenu(menuName = "DRATAVIO/ECDS 2017/Car/Spawn Location/Item")]
    public class SpawnLocation : ScriptableObject
    {
        public ZoneType ZoneId;
        public Sprite LocationSprite;
        public Sprite IconSprite;
        public Sprite MapSprite;
        public Sprite LogoSprite;
        public Color LogoBackgroundColor;
        public string LocationTranslationID;

        public string LocationName
        {
            get
            {
                // Translated on each read through the UI backend addon's translation manager using
                // LocationTranslationID; nothing is cached.
                return (Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon).TranslationMgr.GetString(LocationTranslationID);
            }
        }
    }
}
