/*
 * Serializable identifiers for windows, each with an explicit value, so a member's number does not
 * depend on its position. The hundreds digit follows the letter prefix (A is 1xx, B is 2xx, C is
 * 3xx) and the rest matches the number in the name, for example B13_RateUs is 213.
 */
using System;

namespace GameLibrary.Core.UI.Windows.Database
{
	[Serializable]
	public enum WindowId
	{
		None = 0,
		Empty = 1,
		DialogPopup = 3,
		A00_Splash = 100,
		A01_PreLoad = 101,
		A03_ModeSelectionZones = 103,
		B01_Rewards = 201,
		B04_ActionPhasePause = 204,
		B06_ActionPhaseMap = 206,
		B07_Configuration = 207,
		B09_CurrencyShop = 209,
		B10_NewsFeed = 210,
		B11_Bundle = 211,
		B13_RateUs = 213,
		B14_NotEnoughCurrency = 214,
		B16_PurchaseSuccess = 216,
		B17_PurchaseFail = 217,
		B22_CustomizationConfirm = 222,
		B30_CloudConflict = 230,
		B38_InGameZoneLocked = 238,
		B39_InGameInvalidVehicle = 239,
		C01_WelcomeScreen = 301,
		C02_Garage = 302,
		C03_CarConfig = 303,
		C04_CarPurchaseConfirmation = 304,
		C06_ActionPhase = 306
	}
}
