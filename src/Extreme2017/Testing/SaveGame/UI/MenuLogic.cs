/*
 * A test menu for creating or loading a game. The load button starts disabled and is enabled once
 * the app reports ready and CanLoadGame allows it. The create and load clicks forward to GameApp.
 * When a load-or-new event arrives, the menu hides itself and shows NextWindow.
 */
using UnityEngine;
using UnityEngine.UI;

using GameLibrary.Core.App;
using GameLibrary.Core.Utils;

namespace Extreme2017.Testing.SaveGame.UI
{
    public class MenuLogic : MonoBehaviour {

        public Button CreateButton;
        public Button LoadButton;

        public RectTransform NextWindow;

        public void OnAppReadyEventHandler()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                // The value that sticks comes from CanLoadGame on the next line; setting true here
                // has no lasting effect.
                LoadButton.interactable = true;

                // By some reason the game is ready but for some strange reasons :-(, this is why it is necessary this 
                LoadButton.interactable = Singleton<GameApp>.Instance.CanLoadGame;
            }
        }

        void OnEnable()
        {
            LoadButton.interactable = false;
            LoadButton.interactable = false;
        }

        public void CreateClick()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                Singleton<GameApp>.Instance.RequestNewGame();
            }
        }

        public void LoadClick()
        {
            if (Singleton<GameApp>.IsInstanceValid)
            {
                Singleton<GameApp>.Instance.RequestLoadGame();
            }
        }

        public void OnLoadOrNewEvent()
        {
            gameObject.SetActive(false);
            NextWindow.gameObject.SetActive(true);
        }
    }
}
