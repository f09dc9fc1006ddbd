/*
 * Scene-side relay for SubstanceLoader's static events: while enabled it forwards progress and
 * ready to its own events, which can be assigned in the inspector, and toggles a localized loading
 * warning. The warning appears with the first progress value and is hidden again on ready or on
 * enable.
 */
using GameLibrary.Core.UI.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.Events;

namespace DRATAVIO.ECDS2017.Gameplay.MaterialTools
{
  public class SubstanceLoaderProxy : LocalizableMonoBehaviour
  {
    [Header("Warning")]
    public GameObject WarningParent;
    public TMP_Text WarningLabel;

    [Space]
    public SubstanceLoader.SubstanceProcessEvent OnSubstanceProcessEvent = new SubstanceLoader.SubstanceProcessEvent();
    public SubstanceLoader.SubstanceReadyEvent OnSubstanceReadyEvent = new SubstanceLoader.SubstanceReadyEvent();

    #region Override
    protected override bool AutoTranslateOnEnable
    {
      get
      {
        return true;
      }
    }

    protected override void DoTranslateImpl()
    {
      WarningLabel.text = TranslationMgr.GetString("STR_SUBSTANCE_LOADING");
    }

    protected override void OnEnable()
    {
      base.OnEnable();
      // Hidden on enable so a warning left over from an earlier load does not stay on screen.
      WarningParent.gameObject.SetActive(false);
      SubstanceLoader.OnSubstanceProcessEvent.AddListener(OnSubstanceProcessEventHandler);
      SubstanceLoader.OnSubstanceReadyEvent.AddListener(OnSubstanceReadyEventHandler);
    }

    protected override void OnDisable()
    {
      // Removal is needed because the static events would otherwise keep calling this object after
      // it is disabled or destroyed.
      SubstanceLoader.OnSubstanceReadyEvent.RemoveListener(OnSubstanceReadyEventHandler);
      SubstanceLoader.OnSubstanceProcessEvent.RemoveListener(OnSubstanceProcessEventHandler);
      base.OnDisable();
    }
    #endregion
    #region EventHandler
    private void OnSubstanceProcessEventHandler(float _progress)
    {
      WarningParent.gameObject.SetActive(true);
      OnSubstanceProcessEvent.Invoke(_progress);
    }

    private void OnSubstanceReadyEventHandler()
    {
      WarningParent.gameObject.SetActive(false);
      OnSubstanceReadyEvent.Invoke();
    }
    #endregion
  }
}
