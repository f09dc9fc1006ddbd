/*
 * Data tracked by a serializer backend: an install id and a last update time.
 */
using System;
using GameLibrary.Core.Data.Attributes;

namespace GameLibrary.Core.Addons.Data
{
    [DataClass("Serializer Addon Data")]
    public class SerializerAddonData : AddonData
    {
        //Append Add fields of this data here to track

        [Data("Install ID")]
        public string InstallId;

        [Data("Last Updated")]
        public DateTime LastUpdated;


        /// <summary>
        /// When InstallId is null or empty, LastUpdated is reset to DateTime.MinValue whatever
        /// value it held.
        /// </summary>
        protected override void DefaultPostInitWithPropertiesCustom()
        {
            if (string.IsNullOrEmpty(this.InstallId))
                LastUpdated = DateTime.MinValue;
        }
    }
}
