/*
 * Asset-menu config for the dual serializer addon, holding two serializer names in SerializerA and
 * SerializerB. It reports DualSerializerBackendAddon as its addon type, sets Ring to 1, and
 * creates the addon by passing this asset to its constructor.
 */
using System;
using GameLibrary.Core.Addons;
using GameLibrary.Core.Addons.Config;
using UnityEngine;


namespace GameLibrary.Serializers.Dual.Addons.Config
{
    [CreateAssetMenu(menuName = "Game Library/Addons/Serializer/Dual/Backend")]
    public sealed class DualSerializerBackendAddonConfig : SerializerBackendAddonConfig
    {
        public string SerializerA;

        public string SerializerB;

        public DualSerializerBackendAddonConfig()
        {

        }

        public override Type GetAddonType
        {
            get
            {
                return typeof(DualSerializerBackendAddon);
            }
        }
        public override Int32 Ring
        {
            get
            {
                // We need to say this AddOn is before the serializer addon
                return 1;
            }
        }
        /// <summary>
        /// The new addon receives this config instance, so the SerializerA and SerializerB values
        /// set on the asset are the ones it gets.
        /// </summary>
        public override Addon CreateAddon()
        {
            return new DualSerializerBackendAddon(this);
        }
    }
} // GameLibrary.Serializers.Dual.Addons.Config
