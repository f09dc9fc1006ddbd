/*
 * Captures the screen through a camera spawned from EffectPrefab and shows the result in this
 * object's RawImage. GenerateEffect spawns the prefab and waits for the end of the frame. It then
 * renders the window manager's canvas through that camera, grabs a texture, restores the canvas to
 * the main camera and destroys the spawned instance. This component owns the captured texture and
 * destroys it when it is replaced or on disable.
 */
using System.Collections;
using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Windows.Utils
{
    [RequireComponent(typeof(RawImage))]
    public class BlurImage : MonoBehaviour
    {
        public GameObject EffectPrefab;

        public bool AutoBlueOnStart = true;

        private RawImage m_backgroundEffectImage;
        /// <summary>
        /// Owned here, so it is destroyed before each new capture and in OnDisable; otherwise every
        /// capture would leave a texture behind.
        /// </summary>
        private Texture2D m_renderedEffect = null;
        private int m_effectDownsampleFactor = 1;

        private void Awake()
        {
            m_backgroundEffectImage = GetComponent<RawImage>();
        }

        private void Start()
        {
            if (AutoBlueOnStart)
            {
                DoEffect();
            }
        }

        private void OnDisable()
        {
            Destroy(m_renderedEffect);
        }

        public void DoEffect()
        {
            StartCoroutine(GenerateEffect());
        }

        private IEnumerator GenerateEffect()
        {
            // With no prefab nothing is captured and the image keeps whatever it already showed.
            if (EffectPrefab == null) yield break;

            GameObject effectInstance = Instantiate(EffectPrefab);

            if (effectInstance != null)
            {
                var theUIAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(UIBackendAddon.ADDON_TOKEN) as UIBackendAddon;

                // Lets the current frame finish rendering before the canvas is switched and
                // captured.
                yield return new WaitForEndOfFrame();

                var effectCamera = effectInstance.GetComponent<Camera>();

                // If the prefab has no Camera nothing is captured, but the instance is still
                // destroyed below.
                if (effectCamera != null)
                {
                    effectCamera.orthographic = true;

                    // IMPORTANT: Configure canvas to makes the absolute screen shot!!
                    ConfigureCanvasScreenShoot(theUIAddon, effectCamera);

                    // Frees the previous capture before the field is overwritten.
                    Destroy(m_renderedEffect);
                    m_renderedEffect = Core.Utils.ScreenUtils.ScreenToTexture(effectCamera, m_effectDownsampleFactor);

                    SetRenderedEffect();

                    // Configure canvas again to the  default configuration
                    ConfigureCanvasDefault(theUIAddon);
                }

                Destroy(effectInstance);
            }
        }

        /// <summary>
        /// Shows the captured texture at full opacity, or makes the image fully transparent when no
        /// texture was produced.
        /// </summary>
        private void SetRenderedEffect()
        {
            if (m_backgroundEffectImage == null) return;

            if (m_renderedEffect != null)
            {
                m_backgroundEffectImage.enabled = true;
                m_backgroundEffectImage.color = new Color(1,1,1,1);
                m_backgroundEffectImage.texture = m_renderedEffect;
                m_backgroundEffectImage.color = Color.white;
            }
            else
            {
                m_backgroundEffectImage.color = new Color(1,1,1,0);
            }
        }

        /// <summary>
        /// Copies the main camera's orthographic size and position to the effect camera so the
        /// capture frames the screen as the player sees it. It then makes the canvas render through
        /// the effect camera so the UI appears in the capture.
        /// </summary>
        private void ConfigureCanvasScreenShoot(UIBackendAddon _theUIAddon, Camera _effectCamera)
        {
            _effectCamera.orthographicSize = Camera.main.orthographicSize;
            _effectCamera.transform.position = Camera.main.transform.position;

            _theUIAddon.WindowManager.Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            _theUIAddon.WindowManager.Canvas.worldCamera = _effectCamera;
        }

        /// <summary>
        /// Puts the canvas back on the main camera with a plane distance of 1 once the capture is
        /// done.
        /// </summary>
        private void ConfigureCanvasDefault(UIBackendAddon _theUIAddon)
        {
            _theUIAddon.WindowManager.Canvas.renderMode = RenderMode.ScreenSpaceCamera;
            _theUIAddon.WindowManager.Canvas.worldCamera = Camera.main;
            _theUIAddon.WindowManager.Canvas.planeDistance = 1;
        }
    }
}
