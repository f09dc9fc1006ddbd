/*
 * Shows a 0 to 1 progress value as a percentage label; for example, 0.42 becomes "42%", and ready
 * forces "100%".
 */
using UnityEngine;
using TMPro;

public class DRATAVIOProgress : MonoBehaviour
{
    public TextMeshProUGUI progressText;

    public void OnSubstanceProgressEventHandler( float _progress )
    {
        this.progressText.text = (_progress*100).ToString("00") + "%";
    }

    public void OnSubstanceReadyEventHandler()
    {
        this.progressText.text = "100%";
    }
}
