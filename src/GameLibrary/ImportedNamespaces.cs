// Namespaces that scripts import but take nothing from: declared so that their imports compile.
namespace GameLibrary.Core.Enums
{
}

namespace GameLibrary.Core.SaveGame.Data.Tweaks
{
}

namespace GameLibrary.Core.AssetManager
{
}

namespace GameLibrary.Core.PushNotification.Addons
{
}

namespace GameLibrary.Core.Utils.Downloads
{
}

namespace UnityEngine.Networking
{
}

namespace GameLibrary.Core.Data.Container
{
}

namespace GameLibrary.Core.Utils.Analytics
{
}

namespace GameLibrary.OnLine.Analytics.Enums
{
}

namespace GameLibrary.OnLine.Managers
{
}

namespace JetBrains.Annotations
{
}

namespace AOT
{
}

namespace GameLibrary.Core.UI.Data
{
}

namespace GameLibrary.Core.UI.Configuration
{
}

namespace GameLibrary.Core.UI.Config
{
}

namespace GameLibrary.Core.UI.Input.Config
{
}

namespace GameLibrary.Core.UI.Addons.Data
{
}

namespace GameLibrary.Core.UI.Input.Data
{
}

namespace GameLibrary.Revenue.IAP.Data
{
}

namespace GameLibrary.OnLine.Time.DataType
{
}

namespace GameLibrary.Core.Debug.Debug
{
}

namespace GameLibrary.Core.Events
{
}

namespace GameLibrary.Core.Game
{
}

namespace GameLibrary.Core.Utils.Timer
{
}

namespace GameLibrary.Core.UI.Utils
{
}

namespace GameLibrary.Core.UI.Windows.WindowProcessing
{
}

namespace GameLibrary.OnLine.Time.DataType.DateTime
{
}

namespace GameLibrary.Core.UI.Addons.Data.Interfaces
{
}

namespace GameLibrary.Core.UI.Utils.Providers
{
}

namespace GameLibrary.Core.Game.Requests
{
}

namespace GameLibrary.Core.UI.Utils.Providers.TargetProvider
{
}

namespace DRATAVIO.ECDS2017.SaveGame.Config
{
}

namespace DRATAVIO.ECDS2017.Gameplay.SubstancesTweaks
{
}

namespace UltimateNFS.Car.Behaviour
{
}

namespace GameLibrary.IO.Files.Formats.Slots
{
}

namespace DRATAVIO.ECDS2017.Utilities
{
}

namespace DRATAVIO.ECDS2017.UI.Components
{
}

namespace GameLibrary.Core.UI.Components
{
}
