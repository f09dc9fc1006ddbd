/*
 * Renders one zone unlock requirement as a row: an icon chosen from the requirement, a title from
 * its type, its display text, and a check mark plus highlight color when fulfilled.
 * SetUnlockRequisite stores the requirement and sets the visuals. Translation fills the texts, and
 * it runs again whenever the component is enabled.
 */
using DRATAVIO.ECDS2017.Gameplay.Common;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock;
using DRATAVIO.ECDS2017.Gameplay.Tweaks.Data.ZoneUnlock.Implementation;
using DRATAVIO.ECDS2017.UI.Utils;
using GameLibrary.Core.UI.Localization;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DRATAVIO.ECDS2017.UI.Windows.Components.B38_InGameZoneLocked
{
	public class InGameUnlockRequirement : LocalizableMonoBehaviour
	{
		public AvailableCars AvailableCars;
		public AvailableCarClasses AvailableCarClasses;

		[Header ("Requirement")]
		public TextMeshProUGUI lbrequeriment1Header;
		public Image spRequeriment1Icon;
		public TextMeshProUGUI lbrequeriment1RequerimentValue;
		public GameObject requeriment1Check;

		[Header ("Zone states colors")]
		public Color requerimentCompleteColor;
		private Requirement m_req;

		protected override bool AutoTranslateOnEnable {
			get { return true; }
		}

		protected override void DoTranslateImpl ()
		{
			// Until SetUnlockRequisite is called there is nothing to show, so an early translation
			// pass leaves the labels unchanged.
			if (m_req != null) {
				lbrequeriment1Header.text = GetTitleFromRequirement (m_req);
				lbrequeriment1RequerimentValue.text = m_req.GetDisplayString ();
			}
		}

		public void SetUnlockRequisite (Requirement _req)
		{
			m_req = _req;
			var completed = m_req.IsFullilled ();

			spRequeriment1Icon.sprite = CarClass2Text.GetIconFromRequirement (AvailableCars, AvailableCarClasses, m_req);
			// Fulfilled requirements use requerimentCompleteColor and show the check mark;
			// unfulfilled ones stay white with no check.
			lbrequeriment1RequerimentValue.color = completed ? requerimentCompleteColor : Color.white;
			requeriment1Check.gameObject.SetActive (completed);

			// Texts are filled now only if a translation manager is already available; otherwise
			// they wait for the next translation pass.
			if (TranslationMgr != null) {
				DoTranslateImpl ();
			}
		}

		private string GetTitleFromRequirement (Requirement _req)
		{
			// Type checks run top to bottom and the first match wins. A requirement of none of
			// these types gets an empty title.
			if (_req is TotalOwnedClassicCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_CLASSIC");
			}
			if (_req is TotalOwnedLightWeightCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_LIGHTWEIGHT");
			}
			if (_req is TotalOwnedSportCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_SPORT");
			}
			if (_req is TotalOwnedElectricCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_ELECTRIC");
			}
			if (_req is TotalOwnedHyperCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_HYPERCAR");
			}
			if (_req is TotalOwnedOffRoadCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_OFFROAD");
			}
			if (_req is TotalOwnedCarCountRequirement) {
				return TranslationMgr.GetString ("STR_CLASS_ALL");
			}
			if (_req is OwnSpecificCarRequirement) {
				return TranslationMgr.GetString ("STR_REQUIRED_CAR");
			}
			return string.Empty;
		}
	}
}
