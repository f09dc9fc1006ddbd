/*
 * Keeps one static instance per T. Awake claims the slot or destroys a duplicate's game object.
 * Instance falls back to a scene search when the slot is empty, and OnDestroy frees the slot only
 * for the held instance.
 */
using UnityEngine;

namespace GameLibrary.Core.Utils
{
    /// <summary>
    /// The one instance of T in the scene. The first one awake keeps the place; a later one destroys itself
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        #region private members

        private static T s_instance;

        #endregion

        #region public properties

        public static T Instance
        {
            get
            {
                // The slot is empty before the first Awake or after the holder is destroyed; the
                // search result is cached.
                if (s_instance == null)
                    s_instance = FindObjectOfType<T>();

                return s_instance;
            }
        }

        public static bool IsInstanceValid
        {
            get { return Instance != null; }
        }

        #endregion

        #region unity messages

        protected virtual void Awake()
        {
            if (s_instance == null)
            {
                s_instance = this as T;
            }
            else if (s_instance != this)
            {
                UnityEngine.Debug.LogWarning("There is already an instance of " + typeof(T).Name + ": " + name + " is destroyed");
                Destroy(gameObject);
            }
        }

        protected virtual void OnDestroy()
        {
            // A destroyed duplicate must not clear the slot of the instance it lost to.
            if (s_instance == this)
                s_instance = null;
        }

        #endregion
    }
}
