/*
 * Refreshes the localized download label each time the popup is enabled, and SM_Download opens the
 * Google Play store page.
 */
using UnityEngine;

public class NewVersionAvailablePopup : MonoBehaviour
{
	public UILabel download;
	
	void OnEnable()
	{
		download.text = Localization.Localize("btn_DownloadUpdate");
	}

	public void SM_Download()
	{
		GameSettings.instance.OpenGooglePlayStorePage();
	}
}
