/*
 * Fallback time source that waits one frame and then reports the device's current UTC clock to the
 * callback.
 */
using System;
using System.Collections;
using UnityEngine;

namespace GameLibrary.OnLine.Time
{
	public sealed class LocalTimeServer : TimeServer
	{
		private readonly float m_timeOut;

		public LocalTimeServer(ServerData _serverData) : base(_serverData) { }

		public override IEnumerator QueryServerTimeCoroutine(Action<DateTime> _callback)
		{
			yield return null;

			if (_callback != null)
			{
				_callback.Invoke(DateTime.UtcNow);
			}
		}
	}
}
