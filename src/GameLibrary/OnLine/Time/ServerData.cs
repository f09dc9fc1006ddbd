/*
 * Resolves a time server's address, using the given IPv4 bytes, or a DNS lookup of the URL when
 * fewer than four bytes are given. The port is fixed at 123, the NTP port.
 */
using GameLibrary.OnLine.Time.Addons.Config;
using System.Net;

namespace GameLibrary.OnLine.Time
{
	public sealed class ServerData
	{
		public string URL
		{
			get;
			private set;
		}

		public IPEndPoint IpEndPoint
		{
			get;
			private set;
		}

		//---------------------------
		public ServerData(string _url, byte[] _ip)
		{
			URL = _url;

			if (_ip == null || _ip.Length < 4)
			{
				var addesses = Dns.GetHostEntry(_url).AddressList;
				// the NTP socket is IPv4: take the first IPv4 address
				_ip = (System.Array.Find(addesses, _address => _address.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork) ?? addesses[0]).GetAddressBytes();
			}

			IpEndPoint = new IPEndPoint(new IPAddress(_ip), 123);
		}

		//---------------------------
		public ServerData(ServerCFG _cfg) : this(_cfg.URL, _cfg.IpData)
		{
		}
	}
}
