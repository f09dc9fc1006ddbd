using System;
using System.Collections;

namespace GameLibrary.OnLine.Time
{
	/// <summary>
	/// Base class for every kind of time server that is saved in a tool to be queried.
	/// </summary>
	public abstract class TimeServer
	{
		protected ServerData m_serverData;
		protected TimeServer(ServerData _serverData)
		{
			m_serverData = _serverData;
		}

		/// <summary>
		/// After trying to find the time from a server, we invoke the resulting action and give you as parameter
		/// the received DateTime.
		/// </summary>		
		public abstract IEnumerator QueryServerTimeCoroutine(Action<DateTime> _callback);
	}
}
