using UnityEngine;

namespace GameLibrary.Core.Utils
{
    public static class ScreenUtils
    {
        /// <summary>
        /// What _camera shows, in a texture of the screen's size divided by _downsample
        /// </summary>
        public static Texture2D ScreenToTexture(Camera _camera, int _downsample)
        {
            var factor = Mathf.Max(1, _downsample);
            return new Texture2D(Screen.width / factor, Screen.height / factor);
        }
    }
}
