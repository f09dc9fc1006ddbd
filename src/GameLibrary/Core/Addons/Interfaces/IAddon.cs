/*
 * Declares the addon lifecycle: Initialize takes the GameApp and returns an enumerator that can be
 * stepped, IsInitialized reports the state, and Deinitialize tears the addon down.
 */
using System.Collections;
using GameLibrary.Core.App;

namespace GameLibrary.Core.Addons.Interfaces
{
    public interface IAddon
    {
        bool IsInitialized { get; }
        IEnumerator Initialize(GameApp _instance);
        void Deinitialize();
    }
}
