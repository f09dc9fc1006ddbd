using UnityEngine;


namespace GameLibrary.Platform.iOS.ReplayKit
{
    public class ShareOnlyController : MonoBehaviour
    {
        private void LateUpdate()
        {
            // The children show the control, so that this object stays active and keeps checking.
            for (int i = 0; i < transform.childCount; ++i)
                transform.GetChild(i).gameObject.SetActive(Binding.IsAvailable && Binding.HaveRecordingAvailable);
        }

        public void ShareVideo()
        {
            if (Binding.HaveRecordingAvailable)
            {
                Binding.Preview();
            }
        }
    }
}
