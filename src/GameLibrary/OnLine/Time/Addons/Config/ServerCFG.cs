using System;

namespace GameLibrary.OnLine.Time.Addons.Config
{
    /// <summary>
    /// One time server of the config's list: its kind, its URL (or host name) and, optionally, its 4 IP bytes
    /// </summary>
    [Serializable]
    public class ServerCFG
    {
        public enum ServerDataType
        {
            HTTP,
            NTPRuntimeIP,
            NTPFixedIP
        }

        public ServerDataType ServerType;
        public string URL;
        public byte[] IpData;
    }
}
