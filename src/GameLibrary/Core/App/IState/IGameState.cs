namespace GameLibrary.Core.App.IState
{
    /// <summary>
    /// A state of the game (named by the proxies' imports; no member is used yet)
    /// </summary>
    public interface IGameState
    {
    }
}
