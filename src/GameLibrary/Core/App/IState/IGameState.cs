namespace GameLibrary.Core.App.IState
{
    /// <summary>
    /// A state of the game. Scripts name it in an alias and use nothing of it
    /// </summary>
    public interface IGameState
    {
    }
}
