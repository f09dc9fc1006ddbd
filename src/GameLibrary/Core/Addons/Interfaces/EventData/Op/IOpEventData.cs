/*
 * Declares event data that reports through IsValid whether it can be used.
 */
namespace GameLibrary.Core.Addons.Interfaces.EventData.Op
{
    public interface IOpEventData
    {
        bool IsValid();
    }
}
