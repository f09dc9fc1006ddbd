/*
 * Handlers for level download and load progress and finish events; each one does nothing when
 * called.
 */
using UnityEngine;

namespace Extreme2017.Testing.Common
{
	public class Wait4LevelListener : MonoBehaviour 
	{
		public void OnDownloadProgressEvent (float progress)
		{
		}

		public void OnDownloadFinishedEvent()
		{
		}
		
		public void OnLoadProgressEvent (float progress)
		{
		}

		public void OnLoadFinishedEvent()
		{
		}
	}

}
