/*
 * Unity component whose OnClick sends a game_start event for ZoneId, skipping the send while
 * ZoneId is ZoneType.INVALID.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
  using UnityEngine;

  public class GameStartFireAnalytics : MonoBehaviour
  {
    [HideInInspector]
    public ZoneType ZoneId;

    #region Unity API
    public void OnClick()
    {
      if (this.ZoneId != ZoneType.INVALID)
      {
        new GameStartAnalyticsAction(this.ZoneId).Send();
      }
    }
    #endregion
  }
}
