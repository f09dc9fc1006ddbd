/*
 * Makes sure the current user's saved data agrees with the tweaks tables each time a game is
 * created or loaded. It saves when the check reports a change, then announces that user data is
 * ready. Listeners on GameApp are added on enable and removed on disable, and only while the
 * GameApp singleton exists.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.SaveGame.Data;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;
using GameLibrary.Gameplay.Tweaks.Addons;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.Gameplay
{
	public class UserLoader : MonoBehaviour
	{
		public AvailableCarColors CarColors;
		public AvailableCars Cars;

		[System.Serializable]
		public class UserDataReadyEvent : UnityEvent { }
		public UserDataReadyEvent OnUserDataReadyEvent = new UserDataReadyEvent();

		private void OnEnable()
		{
			if (Singleton<GameApp>.IsInstanceValid)
			{
				GameApp game = Singleton<GameApp>.Instance;

				game.OnGameNewEvent.AddListener(OnGameNewEventHandler);
				game.OnGameLoadedEvent.AddListener(OnGameLoadedEventHandler);
			}
		}

		private void OnDisable()
		{
			if (Singleton<GameApp>.IsInstanceValid)
			{
				GameApp game = Singleton<GameApp>.Instance;
				game.OnGameLoadedEvent.RemoveListener(OnGameLoadedEventHandler);
				game.OnGameNewEvent.RemoveListener(OnGameNewEventHandler);
			}
		}

		/// <summary>
		/// Gets the tweaks through the backend addon token, then passes them with the car and
		/// colour lists to CheckGameValues. A true result requests a save. The ready event fires
		/// whether or not a save was requested.
		/// </summary>
		private void OnGameNewEventHandler()
		{
			GameApp game = Singleton<GameApp>.Instance;
			TweaksBackendAddon tweaksBackend = game.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(TweaksBackendAddon.ADDON_TOKEN) as TweaksBackendAddon;
			ECDS2017TweaksData tweaks = tweaksBackend.Data as ECDS2017TweaksData;
			if ((game.UserMgr.GetCurrentUser as ECDS2017User).CheckGameValues(tweaks, Cars, CarColors))
			{
				game.RequestSaveGame();
			}
			this.OnUserDataReadyEvent.Invoke();
		}

		private void OnGameLoadedEventHandler(bool _loaded)
		{
			// A failed load runs no check and never fires the ready event.
			if (_loaded)
			{
				OnGameNewEventHandler();
			}
		}
	}
}
