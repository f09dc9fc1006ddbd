/*
 * Shows a debug line on a TextMeshPro label: the translated beta header, the player car's x and z
 * position, and its heading. The label is cached in Awake, and the header is refreshed on each
 * translation. LateUpdate writes text only after a CarLoader has been found.
 */
using UnityEngine;
using UnityEngine.UI;

using GameLibrary.Core.Utils;
using GameLibrary.Core.App;

using GameLibrary.Core.UI.Localization;

using DRATAVIO.ECDS2017.Gameplay;


namespace DRATAVIO.ECDS2017.UI.Windows.Components
{
    [RequireComponent(typeof(TMPro.TMP_Text))]
    public class DebugPosition : LocalizableMonoBehaviour
    {
        private TMPro.TMP_Text m_debugLabel;

        private CarLoader m_carLoader;

        private string m_betaString;

        protected override bool AutoTranslateOnEnable
        {
            get
            {
                return true;
            }
        }

        protected override void DoTranslateImpl()
        {
            // Line breaks in the header become spaces so the debug text stays on one line.
            m_betaString = TranslationMgr.GetString("STR_BETA_HEADER").Replace("\n", " ");
        }

        // Use this for initialization
        void Awake ()
        {
            m_debugLabel = GetComponent<TMPro.TMP_Text>();
        }

        public void OnLoadFinishedEventHandler()
        {
            // Destroy yourself when you receive the load finished event
            Destroy(gameObject);

            // Unity carries out Destroy at the end of the frame, so this lookup still runs first.
            m_carLoader = FindObjectOfType<CarLoader>();
        }

        // Update is called once per frame
        void LateUpdate ()
        {
            if (null != m_carLoader)
            {
                Transform player = m_carLoader.CarTransform;

                // Example: header BETA, position (12.4, 0, -7.6) and yaw 90.2 give "BETA (12, -8)
                // [90]", because the 0 format rounds to whole numbers.
                m_debugLabel.text = string.Format(
                    "{0} ({1:0}, {2:0}) [{3:0}]"
                    , m_betaString
                    , player.position.x
                    , player.position.z
                    , player.rotation.eulerAngles.y
                );
            }
        }
    }
}
