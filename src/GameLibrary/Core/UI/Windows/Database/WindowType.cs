/*
 * Serializable window kinds: navigation, popup or loading. Navigation is the default value.
 */
using System;

namespace GameLibrary.Core.UI.Windows.Database
{
	[Serializable]
	public enum WindowType
	{
		Navigation,
		Popup,
		Loading
	}
}
