/*
 * At start, fills every BuyButton under this object by looking up its SKU among the coin packs, or
 * among the crystal packs when coins is false, and handing that pack to its StoreCurrencyPrefab.
 */
using UnityEngine;

public class BankCurrency : MonoBehaviour
{
	public bool coins = true;

	void Start()
	{
		BuyButton[] buttons = gameObject.GetComponentsInChildren<BuyButton>();
		if( coins )
		{
			foreach( BuyButton button in buttons )
			{
				button.gameObject.GetComponent<StoreCurrencyPrefab>().Show( CurrencyPacksConfig.Instance.GetCurrencyPackById(button.SKU) );
			}
		}
		else
		{
			foreach( BuyButton button in buttons )
			{
				button.gameObject.GetComponent<StoreCurrencyPrefab>().Show( CurrencyPacksConfig.Instance.GetCrystalPackById(button.SKU) );
			}
		}
	}
}
