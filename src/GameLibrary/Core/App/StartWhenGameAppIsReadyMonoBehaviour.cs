using System.Collections;
using UnityEngine;

namespace GameLibrary.Core.App
{
    /// <summary>
    /// A behaviour whose start waits until the GameApp is ready, so its addons can be used
    /// </summary>
    public abstract class StartWhenGameAppIsReadyMonoBehaviour : MonoBehaviour
    {
        private IEnumerator Start()
        {
            yield return new WaitUntil(() => GameApp.IsInstanceValid && GameApp.Instance.IsReady);

            StartImpl();
        }

        protected abstract void StartImpl();
    }
}
