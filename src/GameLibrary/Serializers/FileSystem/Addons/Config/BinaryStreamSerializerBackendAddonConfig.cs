/*
 * An asset config, creatable from the Unity asset menu, that produces a
 * BinaryStreamSerializerBackendAddon and passes itself to the addon's constructor. GetAddonType
 * reports the same addon type.
 */
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using System;
using UnityEngine;

namespace GameLibrary.Serializers.FileSystem.Addons.Config
{
    [CreateAssetMenu(menuName = "Game Library/Addons/Serializer/File System/Binary Backend")]
    public sealed class BinaryStreamSerializerBackendAddonConfig : SerializerBackendAddonConfig
    {
        public BinaryStreamSerializerBackendAddonConfig()
        {

        }

        public override Type GetAddonType => typeof(BinaryStreamSerializerBackendAddon);

        /// <summary>
        /// Returns a new addon instance on each call.
        /// </summary>
        public override Addon CreateAddon()
        {
            return new BinaryStreamSerializerBackendAddon(this);
        }
    }
}
