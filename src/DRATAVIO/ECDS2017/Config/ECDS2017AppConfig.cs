/*
 * Declares the saved app settings: display units, cloud-save and notification flags, and three
 * volumes on a 0 to 1 scale that ManagerAudio maps onto mixer decibels when unmuting or
 * refreshing.
 */
using GameLibrary.Core.App.Data;
using GameLibrary.Core.Data.Attributes;

namespace DRATAVIO.ECDS2017.Config
{
	[DataClass("Extreme 2017 AppCFG")]
	public class ECDS2017AppConfig : SaveGameAppData
	{
		public enum DisplayUnits
		{
			KmH,
			MpH
		}

		// General settings
		[Data("Units", 0u, DisplayUnits.KmH)]
		public DisplayUnits Units;
		[Data("Save On Cloud", 0u, true)]
		public bool SaveOnCloud;
		[Data("Enabled Notifications", 0u, true)]
		public bool EnabledNotifications;

		//Sound Settings
		[Data("Fx Volume", 0u, 0.8f)]
		public float FxVolume;
		[Data("Music Volume", 0u, 0.6f)]
		public float MusicVolume;
		[Data("Car Fx Volume", 0u, 0.7f)]
		public float CarFxVolume;
	}
}
