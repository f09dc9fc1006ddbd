/*
 * Builds the "incentivized_video" event with the video location given by the caller and the hour
 * taken from the time manager addon's last received server time.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using GameLibrary.Core.App;
  using GameLibrary.Core.Utils;
  using GameLibrary.OnLine.Time.Addons;
  using GameLibrary.OnLine.Time.SaveGame.Data;

  public sealed class IncentivizedVideoAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly string m_videoLocation;

    #region LIFETIME
    public IncentivizedVideoAnalyticsAction(string _videoLocation)
    {
      this.m_videoLocation = _videoLocation;
    }
    #endregion
    
    protected override string EventName
    {
      get
      {
        return "incentivized_video";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      var _GameApp = GameApp.Instance;
      // The addon is fetched by its token as an IBackendAddon and cast directly, so a different
      // addon type under that token throws InvalidCastException.
      var _HourAddon = (TimeManagerBackendAddon)_GameApp.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(TimeManagerBackendAddon.ADDON_TOKEN);
      Dictionary<string, object> _Ret = new Dictionary<string, object>(2);
      _Ret.Add("video_location", this.m_videoLocation);
      // Only the hour component is sent, as text, under the key local_time.
      _Ret.Add("local_time", _HourAddon.LastReceivedServerTime.Hour.ToString());

      return _Ret;
    }
  }
}
