/*
 * Fills a grid with avatar buttons each time it is enabled and lets the player pick one for the
 * large preview. BuildAvatarsList keeps the user's packs that are free or listed in the shop,
 * orders owned packs first, and makes one toggle per avatar, enabling only buttons of owned packs
 * and starting the current avatar's toggle active. While enabled, "ChangeBigAvatar" messages
 * update the preview and remember the UID; accepting stores it as "avatar_id", marks the profile
 * dirty, broadcasts "UpdateMyAvatar", syncs and closes the popup.
 */
using System.Collections.Generic;

using UnityEngine;

public class ChangeAvatarPopup : MonoBehaviour
{
	public UITexture currentAvatar;
	public GameObject smallAvatar;
	public UIGrid grid;
	private GUIController guiController;

	private int currentAvatarUID;

	public void OnEnable()
	{
		BuildAvatarsList();

		Messenger.AddListener<int>("ChangeBigAvatar", ChangeAvatar);
	}

	public void OnDisable()
	{
		Messenger.RemoveListener<int>("ChangeBigAvatar", ChangeAvatar);
	}

	public void ChangeAvatar(int avatarUID)
	{
		currentAvatar.mainTexture = AvatarsConfig.instance.GetAvatarByUID(avatarUID).icon;
		// A material is built once from the widget's shader so the team colour below has somewhere
		// to go; later calls reuse it.
		if (currentAvatar.material == null)
		{
			Material temp = new Material(currentAvatar.shader);
			temp.mainTexture = currentAvatar.mainTexture;
			currentAvatar.material = temp;
		}
		// The preview is always tinted with the first team's colour.
		currentAvatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
		currentAvatarUID = avatarUID;
	}

	private void BuildAvatarsList()
	{
		int currentAvatarPack = AvatarsConfig.instance.GetCurrentAvatarPack();
		AvatarPack tempAvatar = new AvatarPack();
		GameObject avatar;

		int curAvatarUID = AvatarsConfig.instance.GetCurrentAvatar().uid;

		List<AvatarPack> avatarPack = AvatarsConfig.instance.GetUserAvatarsByUID();
		// Packs the shop does not list are left out, even if the user has them; the free pack (no SKU) is everyone's.
		System.Predicate<AvatarPack> owned = item => item.sku == string.Empty || ShopController.Instance.AlreadyOwned(item.sku);
		List<AvatarPack> availAvatarPacks = avatarPack.FindAll(item => item.sku == string.Empty || ShopController.Instance.GetProduct(item.sku) != null);

		// Comparing y to x puts owned packs first; bool ordering puts true after false.
		availAvatarPacks.Sort((x, y) => owned(y).CompareTo(owned(x)));

		for (int i = 0; i < availAvatarPacks.Count; i++)
		{
			tempAvatar = availAvatarPacks[i];
			foreach (Avatar item in tempAvatar.avatars)
			{
				avatar = (GameObject)Instantiate(smallAvatar);
				avatar.transform.parent = grid.transform;
				// Using the grid's instance id as the toggle group makes the buttons mutually
				// exclusive.
				avatar.GetComponent<UIToggle>().group = grid.GetInstanceID();
				avatar.GetComponent<AvatarProfileButton>().UpdateInfo(item, true);
				avatar.GetComponent<UIDragScrollView>().scrollView = grid.transform.parent.GetComponent<UIScrollView>();
				if (curAvatarUID == item.uid)
				{
					avatar.GetComponent<UIToggle>().startsActive = true;
				}
				if (owned(tempAvatar))
					avatar.GetComponent<AvatarProfileButton>().enable();
				else
					avatar.GetComponent<AvatarProfileButton>().disable();
			}
		}
		// Only the default avatar is shown straight away; any other current avatar waits for a
		// ChangeBigAvatar message.
		if (curAvatarUID == AvatarsConfig.instance.GetDefaultAvatarUID())
		{
			ChangeAvatar(curAvatarUID);
		}
		grid.Reposition();
	}

	public void OnAcceptChangesEvent()
	{
		PlayerPrefsExt.SetInt("avatar_id", currentAvatarUID);
		PlayerPrefsExt.Save();

		NetworkController.IsProfileDirty = true;
		
		Messenger.Broadcast("UpdateMyAvatar");
		NetworkController.Instance.SyncProfile();

		PopupStack.Instance.OnClose();
	}
	
	public void OnBuyAvatarsEvent()
	{
		// The popup closes before the shop is asked to open.
		PopupStack.Instance.OnClose();
		Messenger.Broadcast("ShowShopAvatars");
	}
}
