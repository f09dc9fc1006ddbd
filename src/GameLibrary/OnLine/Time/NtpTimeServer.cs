/*
 * Queries an NTP server over UDP. It sends a 48-byte request, then polls each frame until the
 * asynchronous receive completes or the timeout passes. It then converts the reply's transmit
 * timestamp into a DateTime, and skips the callback on timeout or on a zero timestamp.
 */
using GameLibrary.Core.Utils;
using System;
using System.Collections;
using System.Net.Sockets;
using UnityEngine;

namespace GameLibrary.OnLine.Time
{
	public sealed class NtpTimeServer : TimeServer
	{
		private readonly float m_timeOut;

		public NtpTimeServer(ServerData _serverData,float _timeOut) : base(_serverData)
		{
			m_timeOut = _timeOut;
		}

		//-----------------
		public override IEnumerator QueryServerTimeCoroutine(Action<DateTime> _callback)
		{
			// Wait 1 frame
			yield return null;			

			var didTimeOut = false;
			var ntpData = new byte[48];
			ntpData[0] = 0x1B;

			var willTimeOutAt = UnityEngine.Time.realtimeSinceStartup + m_timeOut;
			using (Socket socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp))
			{
				socket.SendTimeout = 3500;
				socket.ReceiveTimeout = 3500;

				socket.Connect(m_serverData.IpEndPoint);

				socket.Send(ntpData);

				var receiving = true;

				// The completion callback only clears the flag; the reply is read from ntpData
				// after the polling loop ends.
				socket.BeginReceive(ntpData, 0, ntpData.Length, SocketFlags.None, (_ar) => { receiving = false; }, ntpData);

				// Wait until receiving is completed or time runs out
				while (receiving)
				{
					if (UnityEngine.Time.realtimeSinceStartup > willTimeOutAt)
					{
						didTimeOut = true;
						break;
					}

					yield return null;
				}

				if (!didTimeOut)
				{
					ulong intPart = (ulong)ntpData[40] << 24 | (ulong)ntpData[41] << 16 | (ulong)ntpData[42] << 8 | (ulong)ntpData[43];
					ulong fractPart = (ulong)ntpData[44] << 24 | (ulong)ntpData[45] << 16 | (ulong)ntpData[46] << 8 | (ulong)ntpData[47];

					// Bytes 40 to 43 hold whole seconds and bytes 44 to 47 a 32-bit binary
					// fraction. For example, intPart 1 and fractPart 0x80000000 give 1000 + 500 =
					// 1500 ms.
					var milliseconds = (intPart * 1000) + (fractPart * 1000) / 0x100000000L;
					var networkDateTime = (new DateTime(1900, 1, 1)).AddMilliseconds((long)milliseconds);

					if (milliseconds != 0)
					{
						if (_callback != null)
						{
							_callback.Invoke(networkDateTime);
						}
					}
				}
			}
		}
	}
}
