/*
 * Builds the "item_claimed" event when a mystery box is opened. It writes the box id, whether it
 * was opened as "x2" or "normal", and the reward count, then numbers each reward from 1 and adds
 * its family, id and quantity, plus a car_name key for blueprints.
 */
namespace DRATAVIO.ECDS2017.Analytics.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using DRATAVIO.ECDS2017.Gameplay.Common;
  using DRATAVIO.ECDS2017.Gameplay.Rewards.Implementation;
  using GameLibrary.Gameplay.Rewards.Addons.Data;
  using GameLibrary.Gameplay.Rewards.Addons.Data.Implementation;

  public sealed class ItemClaimedAnalyticsAction : ECDS2017AnalyticsAction
  {
    private readonly RewardItemMisteryBox m_reward;
    private readonly bool m_isX2;

    #region LIFETIME
    public ItemClaimedAnalyticsAction(
      RewardItemMisteryBox _reward, 
      bool _isX2) : base()
    {
      this.m_reward = _reward;
      this.m_isX2 = _isX2;
    }
    #endregion

    protected override string EventName
    {
      get
      {
        return "item_claimed";
      }
    }

    protected override Dictionary<string, object> ComputeParams()
    {
      // ToArray fixes one snapshot of the rewards for both the count and the loop.
      RewardItem[] _Rewards = this.m_reward.Rewards.ToArray();
      int _RewardsLength = _Rewards.Length;
      var _Ret = new Dictionary<string, object>(3 + (3 * _RewardsLength));
      _Ret["box_id"] = this.m_reward.AnalyticsId;
      _Ret["open_type"] = this.m_isX2 ? "x2" : "normal";
      _Ret["reward_count"] = _RewardsLength;

      for (int _Index = 0; _Index < _RewardsLength; ++_Index)
      {
        AddItem(1 + _Index, _Rewards[_Index], ref _Ret);
      }

      return _Ret;
    }

    /// <summary>
    /// Tries each reward kind in turn; the first match sets family, id and quantity. Example: a
    /// "Soft" currency reward of 200 at index 2 yields reward_id_type_2 "sc", reward_id_2 "0",
    /// reward_quantity_2 "200". Unmatched kinds fall back to "unknown", the class name and "0".
    /// </summary>
    private static void AddItem(int _index, RewardItem _item, ref Dictionary<string, object> _ret)
    {
      string _Family = "unknown";
      string _Id = _item.GetType().Name;
      string _Quantity = "0";

      RewardItemCurrency _AsCurrency = _item as RewardItemCurrency;
      if (_AsCurrency != null)
      {
        _Family = ComputeCurrencyType(_AsCurrency.CurrencyName);
        _Id = ComputeCurrencyId(_AsCurrency.CurrencyName);
        _Quantity = _AsCurrency.Quantity.ToString();
      }
      else
      {
        RewardItemRangeCurrency _AsRangeCurrency = _item as RewardItemRangeCurrency;
        if (_AsRangeCurrency != null)
        {
          _Family = ComputeCurrencyType(_AsRangeCurrency.CurrencyName);
          _Id = ComputeCurrencyId(_AsRangeCurrency.CurrencyName);
          _Quantity = string.Format("{0} * [{1}:{2}]", _AsRangeCurrency.Quantity, _AsRangeCurrency.MinMultiplier, _AsRangeCurrency.MaxMultiplier);
        }
        else
        {
          RewardItemCarBlueprint _AsBlueprint = _item as RewardItemCarBlueprint;
          if (_AsBlueprint != null)
          {
            _Family = "bp";
            // Blueprint and upgrade-point ids are the integer values of their type enums, written
            // as text.
            _Id = ((int)_AsBlueprint.Type).ToString();
            _Quantity = _AsBlueprint.Quantity.ToString();
            // The display name key is added with Add; it stays unique because each index is
            // handled once.
            _ret.Add(string.Format("car_name_{0}", _index), CarInfo.GetDisplayName(_AsBlueprint.Type));
          }
          else
          {
            RewardItemUpgradePoint _AsUpgradePoint = _item as RewardItemUpgradePoint;
            if (_AsUpgradePoint != null)
            {
              _Family = "up";
              _Id = ((int)_AsUpgradePoint.Type).ToString();
              _Quantity = _AsUpgradePoint.Quantity.ToString();
            }
          }
        }
      }

      _ret[string.Format("reward_id_type_{0}", _index)] = _Family;
      _ret[string.Format("reward_id_{0}", _index)] = _Id;
      _ret[string.Format("reward_quantity_{0}", _index)] = _Quantity;
    }

    /// <summary>
    /// Short currency family: "hc" for "Hard", "sc" for "Soft", otherwise the name itself.
    /// </summary>
    private static string ComputeCurrencyType(string _currencyName)
    {
      return _currencyName == "Hard" ? "hc" : _currencyName == "Soft" ? "sc" : _currencyName;
    }

    /// <summary>
    /// Numeric currency id as text: "1" for "Hard", "0" for "Soft", "-1" otherwise.
    /// </summary>
    private static string ComputeCurrencyId(string _currencyName)
    {
      return (_currencyName == "Hard" ? 1 : _currencyName == "Soft" ? 0 : -1).ToString();
    }
  }
}
