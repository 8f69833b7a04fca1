/*
 * Handles a click on a menu item: it either opens the offer wall or asks for a full-screen ad, and
 * in the ad case turns its collider off until a video-loaded message or re-enabling turns it back
 * on.
 */
using UnityEngine;

public class FreeCrystalsController : MonoBehaviour // Attached on the click action item in free-crystals menu
{
	private BoxCollider box;
	
	public bool isSimpleOffer = true;
	
	void Awake()
	{
		box = gameObject.GetComponent<BoxCollider>();
	}
	
	void OnEnable()
	{
		Messenger.AddListener("OnVideoLoaded", CheckVideoReady);
		
		if (box != null)
			box.enabled = true;
	}
	
	void OnDisable()
	{
		Messenger.RemoveListener("OnVideoLoaded", CheckVideoReady);
	}
	
	//Handle video loaded event
	void CheckVideoReady()
	{
		if (box != null)
			box.enabled = true;
	}
	
	void OnClick()
	{
		if (isSimpleOffer)
			TapjoyPlugin.ShowOffers();
		else
		{
			TapjoyPlugin.GetFullScreenAd();
		
			// Turning the collider off blocks repeat clicks while the ad is requested;
			// CheckVideoReady and OnEnable are what turn it on again.
			if (box != null)
				box.enabled = false;
		}
	}
}
