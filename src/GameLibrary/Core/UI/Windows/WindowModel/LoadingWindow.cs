/*
 * Window type for loading screens that adds nothing to the base Window.
 */
using System;
using GameLibrary.Core.UI.Windows.Database;

namespace GameLibrary.Core.UI.Windows.WindowModel
{
    [Serializable]
    public class LoadingWindow : Window
    {
        internal LoadingWindow(WindowData _windowData) : base(_windowData)
        {
        }
    }
}
