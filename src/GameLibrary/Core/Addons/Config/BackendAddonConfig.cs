/*
 * Config base for backend addons, fixed at ring 0 below the login configs' ring 1;
 * FooBackendAddonConfig is named "Foo".
 */
using GameLibrary.Core.Addons.Interfaces;

namespace GameLibrary.Core.Addons.Config
{
    public abstract class BackendAddonConfig : AddonConfig
    {
        public override string AddonName => this.GetType().Name.Replace("BackendAddonConfig", string.Empty);
        public override int Ring => 0;
    }
}
