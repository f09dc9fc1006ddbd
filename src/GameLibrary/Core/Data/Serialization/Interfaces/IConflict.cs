/*
 * Holds two conflicting pieces of data, A and B, and lets the caller resolve the conflict by
 * choosing one of them.
 */
using GameLibrary.Core.Data.Serialization.Conflict;

namespace GameLibrary.Core.Data.Serialization.Interfaces
{
    public interface IConflict
    {
        ConflictData ConflictDataA { get; }
        ConflictData ConflictDataB { get; }
        
        void ChooseA();
        void ChooseB();
    }
}
