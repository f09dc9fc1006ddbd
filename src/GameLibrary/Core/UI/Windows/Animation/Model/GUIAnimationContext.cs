/*
 * Serializable phases of a window animation, including the returning variants. None is last, so
 * the default value is Entry, not None.
 */
using System;

namespace GameLibrary.Core.UI.Windows.Animation.Model
{
    [Serializable]
    public enum GUIAnimationContext
    {
        Entry,
        Loop,
        Exit,
        EntryReturning,
        ExitReturning,
        Alert,
        None
    }
}
