/*
 * Provides the editor-creatable asset that describes the JSON file serializer backend and builds
 * the matching addon from itself.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using System;
using UnityEngine;

namespace GameLibrary.Serializers.FileSystem.Addons.Config
{

    #region CLASSES

    [CreateAssetMenu(menuName = "Game Library/Addons/Serializer/File System/Json Backend")]
    public sealed class JsonStreamSerializerBackendAddonConfig : SerializerBackendAddonConfig
    {

        #region CONSTRUCTOR

        public JsonStreamSerializerBackendAddonConfig() : base()
        { }

        #endregion

        #region PROPERTIES

        /// <summary>
        /// Reports the addon type that CreateAddon produces; the two must stay in step.
        /// </summary>
        public override Type GetAddonType { get { return typeof(JsonStreamSerializerBackendAddon); } }

        #endregion

        #region METHODS

        public override Addon CreateAddon()
        {
            // Passes this config in so the addon can read its settings.
            return new JsonStreamSerializerBackendAddon(this);
        }

        #endregion

    }

    #endregion

}
