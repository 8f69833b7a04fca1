using UnityEngine;

/// <summary>
/// The info popup over a unit or a card (press and hold, or the I key): name, class and
/// description of the unit info, and for a unit on the field its health.
/// </summary>
public class UnitInfoPopup : MonoBehaviour {
	public UILabel labelName;
	public UILabel labelType;
	public UILabel labelDescription;
	public UILabel labelHealth;

	public void SetUnitInfo(BaseUnit unit) {
		SetCardInitInfo(unit.info);
		if (labelHealth != null) {
			labelHealth.gameObject.SetActive(true);
			labelHealth.text = unit.CurrentHealth + "/" + unit.MaxHealth;
		}
	}

	public void SetCardInfo(Card card) {
		SetCardInitInfo(card.info);
	}

	public void SetCardInitInfo(Card card) {
		SetCardInitInfo(card.info);
	}

	public void SetCardInitInfo(UnitInfo info) {
		if (info == null)
			return;
		if (labelName != null)
			labelName.text = Localization.Get(info.localizedName);
		if (labelType != null)
			labelType.text = Localization.Get(info.localizedClass);
		if (labelDescription != null)
			labelDescription.text = Localization.Get(info.localizedDescription);
		if (labelHealth != null)
			labelHealth.gameObject.SetActive(false);
	}
}
