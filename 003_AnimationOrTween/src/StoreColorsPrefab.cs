/*
 * Shows a team-colors store cell with a main host swatch, a main guest swatch and lists of
 * alternative swatch buttons. Show(cfg) seeds the saved host and guest color UIDs, fills the
 * swatches, then Show() looks up the Product. An unstocked product gets pricing and an initialized
 * BuyButton. A stocked product is hidden if its status is 0; otherwise it loses its price and buy
 * button. Owned packs enable the swatch colliders so colors can be picked, and unowned packs
 * disable them.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreColorsPrefab : MonoBehaviour
{
	// config with user data
	public TeamColorsConfig config;
	
	public PricingLabel labelPrice;
	
	// кнопка покупки
	public GameObject buttonBuy;
	
	public TeamColorButton mainHostColorSprite;
	public TeamColorButton mainGuestColorSprite;
	public List<TeamColorButton> hostColorSprites 	= new List<TeamColorButton>();
	public List<TeamColorButton> guestColorSprites 	= new List<TeamColorButton>();
	
	private Product product;
	
	public void Show()
	{
		if(config != null)
		{
			product = ShopController.Instance.GetProduct(config.sku);
			
			if(product != null)
			{
				if(product.stockedValue == 0)
				{
					UpdateUIWithProduct();
					
					BuyButton buyButton = buttonBuy.GetComponent<BuyButton>();
					buyButton.InitFromProduct(product, config);
				}
				else if(product.status == 0)
				{
					this.gameObject.SetActive(false);
				}
				else
				{
					labelPrice.gameObject.SetActive(false);
					buttonBuy.SetActive(false);
				}
			}
			else
			{
				this.gameObject.SetActive(false);
			}
		}
	}
	
	public void Show(TeamColorsConfig cfg)
	{
		config = cfg;
		// A stored 0 counts as unset, so a previously saved nonzero choice is not overwritten.
		if (PlayerPrefsExt.GetInt("color_host") == 0)
			PlayerPrefsExt.SetInt("color_host", config.GetTeamColor(Team.TEAM_1).UID);
		
		if (PlayerPrefsExt.GetInt("color_guest") == 0)
			PlayerPrefsExt.SetInt("color_guest", config.GetTeamColor(Team.TEAM_2).UID);
		
		UpdateUI();
		Show();
	}
	
	private void UpdateUI()
	{
		mainHostColorSprite.TeamColor = config.GetTeamColor(Team.TEAM_1);
		mainGuestColorSprite.TeamColor = config.GetTeamColor(Team.TEAM_2);
		
		List<TeamColor> hostColors = config.GetTeamColors(Team.TEAM_1);
		List<TeamColor> guestColors = config.GetTeamColors(Team.TEAM_2);
		
		int buttonIndex = 0;
		foreach(TeamColorButton button in hostColorSprites)
		{
			// Colors are matched to buttons by position. The config must supply at least as many
			// colors as there are buttons, or the list index throws ArgumentOutOfRangeException.
			button.TeamColor = hostColors[buttonIndex];
			buttonIndex++;
		}
		
		buttonIndex = 0;
		foreach(TeamColorButton button in guestColorSprites)
		{
			button.TeamColor = guestColors[buttonIndex];
			buttonIndex++;
		}
	}
	
	public void UpdateUIWithProduct ()
	{
		labelPrice.UpdateData(product);
		
		if(ShopController.Instance.AlreadyOwned(config.sku))
		{
			int buttonIndex = 0;
			foreach(TeamColorButton button in hostColorSprites)
			{
				button.EnableCollider();
				buttonIndex++;
			}
			
			buttonIndex = 0;
			foreach(TeamColorButton button in guestColorSprites)
			{
				button.EnableCollider();
				buttonIndex++;
			}
			
			buttonBuy.transform.gameObject.SetActive(false);			
		}
		else
		{
			// This toggles the buy button's parent object, not the button itself, following
			// whether this cell's parent is active.
			buttonBuy.transform.parent.gameObject.SetActive(transform.parent.gameObject.activeInHierarchy);
			if(transform.parent.gameObject.activeInHierarchy)
			{
				labelPrice.gameObject.SetActive(false);
			}
			
			
			int buttonIndex = 0;
			foreach(TeamColorButton button in hostColorSprites)
			{
				button.DisableCollider();
				buttonIndex++;
			}
			
			buttonIndex = 0;
			foreach(TeamColorButton button in guestColorSprites)
			{
				button.DisableCollider();
				buttonIndex++;
			}
		}
	}
}
