/*
 * Unity component that sends an item_activated event for the reward item held by the sibling
 * ECDS2017RewardItemProxy, which RequireComponent keeps on the same GameObject.
 */
namespace DRATAVIO.ECDS2017.Analytics
{
  using DRATAVIO.ECDS2017.Analytics.Data;
  using DRATAVIO.ECDS2017.UI.Windows.Components.B01_Rewards;
  using UnityEngine;

  [RequireComponent(typeof(ECDS2017RewardItemProxy))]
  public class ItemActivatedFireAnalytics : MonoBehaviour
  {
    private ECDS2017RewardItemProxy m_rewardProxy;

    #region Unity API
    private void Awake()
    {
      this.m_rewardProxy = base.GetComponent<ECDS2017RewardItemProxy>();
    }

    public void OnClick()
    {
      // Nothing is sent when the proxy cached in Awake, or its item, is null.
      if (this.m_rewardProxy != null &&
        this.m_rewardProxy.Item != null)
      {
        new ItemActivatedAnalyticsAction(this.m_rewardProxy.Item).Send();
      }
    }
    #endregion
  }
}
