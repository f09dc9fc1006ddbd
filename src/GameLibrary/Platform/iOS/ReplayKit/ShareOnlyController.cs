using UnityEngine;


namespace GameLibrary.Platform.iOS.ReplayKit
{
    public class ShareOnlyController : MonoBehaviour
    {
        private void LateUpdate()
        {
            gameObject.SetActive(Binding.IsAvailable && Binding.HaveRecordingAvailable);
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
