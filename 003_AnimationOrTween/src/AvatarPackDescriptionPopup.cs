/*
 * Shows one avatar pack. UpdateInfo stores the pack, fills its name and description, builds one
 * button per avatar under the list, then sets the purchase widgets. UpdatePurchaseButtons reads
 * the stored pack, so UpdateInfo must run before it. While the popup is enabled, each OnProducts
 * message reruns it to refresh the widgets from current shop data.
 */
using UnityEngine;

public class AvatarPackDescriptionPopup : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelDescription;
	public GameObject list;
	public GameObject avatarButtonSmallPrefab;
	public GameObject avatarButtonMiddlePrefab;
	public GameObject avatarButtonLargePrefab;
	public BuyButton buttonBuy;
	public UILabel labelOwned;
	public UILabel labelBonus;

	AvatarPack avatarPack;

	public float offset = 20;

	public void OnEnable()
	{
		// Removed again in OnDisable, so only an enabled popup reacts to product updates.
		Messenger.AddListener ("OnProducts", OnProducts);
	}

	public void OnDisable()
	{
		Messenger.RemoveListener ("OnProducts", OnProducts);
	}

	public void OnProducts()
	{
		UpdatePurchaseButtons();
	}

	public void UpdatePurchaseButtons()
	{
		// Hidden first so that only the last branch below shows it.
		labelBonus.gameObject.SetActive (false);
		Product productInfo = ShopController.Instance.GetProduct(avatarPack.config_id);
		// A cash_price of 1 counts the same as ownership, so only the owned label is shown.
		if( ShopController.Instance.AlreadyOwned(avatarPack.config_id) || productInfo.cash_price == 1 )
		{
			buttonBuy.gameObject.SetActive(false);
			labelOwned.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(false);
		}
		else if( productInfo.bonesCost != 0 || productInfo.crystals != 0 || productInfo.isFree == 1 )
		{
			buttonBuy.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(true);
			buttonBuy.InitFromProduct( productInfo, avatarPack );
			labelOwned.gameObject.SetActive(false);
		}
		else if( productInfo.bonesCost == 0 && productInfo.crystals == 0 && productInfo.isFree == 0 )
		{
			buttonBuy.gameObject.SetActive(false);
			labelOwned.gameObject.SetActive(false);
			labelBonus.gameObject.SetActive(true);
			buttonBuy.labelPrice.gameObject.SetActive(false);
		}
	}
	
	public void UpdateInfo( AvatarPack pack )
	{
		avatarPack = pack;
		labelName.text = Localization.Localize(pack.localizationKey);
		labelDescription.text = Localization.Localize(pack.description);
		// The button size comes from the pack size: 5 or more avatars get small buttons, 2 to 4
		// get middle ones, and 1 gets a large one.
		int count = pack.avatars.Count;
		foreach( Avatar av in pack.avatars )
		{
			list.GetComponent<UITablePositioned>().columns = 0;
			GameObject obj;
			if( count >= 5 )
			{
				obj = (GameObject)Instantiate(avatarButtonSmallPrefab);
				obj.transform.parent = list.transform;
				obj.GetComponent<AvatarButton>().SetFriendSettings(av, true);
				obj.transform.localPosition = Vector3.zero;
				// Only small buttons set a column count, which is half the avatars rounded up: 7
				// avatars give ceil(3.5) = 4 columns. For fewer than 5 avatars, the reset above
				// leaves it at 0.
				list.GetComponent<UITablePositioned>().columns = (int)Mathf.Ceil((float)count/2);
			}
			else if( count >= 2 )
			{
				obj = (GameObject)Instantiate(avatarButtonMiddlePrefab);
				obj.transform.parent = list.transform;
				obj.GetComponent<AvatarButton>().SetFriendSettings(av, true);
				obj.transform.localPosition = Vector3.zero;
			}
			else if( count >= 1 )
			{
				obj = (GameObject)Instantiate(avatarButtonLargePrefab);
				obj.transform.parent = list.transform;
				obj.GetComponent<AvatarButton>().SetFriendSettings(av, true);
				obj.transform.localPosition = Vector3.zero;
			}
		}

		list.GetComponent<UITablePositioned>().repositionNow = true;
		UpdatePurchaseButtons();
	}
}
