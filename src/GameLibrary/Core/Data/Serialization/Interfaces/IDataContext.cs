/*
 * Holds the state shared by data readers and writers: validity, whether the context can be closed,
 * whether it supports random access, and a settable position.
 */
namespace GameLibrary.Core.Data.Serialization.Interfaces
{
    public interface IDataContext
    {
        bool SupportRandomAccess { get; }
        bool IsValid { get; }
        bool CanBeClosed { get; }
        long Position { get; set; }
    }
}
