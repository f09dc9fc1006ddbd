/*
 * Declares an internal callback with no parameters that returns an int.
 */
using AOT;

namespace GameLibrary.Platform.iOS.ReplayKit
{
    internal delegate int internalCall ();
}
