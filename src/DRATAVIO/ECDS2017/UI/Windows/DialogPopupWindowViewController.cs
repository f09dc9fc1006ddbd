/*
 * Displays a dialog popup from whichever dialog configuration it is shown with. DoTranslateImpl
 * copies the configuration's texts into the labels. DynamicConfigure switches on the warning icon,
 * picks the normal or red version of each text and turns on the button group that matches the
 * configuration's variant. The public click handlers, bound to the buttons, invoke the matching
 * events on the configuration. Every method returns early when no configuration is set and
 * otherwise expects a DialogPopupBaseWindowViewConfiguration, because the casts throw for any
 * other type.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using GameLibrary.Core.UI.Windows.ViewController;

namespace DRATAVIO.ECDS2017.UI.Windows
{
    /// <summary>
    /// View controller for the common square window a.k.a. dialog popup.
    /// </summary>
    public class DialogPopupWindowViewController : PopupWindowViewController
    {
        [SerializeField]
        public Image WarningTitleIcon = null;

        [SerializeField]
        public TMP_Text TitleLabel = null;
        
        [SerializeField]
        public TMP_Text TitleRedLabel = null;

        [SerializeField]
        public TMP_Text SubTitleLabel = null;

        [SerializeField]
        public TMP_Text SubTitleRedLabel = null;

        [SerializeField]
        public TMP_Text MessageLabel = null;

        [SerializeField]
        public TMP_Text MessageRedLabel = null;

        [SerializeField]
        public TMP_Text RightImage = null;

        [Header("Variant 1 - 1 Orange Button")]
        [SerializeField]
        public GameObject Option1GO = null;

        [SerializeField]
        public TMP_Text Option1OrangeButtonLabel = null;

        [Header("Variant 2 - 2 Normal/Orange Buttons")]
        [SerializeField]
        public GameObject Option2GO = null;

        [SerializeField]
        public TMP_Text Option2NormalButtonLabel = null;

        [SerializeField]
        public TMP_Text Option2OrangeButtonLabel = null;

        [Header("Variant 3 - 2 Normal/Normal Buttons")]
        [SerializeField]
        public GameObject Option3GO = null;

        [SerializeField]
        public TMP_Text Option3LeftButtonLabel = null;

        [SerializeField]
        public TMP_Text Option3RightButtonLabel = null;

        #region Base overrides

        protected override void DoTranslateImpl()
        {
            base.DoTranslateImpl();

            // Without a configuration there is nothing to show, so the labels keep their previous
            // text.
            if (this.Configuration == null)
            {
                return;
            }

            // Apply title/message/button text to UI
            var castConfig = (DialogPopupBaseWindowViewConfiguration)this.Configuration;
            // Each text is written to both its normal and its red label, so whichever one
            // DynamicConfigure leaves active already shows it.
            TitleLabel.text = castConfig.Title;
            TitleRedLabel.text = castConfig.Title;
            SubTitleLabel.text = castConfig.SubTitle;
            SubTitleRedLabel.text = castConfig.SubTitle;
            MessageLabel.text = castConfig.Message;
            MessageRedLabel.text = castConfig.Message;
            // RightImage is a text label here and receives the configuration's RightImage string
            // as its text.
            RightImage.text = castConfig.RightImage;

            // Init translation based on config type
            if (castConfig is DialogPopupVariant1WindowViewConfiguration)
            {
                // The three variants are sibling classes, so at most one of these branches
                // applies, and a configuration of none of them gets no button text.
                Option1OrangeButtonLabel.text = (castConfig as DialogPopupVariant1WindowViewConfiguration).ButtonText;
            }
            else if (castConfig is DialogPopupVariant2WindowViewConfiguration)
            {
                DialogPopupVariant2WindowViewConfiguration configAsVariant2 = (castConfig as DialogPopupVariant2WindowViewConfiguration);
                Option2NormalButtonLabel.text = configAsVariant2.NormalButtonText;
                Option2OrangeButtonLabel.text = configAsVariant2.OrangeButtonText;
            }
            else if (castConfig is DialogPopupVariant3WindowViewConfiguration)
            {
                DialogPopupVariant3WindowViewConfiguration configAsVariant3 = (castConfig as DialogPopupVariant3WindowViewConfiguration);
                Option3LeftButtonLabel.text = configAsVariant3.NormalLeftButtonText;
                Option3RightButtonLabel.text = configAsVariant3.NormalRightButtonText;
            }
        }

        protected override void DynamicConfigure()
        {
            base.DynamicConfigure();

            // With no configuration, every visibility is also left untouched.
            if (this.Configuration == null)
            {
                return;
            }
            
            // Configure based on config type
            DialogPopupBaseWindowViewConfiguration castConfig = (DialogPopupBaseWindowViewConfiguration)this.Configuration;

            // Each normal/red pair is set to opposite states; for example, IsTitleRed true hides
            // TitleLabel and shows TitleRedLabel.
            this.WarningTitleIcon.gameObject.SetActive(castConfig.ShowWarningIcon);
            this.TitleLabel.gameObject.SetActive(!castConfig.IsTitleRed);
            this.TitleRedLabel.gameObject.SetActive(castConfig.IsTitleRed);
            this.SubTitleLabel.gameObject.SetActive(!castConfig.IsSubTitleRed);
            this.SubTitleRedLabel.gameObject.SetActive(castConfig.IsSubTitleRed);
            this.MessageLabel.gameObject.SetActive(!castConfig.IsMessageRed);
            this.MessageRedLabel.gameObject.SetActive(castConfig.IsMessageRed);

            //switch options GO between the variants
            if (castConfig is DialogPopupVariant1WindowViewConfiguration)
            {
                // One option group is turned on for each known variant, and a configuration of any
                // other type leaves all three groups as they were.
                this.Option1GO.SetActive(true);
                this.Option2GO.SetActive(false);
                this.Option3GO.SetActive(false);
            }
            else if (castConfig is DialogPopupVariant2WindowViewConfiguration)
            {
                this.Option1GO.SetActive(false);
                this.Option2GO.SetActive(true);
                this.Option3GO.SetActive(false);
            }
            else if (castConfig is DialogPopupVariant3WindowViewConfiguration)
            {
                this.Option1GO.SetActive(false);
                this.Option2GO.SetActive(false);
                this.Option3GO.SetActive(true);
            }
        }
        #endregion

        #region Common UI Events

        /// <summary>
        /// Occurs when the close button is pressed.
        /// </summary>
        public void CloseButtonClickEventHandler()
        {
            if (this.Configuration == null)
            {
                return;
            }

            var castConfig = (DialogPopupBaseWindowViewConfiguration)this.Configuration;
            // The close event belongs to the base class, so this handler works for every variant.
            var clickEvent = castConfig.OnCloseButtonClickEvent;
            
            // Runs the listeners added to the configuration's event; if none were added, the click
            // has no effect.
            clickEvent?.Invoke();
        }
        
        /// <summary>
        /// Occurs when the button is pressed.
        /// </summary>
        public void Option1ButtonClickEventHandler()
        {
            if (this.Configuration == null)
            {
                return;
            }

            // This hard cast throws InvalidCastException unless the configuration is Variant 1, so
            // the handler must only be bound to a button inside Option1GO.
            var castConfig = (DialogPopupVariant1WindowViewConfiguration)this.Configuration;
            var clickEvent = castConfig.OnButtonClickEvent;

            clickEvent?.Invoke();
        }

        /// <summary>
        /// Occurs when the NORMAL button is pressed.
        /// </summary>
        public void Option2NormalButtonClickEventHandler()
        {
            if (this.Configuration == null)
            {
                return;
            }

            // This cast throws for anything but Variant 2, and both the normal and orange handlers
            // read that variant.
            var castConfig = (DialogPopupVariant2WindowViewConfiguration)this.Configuration;
            var clickEvent = castConfig.OnNormalButtonClickEvent;

            clickEvent?.Invoke();
        }

        /// <summary>
        /// Occurs when the ORANGE button is pressed.
        /// </summary>
        public void Option2OrangeButtonClickEventHandler()
        {
            if (this.Configuration == null)
            {
                return;
            }

            var castConfig = (DialogPopupVariant2WindowViewConfiguration)this.Configuration;
            var clickEvent = castConfig.OnOrangeButtonClickEvent;

            clickEvent?.Invoke();
        }

        /// <summary>
        /// Occurs when the LEFT button is pressed.
        /// </summary>
        public void Option3LeftButtonClickEventHandler()
        {
            if (this.Configuration == null)
            {
                return;
            }

            // This cast throws for anything but Variant 3; for the close-app dialog, this is the
            // Yes button, which is bound to quitting the application.
            var castConfig = (DialogPopupVariant3WindowViewConfiguration)this.Configuration;
            var clickEvent = castConfig.OnLeftButtonClickEvent;

            clickEvent?.Invoke();
        }

        /// <summary>
        /// Occurs when the RIGHT button is pressed.
        /// </summary>
        public void Option3RightButtonClickEventHandler()
        {
            if (this.Configuration == null)
            {
                return;
            }

            var castConfig = (DialogPopupVariant3WindowViewConfiguration)this.Configuration;
            // Invokes whatever the configuration registered; for the close-app dialog that is its
            // Back method, which closes this popup.
            var clickEvent = castConfig.OnRightButtonClickEvent;

            clickEvent?.Invoke();
        }
        #endregion
    }
}
