using UnityEngine;

namespace GameLibrary.Core.Utils
{
    /// <summary>
    /// A singleton whose object survives the loading of other scenes
    /// </summary>
    public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
    {
        protected override void Awake()
        {
            base.Awake();

            if (Instance == this)
                DontDestroyOnLoad(gameObject);
        }
    }
}
