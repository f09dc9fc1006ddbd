/*
 * Clears a version label on Awake and can turn the assembly version into a formatted build
 * timestamp.
 */
using System;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GameLibrary.Core.UI.Windows.Utils
{
    public class ShowBuildVersion : MonoBehaviour
    {
        public TMP_Text VersionLabel;

        public string DisplayFormat = "yyMMdd_HHmm";

        private void Awake()
        {
            VersionLabel.text = string.Empty;
        }

        private string GetAppVersion()
        {
            var startTimestamp = new DateTime(2000, 1, 1, 0, 0, 0);
            var version = Assembly.GetExecutingAssembly().GetName().Version;
            // Treats Build as days and Revision as two-second units after 2000-01-01. For example,
            // Build 100 and Revision 1800 give 2000-04-10 01:00, formatted as "000410_0100".
            var buildTimestamp = new TimeSpan(version.Build, 0, 0, version.Revision * 2);

            return startTimestamp.Add(buildTimestamp).ToString(DisplayFormat);
        }
    }
}
