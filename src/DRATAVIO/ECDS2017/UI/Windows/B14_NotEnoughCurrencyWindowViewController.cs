/*
 * Popup shown when the player lacks soft or hard currency. It offers up to two recommended
 * purchase packs and a button that opens the matching store tab. StaticConfigure caches the tweaks
 * data. DynamicConfigure clears earlier items, asks the tweaks data for the packs recommended for
 * the required amount, and instantiates each pack's UI prefab from the catalog under ParentGO.
 * Created objects are tracked so that Clear destroys them on reconfigure and on hide.
 */
using System.Collections.Generic;
using System.Linq;
using DRATAVIO.ECDS2017.Gameplay.Common.Enums;
using DRATAVIO.ECDS2017.Gameplay.Revenue;
using DRATAVIO.ECDS2017.Gameplay.Tweaks;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.Store;
using GameLibrary.Core.App;
using GameLibrary.Core.UI.Addons;
using GameLibrary.Core.UI.Addons.Data;
using GameLibrary.Core.UI.Addons.Data.Interfaces;
using GameLibrary.Core.UI.Input;
using GameLibrary.Core.UI.Input.Config;
using GameLibrary.Core.UI.Input.Data;
using GameLibrary.Core.UI.Utils.Providers.TargetProvider;
using GameLibrary.Core.UI.Windows.Controller;
using GameLibrary.Core.UI.Windows.ViewController;
using GameLibrary.Core.Utils;
using GameLibrary.Revenue.IAP.Addons.Data;
using GameLibrary.Revenue.IAP.UI.Windows.Components;
using UnityEngine;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    public class B14_NotEnoughCurrencyWindowViewController : PopupWindowViewController
    {
        /// <summary>
        /// Searched by product type and pack id to find the prefab for each recommended pack.
        /// </summary>
        public InAppPurchaseCatalog Catalog;

        public Transform ParentGO;
        public TMPro.TMP_Text TitleLabel;
        public GameLibrary.Core.UI.Input.Model.Navigation.InputWindowNavigation GoStoreButton;
        public TMPro.TMP_Text GoStoreButtonLabel;

        /// <summary>
        /// Instances made by CreateItem; this window owns them and Clear destroys them.
        /// </summary>
        private List<GameObject> m_createdItems = new List<GameObject>();

        //====
        private ECDS2017TweaksData m_tweaksData;
        //++++

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            if (Configuration != null)
            {
                B14_NotEnoughCurrencyWindowConfiguration _cfg = (B14_NotEnoughCurrencyWindowConfiguration)Configuration;

                // Only the two currency types set texts; any other value leaves the labels as they
                // were.
                switch (_cfg.CurrencyType)
                {
                    case PriceType.SOFT_CURRENCY:
                        TitleLabel.text = TranslationMgr.GetString("STR_NOT_ENOUGH_SC");
                        GoStoreButtonLabel.text = TranslationMgr.GetString("STR_GOTO_SC_STORE_BUTTON");
                        break;
                    case PriceType.HARD_CURRENCY:
                        TitleLabel.text = TranslationMgr.GetString("STR_NOT_ENOUGH_HC");
                        GoStoreButtonLabel.text = TranslationMgr.GetString("STR_GOTO_HC_STORE_BUTTON");
                        break;
                }
            }
        }

        protected internal override void StaticConfigure()
        {
            base.StaticConfigure();

            GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon _tweaks = Singleton<GameApp>.Instance.GetAddon<GameLibrary.Core.Addons.Interfaces.IBackendAddon>(GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon.ADDON_TOKEN) as GameLibrary.Gameplay.Tweaks.Addons.TweaksBackendAddon;

            if (_tweaks != null)
            {
                // The source of the pack recommendations that DynamicConfigure requests.
                m_tweaksData = (ECDS2017TweaksData)_tweaks.Data;
            }
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            // Cleared first so a second showing does not stack items from the previous
            // configuration.
            Clear();

            if (Configuration == null)
                return;

            B14_NotEnoughCurrencyWindowConfiguration _cfg = (B14_NotEnoughCurrencyWindowConfiguration)Configuration;

            // A new runtime configuration is created each time and given to the store button, so
            // the store opens on the hard tab exactly when hard currency is short.
            CurrencyPopupWindowConfiguration _storeCfg = ScriptableObject.CreateInstance<CurrencyPopupWindowConfiguration>();
            _storeCfg.ShowHard = _cfg.CurrencyType == PriceType.HARD_CURRENCY;
            GoStoreButton.WindowConfiguration = _storeCfg;

            switch (_cfg.CurrencyType)
            {
                case PriceType.SOFT_CURRENCY:
                    // Yields up to two packs; an INVALID pack id is skipped inside CreateSoftItem.
                    RecommendedSoftCurrencyPack _softPack = m_tweaksData.GetRecommendedSoftCurrencyPack(_cfg.RequiredAmount);

                    CreateSoftItem(_softPack.Pack1);
                    CreateSoftItem(_softPack.Pack2);
                    break;
                case PriceType.HARD_CURRENCY:
                    RecommendedHardCurrencyPack _hardPack = m_tweaksData.GetRecommendedHardCurrencyPack(_cfg.RequiredAmount);

                    CreateHardItem(_hardPack.Pack1);
                    CreateHardItem(_hardPack.Pack2);
                    break;
            }
        }

        protected override void OnHide()
        {
            base.OnHide();

            Clear();
        }

        private void Clear()
        {
            // Unity's Destroy takes effect at the end of the frame, but the list is emptied at
            // once so the objects are not destroyed twice.
            foreach (GameObject _o in m_createdItems)
                Destroy(_o);

            m_createdItems.Clear();
        }

        private void CreateSoftItem(PackSoftCurrencyType _packId)
        {
            if (_packId == PackSoftCurrencyType.INVALID)
                return;

            // Soft packs are looked up among soft-currency items bought with hard currency; no
            // match gives null, which CreateItem ignores.
            CreateItem(Catalog.Products.OfType<TweakableSoftCurrencyWithHardCurrencyInAppPurchaseItem>().FirstOrDefault(_i => _i.PackId == _packId));
        }

        private void CreateHardItem(PackHardCurrencyType _packId)
        {
            if (_packId == PackHardCurrencyType.INVALID)
                return;

            CreateItem(Catalog.Products.OfType<TweakableHardCurrencyInAppPurchaseItem>().FirstOrDefault(_i => _i.PackId == _packId));
        }

        private void CreateItem(InAppPurchaseItem _item)
        {
            // Nothing is created when no catalog item matches or the item has no UI prefab.
            if (_item != null && _item.PrefabUI != null)
            {
                // Instantiated as a child of ParentGO so it appears in the popup's layout.
                GameObject _go = Instantiate(_item.PrefabUI, ParentGO);

                m_createdItems.Add(_go);
            }
        }
    }
}
