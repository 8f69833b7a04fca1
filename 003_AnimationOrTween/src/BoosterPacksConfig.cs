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

	public string productIdentifier { get { return sku; } set { sku = value; } }
	public string ProductGipUID { get { return productUID; } }
	public string Name { get { return localizationKey; } }
	public string Description { get { return description; } }
	public string Type { get { return type; } }
	public string[] possibleOpenings { get { return extraCards; } set { extraCards = value; } }
	/// <summary>The pack's picture (first of its images) in its bundle.</summary>
	public string Icon { get { return images != null && images.Length > 0 ? images[0] : string.Empty; } }
	public string url { get { return Icon; } }
	public string packIconUrl { get { return Icon; } }
	public string imageName { get { return Icon; } }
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

	/// <summary>
	/// Replaces the whole list; an empty array leaves no products.
	/// </summary>
	public void SetProducts (Product[] p)
	{
		products.Clear ();

		foreach (Product prod in p) {
			BoosterPackConfig cfg = new BoosterPackConfig();
			cfg.productIdentifier = prod.productIdentifier;
			cfg.localizedPrice = prod.localizedPrice;
			cfg.productUID = prod.productUID;
			cfg.priceInRealMoney = prod.priceInRealmoney;
			cfg.localizedMoneyPrice = prod.localizedMoneyPrice;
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

	public int GetProductsCount() { return GetProductCount(); }
	public List<BoosterPackConfig> BoosterPackList() { return GetProducts(); }
	public BoosterPackConfig GetByID(string productIdentifier) { return GetProductWithIdentifier(productIdentifier); }
	
	public List<BoosterPackConfig> GetProducts()
	{
		return products;
	}
	
	/// <summary>
	/// Linear search returning the first match by identifier, or null when none matches.
	/// </summary>
	public BoosterPackConfig GetProductWithIdentifier(string productIdentifier)
	{
		for (int i=0; i < products.Count; i++)
		{
			if (products[i].productIdentifier == productIdentifier)
			{
				return products[i];
			}
		}
		return null;
	}
}
