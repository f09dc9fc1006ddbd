/*
 * UI addon data record with one SystemLanguage field, Locale, exposed to the data system through
 * the Data attribute.
 */
using UnityEngine;

using GameLibrary.Core.Data.Attributes;
using GameLibrary.Core.Addons.Data;

namespace GameLibrary.Core.UI.Addons.Config
{
    [DataClass("UI Addon Data")]
    public sealed class UIAddonData : AddonData
    {
        #region Data

        [Data("Locale", 0, SystemLanguage.English)]
        public SystemLanguage Locale;

        #endregion
    }
}
