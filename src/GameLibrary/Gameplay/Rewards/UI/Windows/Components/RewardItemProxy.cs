namespace GameLibrary.Gameplay.Rewards.UI.Windows.Components
{
    using Core.App;
    using Core.Addons.Interfaces;
    using Core.UI.Windows.Utils;
    using Core.Utils;

    using Addons;
    using Addons.Data;

    /// <summary>
    /// One collected box of the reward inventory; its unlock button moves it to a free unlocker slot.
    /// </summary>
    public abstract class RewardItemProxy : ProxyListItem<RewardItem>
    {
        protected override void DoTranslateImpl()
        {

        }

        /// <summary>
        /// Starts unlocking this box (the button's persistent call).
        /// </summary>
        public void Start2UnlockClick()
        {
            var theAddon = Singleton<GameApp>.Instance.GetAddon<IBackendAddon>(RewardBackendAddon.ADDON_TOKEN) as RewardBackendAddon;

            if (Item == null || theAddon == null || !theAddon.Start2UnlockFromInventory(Item))
            {
                _LOG("Unable to start the unlock!");
            }
            else
            {
                m_owner.Refresh();
            }
        }

        protected override void SetDataImpl()
        {
            UpdateUIState();
        }

        protected override bool WillBeFiltered(string _text)
        {
            return Item != null && Item.GetType().Name.ToLower().Contains(_text.ToLower());
        }

        protected virtual void UpdateUIState()
        {

        }
    }
}
