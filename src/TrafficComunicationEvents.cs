/*
 * Static event hub that announces a newly created traffic car container. The launcher checks for
 * subscribers first, because invoking a null event would throw.
 */
using UnityEngine;

public class TrafficComunicationEvents : MonoBehaviour {

    public delegate void OnTrafficContainerCreatedCallback(GameObject trafficCarContainer);
    public static event OnTrafficContainerCreatedCallback OnTrafficContainerCreated;

    public static void LaunchOnTrafficContainerCreated(GameObject trafficCarContainer) {
        if(OnTrafficContainerCreated != null) {
            OnTrafficContainerCreated(trafficCarContainer);
        }
    }
}
