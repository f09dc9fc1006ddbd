using System.Collections.Generic;
using GameLibrary.Core.Addons.Data;
using GameLibrary.Core.Data;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Core.App.Data
{
    /// <summary>
    /// The application's own saved settings, with the data of each backend addon under its token
    /// </summary>
    [DataClass("App Data")]
    public class SaveGameAppData : DataContainer
    {
        [Child("Addons")]
        private Dictionary<string, AddonData> m_addonData = null;

        public AddonData GetAddonData(string _token)
        {
            AddonData data;
            m_addonData.TryGetValue(_token, out data);
            return data;
        }

        internal void SetAddonData(string _token, AddonData _data)
        {
            m_addonData[_token] = _data;
        }
    }
}
