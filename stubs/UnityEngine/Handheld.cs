// Stand-in for the Unity engine: Handheld, the device's own facilities. Vibration is a log line.
namespace UnityEngine
{
    public static class Handheld
    {
        public static void Vibrate()
        {
            Debug.Log("[Handheld] Vibrate");
        }
    }
}
