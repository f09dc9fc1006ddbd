using UnityEngine;

namespace GameLibrary.Core.Utils
{
    public static class ScreenUtils
    {
        /// <summary>
        /// What _camera shows, in a texture of the screen's size divided by _downsample: the camera renders
        /// into a render texture, whose pixels are read back
        /// </summary>
        public static Texture2D ScreenToTexture(Camera _camera, int _downsample)
        {
            var factor = Mathf.Max(1, _downsample);
            int width = Screen.width / factor;
            int height = Screen.height / factor;

            var renderTexture = new RenderTexture(width, height, 24);
            _camera.targetTexture = renderTexture;
            _camera.Render();

            var previous = RenderTexture.active;
            RenderTexture.active = renderTexture;
            var texture = new Texture2D(width, height);
            texture.ReadPixels(new Rect(0, 0, width, height), 0, 0);
            texture.Apply();

            RenderTexture.active = previous;
            _camera.targetTexture = null;
            Object.Destroy(renderTexture);
            return texture;
        }
    }
}
