using System.Collections.Generic;

public class BoosterPackConfig: BaseProductConfig
{
	public string productUID;
	public string priceInRealMoney;
	public string localizedMoneyPrice;
	public string[] images;
	public int bundleUID;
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
