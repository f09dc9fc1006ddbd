/*
 * Names the reasons input may be locked: a window animation, an internet check or a purchase.
 */
namespace GameLibrary.Core.UI.Input.Controller
{
    public enum InputManagerLockContext
    {
        WindowManagerAnimating,
        CheckingInternet,
        Purchasing
    }
}
