/*
 * Fills a team's store page: localized name, picture, description and bonus text, a vertical stack
 * of unit entries, and either a buy button or an owned label. SetConfig stores the config through
 * ApplyConfig and then runs Init, which reads that stored config to look up shop state. While the
 * popup is enabled, each "OnProducts" broadcast reruns Init, so the buy or owned state follows
 * shop updates.
 */
using UnityEngine;

public class TeamDescriptionPopup : MonoBehaviour {
	
	public UILabel labelName;
	public UILabel labelDescription;
	public UILabel labelTeamBonus;
	
	public UITexture icon;
	
	public GameObject list;
	public GameObject unitInfoPrefab;
	
	public BuyButton buttonBuy;
	
	public UILabel labelOwned;
	
	public Team team;
	
	/// <summary>
	/// Set only by ApplyConfig; Init and GetCurrentConfig read it, so ApplyConfig must run first.
	/// </summary>
	private TeamConfig teamConfig;
	
	/// <summary>
	/// Vertical gap added below each measured block when stacking the bonus block and the unit
	/// entries.
	/// </summary>
	public float offset = 20f;
	
	
	public void OnEnable (){
		Messenger.AddListener("OnProducts",OnProducts);
	}
	
	public void OnDisable (){
		Messenger.RemoveListener("OnProducts",OnProducts);
	}
	
	public void OnProducts(){
		Init();
	}
	
	public void Init(){
		TeamConfig config = teamConfig;
		// A config with BaseProduct 0 is swapped for the one TeamsConfig returns for its
		// sku. Price and ownership are then read from that config's ItemId.
		if (config.BaseProduct == 0){
			config = TeamsConfig.Instance.GetConfig(config.sku);
		}
		
		Product product = ShopController.Instance.GetProduct(config.sku);
		
		// Either availability or stockedValue == 1 is enough to hide the buy button and show the owned
		// label.
		if (ShopController.Instance.AlreadyOwned(config.sku) || product.stockedValue == 1)
		{
			if (buttonBuy != null){
				buttonBuy.gameObject.SetActive(false);
				buttonBuy.labelPrice.gameObject.SetActive(false);
			}
			
			if (labelOwned != null){
				labelOwned.gameObject.SetActive(true);
			}
		}
		else
		{
			if (buttonBuy != null){
			buttonBuy.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(true);
			
			buttonBuy.InitFromProduct(product, config);
			}
			
			if (labelOwned != null){
				labelOwned.gameObject.SetActive(false);
			}
		}
	}
	
	/// <summary>
	/// With IsMulti false only the texts, picture and units are filled; the buy button and owned
	/// label keep their state until Init runs, for example on "OnProducts".
	/// </summary>
	public void SetConfig(TeamConfig productConfig, bool IsMulti){
	    if (IsMulti){
	        SetConfig(productConfig);
	    } else {
	        ApplyConfig(productConfig);
	    }
	
	}

	public void SetConfig(TeamConfig productConfig){
		ApplyConfig(productConfig);
		Init ();
	}
	

	public void ApplyConfig(TeamConfig productConfig)
	{
		teamConfig = productConfig;
		labelName.text = Localization.Localize(productConfig.localizationKey);
		Texture texture = (Texture2D)ResourcesHelper.Load(productConfig.StorePicture, typeof(Texture2D));
		
		icon.mainTexture = texture;
		
		labelDescription.text = Localization.Localize(productConfig.Description);
		
		// Stacking starts at the description's y. With y 100, a description 60 high and offset 20,
		// the bonus block sits at 20; a bonus block 40 high then puts the first unit at -40.
		float y = labelDescription.transform.localPosition.y;		
		y -= (NGUIMath.CalculateAbsoluteWidgetBounds(labelDescription.transform).size.y + offset);
		
		labelTeamBonus.text = Localization.Localize(productConfig.TeamBonus);
		labelTeamBonus.transform.parent.transform.localPosition = new Vector3(-315, y, 0);
		
		y -= (NGUIMath.CalculateAbsoluteWidgetBounds(labelTeamBonus.transform.parent.transform).size.y + offset);
		
		foreach (var unit in productConfig.Units){
			GameObject unitInfo = (GameObject)Instantiate(unitInfoPrefab);
			unitInfo.transform.parent = list.transform;
			
			
			
			unitInfo.transform.localPosition = new Vector3(-260, y,0);
			
			UnitStoreDescription info = unitInfo.GetComponent<UnitStoreDescription>();
			info.labelName.text = Localization.Localize(unit.Name);
			info.labelType.text = Localization.Localize(unit.Type);
			info.labelDescription.text = Localization.Localize(unit.Description);
			// AtlasList holds an atlas key and a sprite name separated by a colon.
			info.icon.atlas = AtlasKeeper.Instance.GetAtlas(unit.AtlasList.Split(':')[0]);
			info.icon.spriteName = unit.AtlasList.Split(':')[1];
			
			// The int overload of Random.Range is used, so each icon tilts by a whole angle from
			// -5 to 4 degrees.
			info.icon.transform.Rotate(new Vector3(0, 0, Random.Range(-5, 5)));
			
			// The tint comes from this popup's team field, not from the config.
			info.icon.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(team));
			
			y -= (NGUIMath.CalculateAbsoluteWidgetBounds(unitInfo.transform).size.y + offset);
		}
	}
	
	public TeamConfig GetCurrentConfig()
	{
	    return teamConfig;
	}
}
