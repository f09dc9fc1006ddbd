using System;
using System.Collections.Generic;

namespace GameLibrary.Core.SaveGame.Data
{
    /// <summary>
    /// The addon user data classes the addons register as they are built: each user holds one of each,
    /// under its addon's token (the class name without "AddonUserData", e.g. Reward, TimeManager)
    /// </summary>
    public static class PlugableUserData
    {
        private static readonly Dictionary<string, Type> s_types = new Dictionary<string, Type>();

        public static void RegisterAddonUserData(Type _type)
        {
            lock (s_types)
                s_types[TokenOf(_type)] = _type;
        }

        internal static KeyValuePair<string, Type>[] Registered()
        {
            lock (s_types)
                return new List<KeyValuePair<string, Type>>(s_types).ToArray();
        }

        private static string TokenOf(Type _type)
        {
            return _type.Name.Replace("AddonUserData", string.Empty);
        }
    }
}
