/*
 * Reads the server time from the Date header of an HTTP response to the configured URL. It polls
 * each frame until the request finishes or the timeout passes, and it calls back only on an
 * error-free, parseable reply.
 */
using GameLibrary.Core.Utils;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using Debug = UnityEngine.Debug;

namespace GameLibrary.OnLine.Time
{
	public sealed class HttpTimeServer : TimeServer
	{
		private float m_timeoutInSeconds;

		public HttpTimeServer(ServerData _serverData, float _timeoutInSeconds = 10.0f) : base(_serverData)
		{
			m_timeoutInSeconds = _timeoutInSeconds;
		}

		public override IEnumerator QueryServerTimeCoroutine(Action<DateTime> _callback)
		{
			var req = new WWW(m_serverData.URL);

			var willTimeOutAt = UnityEngine.Time.realtimeSinceStartup + m_timeoutInSeconds;
			while (!req.isDone)
			{
				// On timeout the loop exits with the request unfinished, and the else branch
				// disposes it without calling back.
				if (UnityEngine.Time.realtimeSinceStartup > willTimeOutAt)
					break;

				yield return null;
			}


			if (req.isDone)
			{
				if (string.IsNullOrEmpty(req.error))
				{
					string dateInfo;
					if (req.responseHeaders.TryGetValue("DATE", out dateInfo))
					{
						DateTime time;
						if (DateTime.TryParse(TryFixDateTime(dateInfo), System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.AdjustToUniversal, out time))
						{
							_callback.Invoke(time);
						}
					}
				}
				req.Dispose();
			}
			else
			{
				req.Dispose();
			}

			req = null;
		}


		//----------------------------------
		private string TryFixDateTime(string _date)
		{
			if (_date.Contains(","))
			{
				var d = _date.Split(',');
				// For a header shaped "A,B,A", where the first and third comma-separated parts
				// match, only "B" is returned; anything else passes through unchanged.
				if (d.Length > 2 && d[0] == d[2])
				{
					return d[1];
				}
			}

			return _date;
		}
	}
}
