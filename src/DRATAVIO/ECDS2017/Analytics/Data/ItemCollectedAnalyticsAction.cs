/*
 * Builds the "item_collected" event for picking up a reward at a spawn point, combining the
 * current car's data, the slot's current zone and the spawn point id.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System.Collections.Generic;
  using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
  using DRATAVIO.ECDS2017.Gameplay.Rewards;
  using GameLibrary.Gameplay.Rewards;

  public sealed class ItemCollectedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly RewardSpawnPoint m_spawnPoint;

    #region LIFETIME
    public ItemCollectedAnalyticsAction(RewardSpawnPoint _spawnPoint) : base()
    {
      this.m_spawnPoint = _spawnPoint;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "item_collected";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      Dictionary<string, object> _Ret = new Dictionary<string, object>(2 + 3 + 3);

      ECDS2017AnalyticsAction.AddCarData(_Ret);
      ECDS2017AnalyticsAction.AddCurrenZone(_Ret);
      _Ret.Add("spawn_id", this.m_spawnPoint.Id);
      ECDS2017RewardSpawner _Spawner = ECDS2017AnalyticsAction.GetECDS2017RewardSpawner();
      // Cluster and group are added only when the reward spawner is an ECDS2017RewardSpawner. The
      // lookup is static and keyed by spawn id; its return value does not change what is written,
      // and the out values it sets are sent as integer text.
      if (_Spawner != null)
      {
        ClusterType _Cluster;
        GroupType _Group;
        if (ECDS2017RewardSpawner.FindClusterAndGroup4SpawnPoint(this.m_spawnPoint.Id, out _Cluster, out _Group)) { }

        _Ret.Add("cluster", ((int)_Cluster).ToString());
        _Ret.Add("group_item", ((int)_Group).ToString());
      }

      return _Ret;
    }
  }
}
