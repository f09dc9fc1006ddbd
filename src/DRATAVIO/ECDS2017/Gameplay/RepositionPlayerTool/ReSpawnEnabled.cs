/*
 * Declares a callback that takes one boolean, the enabled state, and returns nothing.
 */
namespace DRATAVIO.ECDS2017.Gameplay.RepositionPlayerTool
{
	public delegate void ReSpawnEnabled(bool enabled);
}
