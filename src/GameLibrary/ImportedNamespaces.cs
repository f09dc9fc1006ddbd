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
