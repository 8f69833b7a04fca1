/*
 * Holds the store's booster pack catalogue in a lazily created singleton. SetProducts rebuilds the
 * catalogue from Product records, and packs can be looked up by SKU.
 */
using System.Collections.Generic;

public class BoosterPackConfig: BaseProductConfig
{
	public string productUID;
	public string priceInRealMoney;
	public string localizedMoneyPrice;
	public string[] images;
	public int bundleUID;
	public string localizedPrice;
	public string description = string.Empty;
	public string type = string.Empty;
	/// <summary>SKUs of the cards the pack gives (the cards a purchase opened, once bought).</summary>
	public string[] extraCards = new string[0];

	/// <summary>The pack's picture (first of its images) in its bundle.</summary>
	public string Icon { get { return images != null && images.Length > 0 ? images[0] : string.Empty; } }
}

public class BoosterPacksConfig
{
	public List<BoosterPackConfig> products = new List<BoosterPackConfig>();
	
	private static BoosterPacksConfig _instance;
	public static BoosterPacksConfig Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new BoosterPacksConfig();
			}
			return _instance;
		}	
	}

	public void SetProducts (Product[] p)
	{
		// Each call clears the list first, so it replaces the whole catalogue. sku and productUID
		// get the same value, both price-text fields get priceText, and the single product image
		// becomes a one-element images array that Icon returns.
		products.Clear ();

		foreach (Product prod in p) {
			BoosterPackConfig cfg = new BoosterPackConfig();
			cfg.sku = prod.sku;
			cfg.localizedPrice = prod.priceText;
			cfg.productUID = prod.sku;
			cfg.priceInRealMoney = prod.priceInRealmoney;
			cfg.localizedMoneyPrice = prod.priceText;
			cfg.bundleUID = prod.bundleUID;
			cfg.localizationKey = prod.title;
			cfg.description = prod.description;
			cfg.type = prod.type;
			cfg.images = new string[] { prod.image };
			products.Add (cfg);
		}
	}
	
	public int GetProductCount()
	{
		return products.Count;
	}

	public List<BoosterPackConfig> GetProducts()
	{
		return products;
	}
	
	public BoosterPackConfig GetProductWithIdentifier(string productIdentifier)
	{
		// Linear search that returns the first pack whose sku matches, or null when none does,
		// including when the catalogue is empty.
		for (int i=0; i < products.Count; i++)
		{
			if (products[i].sku == productIdentifier)
			{
				return products[i];
			}
		}
		return null;
	}
}
