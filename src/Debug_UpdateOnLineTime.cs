/*
 * A debug button that asks the online time addon for the server time and shows the reply. It is
 * disabled at start if the addon is missing and while a request is pending.
 * OnTimeReceivedEventHandler enables it again.
 */
using UnityEngine;
using UnityEngine.UI;

using System;

using GameLibrary.Core.Addons.Interfaces;
using GameLibrary.Core.App;
using GameLibrary.Core.Utils;

using GameLibrary.OnLine.Time.Addons;

[RequireComponent(typeof(Button))]
public class Debug_UpdateOnLineTime : MonoBehaviour 
{
    public Text DisplayText;
    
    private TimeManagerBackendAddon m_theAddon;

	// Use this for initialization
	void Start () 
    {
        if (Singleton<GameApp>.IsInstanceValid)
        {
            m_theAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN) as TimeManagerBackendAddon;
            if (m_theAddon == null)
            {
                GetComponent<Button>().interactable = false;
            }
        }
	}

    public void OnClick()
    {
        if (m_theAddon != null)
        {
            // The text and the button change only if the addon accepted the request.
            if (m_theAddon.RequestServerTime())
            {
                DisplayText.text = "Quering...";
                GetComponent<Button>().interactable = false;
            }
        }
    }

    public void OnTimeReceivedEventHandler(bool _updated, DateTime _serverTime)
    {
        // Example output: "(Server) - " followed by the time, or "(Cache) - " when the time was
        // not updated from the server.
        DisplayText.text = string.Format("({0}) - {1}", _updated ? "Server" : "Cache", _serverTime);
        GetComponent<Button>().interactable = true;
    }
}
