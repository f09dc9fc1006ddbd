/*
 * Declares a loader whose Load method receives the Catalog to populate.
 */
namespace GameLibrary.Core.UI.Localization.NGettext.Loaders
{
    public interface ILoader
    {
        void Load(Catalog catalog);
    }
}
