using GameLibrary.Core.App;

namespace GameLibrary.Core.Logic
{
    /// <summary>
    /// The game's own logic. The GameApp creates it from the class named in its configuration once the
    /// addons are initialized, and terminates it when the app quits
    /// </summary>
    public class GameManager
    {
        public virtual void Initialize(GameApp _theApp)
        {
        }

        public virtual void Terminate(GameApp _theApp)
        {
        }

        /// <summary>
        /// A tamper-evident value found its stored value changed
        /// </summary>
        internal virtual void OnHacked()
        {
        }
    }
}
