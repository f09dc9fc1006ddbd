/*
 * Base for selectable lists, exposing an Inspector-wired event that ProxySelectableList invokes
 * with the selected-item count after each add or remove.
 */
using UnityEngine;
using UnityEngine.Events;

namespace GameLibrary.Core.UI.Windows.Utils
{
    public abstract class BaseSelectableList : MonoBehaviour
    {
        [System.Serializable]
        public class SelectedCountChangeEvent : UnityEvent<int> {}

        public SelectedCountChangeEvent OnSelectedCountChangeEvent;
    }
}
