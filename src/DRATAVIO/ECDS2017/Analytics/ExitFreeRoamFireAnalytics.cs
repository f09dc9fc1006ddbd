/*
 * Unity component whose OnClick sends an exit_free_roam analytics event, with every parameter read
 * at that moment.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using UnityEngine;

  public class ExitFreeRoamFireAnalytics : MonoBehaviour
  {
    #region Unity API
    public void OnClick()
    {
      new ExitFreeRoamAnalyticsAction().Send();
    }
    #endregion
  }
}
