using GameLibrary.Core.Addons.Config;

namespace GameLibrary.OnLine.Analytics.Addons.Config
{
    /// <summary>
    /// Base of the analytics addons' configs: FooAnalyticsAddonConfig is named Foo, the name of its backend
    /// </summary>
    public abstract class AnalyticsAddonConfig : AddonConfig
    {
        public override string AddonName { get { return GetType().Name.Replace("AnalyticsAddonConfig", string.Empty); } }
        public override int Ring { get { return 1; } }
    }
}
