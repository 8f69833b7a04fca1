/*
 * Fills a card description popup from a product id. Load finds the card config by SKU,
 * instantiates its prefab to read the card's localization keys, and sets the large icon texture
 * tinted with TEAM_1's color. It then fills in the rarity. The product id is kept so
 * LoadRarityIcon can look up the card's stats.
 */
using UnityEngine;

public class NewExtraCardDescriptionPopup : MonoBehaviour {

	public UILabel labelName;
	
	public UILabel labelType;
	
	public UILabel labelDescription;
	
	public UILabel labelSmallDescription;
	
	public UITexture imageTexture;
	
	public UISprite raritySprite;
	
	public UILabel rarityLabel;

	private string imageName;

	private string u_rare="ea_icon_r1";
	private string seldom="ea_icon_r2";
	private string common="ea_icon_r3";

	public void Load (string productID) {
		imageName=productID;
		ExtraCardConfig extraCardConfig= ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(productID);
		// The instantiated card stays parented under this popup after its info is read, so each
		// Load adds another child.
		GameObject front = (GameObject) Instantiate(ResourcesHelper.Load(extraCardConfig.path, typeof(GameObject)) as GameObject);
		front.transform.parent = transform;
		Card card = front.GetComponent<Card>();

		// A material is built from the widget's shader when none exists, so the icon texture and
		// _TeamColor can be set on it.
		if (imageTexture.material == null) 
		{
			imageTexture.material = new Material(imageTexture.shader);
			imageTexture.material.mainTexture = imageTexture.mainTexture;
		}

        imageTexture.material.mainTexture = ResourcesHelper.Load(extraCardConfig.largeIcon) as Texture;
		
		imageTexture.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		
		labelSmallDescription.text = Localization.Get(card.info.localizedShortDescription);
		labelDescription.text = Localization.Get(card.info.localizedDescription);
		labelType.text = Localization.Get(card.info.localizedClass);
		labelName.text = Localization.Get(card.info.localizedName);
		LoadRarityIcon();
	}

	/// <summary>
	/// Cards missing from the player's card summary and unmatched rarities leave the rarity sprite and label unchanged.
	/// </summary>
	private void LoadRarityIcon()
	{
		if (ShopController.Instance.GetCardStats(imageName) == null)
			return;
		string imagePassName=ShopController.Instance.GetCardStats(imageName).rarity;
		// The rarities map as rare to elite, seldom to master, and common to essential.
		if (imagePassName=="rare") {
			raritySprite.spriteName=u_rare;
			rarityLabel.text=Localization.Get("card.rarity.elite.title");
		}
		else if(imagePassName=="seldom") {
			raritySprite.spriteName=seldom;
			rarityLabel.text=Localization.Get("card.rarity.master.title");
		}
		else if(imagePassName=="common") {
			raritySprite.spriteName=common;
			rarityLabel.text=Localization.Get("card.rarity.essential.title");
		}
	}

	/// <summary>
	/// Hides or shows only the icon texture object; the labels are untouched.
	/// </summary>
	public void TurnOffTexture() {
		imageTexture.gameObject.SetActive(false);
	}

	public void TurnOnTexture() {
		imageTexture.gameObject.SetActive(true);
	}
}
