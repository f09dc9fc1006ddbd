/*
 * Builds the exit_free_roam analytics event, whose parameters come from two base class helpers
 * that fill a new dictionary.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;

  public sealed class ExitFreeRoamAnalyticsAction : ECDS2017AnalyticsAction
  {
    #region LIFETIME
    public ExitFreeRoamAnalyticsAction() : base()
    {
      // NOP
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "exit_free_roam";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      // The capacity only presizes the dictionary, which still grows if the helpers add more
      // entries.
      Dictionary<string, object> _Ret = new Dictionary<string, object>(2 + 3);

      ECDS2017AnalyticsAction.AddCarData(_Ret);
      ECDS2017AnalyticsAction.AddCurrenZone(_Ret);

      return _Ret;
    }
  }
}
