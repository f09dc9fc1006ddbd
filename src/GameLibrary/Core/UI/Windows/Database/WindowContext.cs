/*
 * Window contexts; None is the default, and the other entry is the quit-app dialog.
 */
namespace GameLibrary.Core.UI.Windows.Database
{
	public enum WindowContext
	{
		None,
		Dialog_QuitApp
	}
}
