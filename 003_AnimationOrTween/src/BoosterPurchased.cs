/*
 * Shows a purchased booster pack and plays its unpack animation. SetConfigData must run first: it
 * stores the config, loads the pack icon and creates one card slot for each SKU that resolves.
 * SM_UnpackBooster then puts a card view into each slot. SC_UnpackBoosterPack drains the icon fill
 * while a light effect slides down the icon, and part way through it calls IM_SetUpCards to fly
 * the cards out. A delayed IM_UnpackFinished swaps the pack tab for the unpack tab. OnDisable
 * restores the initial state so the object can be reused.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BoosterPurchased : MonoBehaviour
{
	public GameObject packTab;
	public GameObject unpackTab;
	public UILabel namePack;
	public GameObject cardSlotPrefab;
	public UITable tableForSlots; 
	public UIFilledTexture boosterIcon; 
	public GameObject cardViewObject;
	public GameObject spin;
	public Texture2D defaultTexture;
	public GameObject bottomPanel;
	public GameObject bottomButton;
	public GUIController guiController;
	public AudioClip soundUnpacking;

	/// <summary>
	/// Blocks a second unpack from starting. It is cleared only in OnDisable or when the pack tab
	/// fade ends.
	/// </summary>
	bool unpackIsRunning = false;

	/// <summary>
	/// Light effect created for each unpack. It is destroyed in OnDisable.
	/// </summary>
	GameObject boosterLight = null;
	/// <summary>
	/// Card views made by the current unpack, in slot order, which IM_SetUpCards animates.
	/// </summary>
	List<GameObject> cards = new List<GameObject>();

	BoosterPackConfig config;

	void OnEnable() {
		HideUIBottomElements();
	}

	/// <summary>
	/// Destroys every slot and the cards parented to it, and cancels a pending finish so it can't
	/// run after disable. It then resets the tabs, fill, texture, icon tween and spinner to the
	/// loading state that SetConfigData expects.
	/// </summary>
	void OnDisable() 
	{
		for (int i = tableForSlots.transform.childCount -1; i >= 0; i --) 
		{
			Destroy(tableForSlots.transform.GetChild(i).gameObject);
		}
		CancelInvoke("IM_UnpackFinished");

		packTab.SetActive(true);
		unpackTab.SetActive(false);
		boosterIcon.FillAmount = 1;
		TweenAlpha ta = boosterIcon.gameObject.GetComponent<TweenAlpha>();
		ta.ResetToBeginning();
		ta.enabled = true;
		boosterIcon.mainTexture = defaultTexture;
		boosterIcon.transform.parent.gameObject.SetActive(false);
		spin.GetComponent<TweenAlpha>().ResetToBeginning();
		spin.SetActive(true);

		if(boosterLight != null)
		{
			Destroy(boosterLight);
		}
		
		unpackIsRunning = false;
	}





	/// <summary>
	/// Relies on SetConfigData having made exactly one slot for each SKU that resolves, because
	/// index only advances for those cards.
	/// </summary>
	void SM_UnpackBooster()
	{
		if(unpackIsRunning){
			return;
		}
		unpackIsRunning = true;
		cards.Clear();
		int index = 0;
		for(int i = 0; i < config.extraCards.Length; i ++)
		{
			ExtraCardConfig card = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(config.extraCards[i]);
			if(card != null)
			{
				GameObject go = Instantiate(cardViewObject) as GameObject;
				go.transform.parent = tableForSlots.transform.GetChild(index);
				// Each card starts at the icon's position in slot space. Its z is 1 + 0.1·i, so
				// later cards sit at higher z, e.g. card 2 at 1.2.
				go.transform.localPosition = go.transform.parent.InverseTransformPoint(boosterIcon.transform.position) + new Vector3(0, 0, 1 + 0.1f*i);
				go.GetComponent<CardPrefab>().Init(config.extraCards[i]);
				// Only the first card is visible at first. The others are shown one by one from
				// the tween start callbacks in IM_SetUpCards.
				if(index > 0)
				{
					go.SetActive(false);
				}
				cards.Add(go);
				index ++;
			}
		}

		StartCoroutine(SC_UnpackBoosterPack());
	}

	/// <summary>
	/// Moves each card along a curve to its slot origin. The middle point halves x and raises y by
	/// 200, e.g. (400, 0, 1) gives (200, 200, 1).
	/// </summary>
	void IM_SetUpCards()
	{
		for(int i = 0; i < cards.Count; i ++)
		{
			Vector3 position = new Vector3(cards[i].transform.localPosition.x/2, cards[i].transform.localPosition.y + 200, cards[i].transform.localPosition.z);
             
			Hashtable ht = new Hashtable();
			ht.Add("islocal", true);
			ht.Add("movetopath", false);
			ht.Add("path", new Vector3[]{cards[i].transform.localPosition, position, Vector3.zero});
			ht.Add("speed", 3500f);
			ht.Add("delay", 0.1f);
			ht.Add("easetype", "easeInOutSine");
            
			// Each card's tween start activates the next card, so with three cards, card 0 shows
			// card 1 and card 1 shows card 2.
			if(i < cards.Count - 1)
			{
				ht.Add("onstart", "SM_ActivateCard");
				ht.Add("onstarttarget", gameObject);
				ht.Add("onstartparams", cards[i+1]);
			}
			iTween.MoveTo(cards[i], ht);
		}
		Audio.SoundManager.instance.PlaySound(new Audio.Sound(soundUnpacking));
		// The finish delay is max(0.1·count, 1) + 0.3 seconds, e.g. 1.3 s for 5 cards and 1.8 s
		// for 15.
		Invoke("IM_UnpackFinished", Mathf.Max(0.1f * cards.Count, 1) + 0.3f);
	}

	void SM_ActivateCard(GameObject card)
	{
		card.SetActive(true);
	}

	IEnumerator SC_UnpackBoosterPack()
	{
		bool cardsIsSetup = false;
		// The light starts |drawingDimensions.y| above the icon centre. Doubling the speed lets it
		// travel 2·|y| while the fill drops by 1 per second, so it ends about the same distance
		// below.
		float progressFill = Mathf.Abs(boosterIcon.drawingDimensions.y);
		boosterLight = Instantiate(ResourcesHelper.Load("Effects/Buster_light", typeof(GameObject)) as GameObject) as GameObject; 
		boosterLight.transform.parent = gameObject.transform;
		boosterLight.transform.position = boosterIcon.transform.position + new Vector3(0, progressFill, -1);
		progressFill *= 2;
		Vector3 position;
		while(boosterIcon.FillAmount > 0)
		{
			// Once the fill drops below 0.75, about 0.25 s in, the card flight starts, and the
			// flag keeps it from starting twice.
			if(boosterIcon.FillAmount < 0.75f && !cardsIsSetup)
			{
				cardsIsSetup = true;
				IM_SetUpCards();
			}
			
			position = boosterLight.transform.position;
			position.y -= Time.deltaTime * progressFill;
			boosterLight.transform.position = position;
			
			boosterIcon.FillAmount -= Time.deltaTime;
			yield return null;
		}
	}

	void IM_UnpackFinished()
	{
		TweenAlpha alpha = packTab.GetComponent<TweenAlpha>();
		if (alpha != null)
		{
			alpha.enabled = true;
			alpha.ResetToBeginning ();
			alpha.from = 1f;
			alpha.to = 0f;

			// The handler is added as one-shot, so repeated unpacks don't stack handlers. It
			// restores alpha to 1 for the next showing.
			EventDelegate.Add(alpha.onFinished, delegate() {
				alpha.value = 1f;
				alpha.enabled = false;
				packTab.SetActive (false);
				unpackIsRunning = false;
			}, true);
		}

		// The unpack tab is shown only while this object is active in the hierarchy.
		unpackTab.SetActive(gameObject.activeInHierarchy);
		TweenAlpha alpha1 = unpackTab.GetComponent<TweenAlpha>();
		if(alpha1 != null)
		{
			alpha1.enabled = true;
			alpha1.ResetToBeginning();
			EventDelegate.Add(alpha1.onFinished, delegate() {
				alpha1.enabled = false;
				alpha1.gameObject.GetComponent<UIPanel>().Refresh();
			}, true);
		}
		// The controller's flag is consumed here, so the bottom UI slides in once for each setup.
		if(guiController.boostIsSetup)
		{
			guiController.boostIsSetup = false;
			ShowUIBottomElements();
		}
	}



	// -------SET UP-------

	public void SetConfigData(BoosterPackConfig config)
	{
        // The label gets the localization key unchanged.
        this.config = config;
        namePack.text = config.localizationKey;
        BundleManager.Instance.LoadObjectAsync(config.bundleUID, config.Icon, typeof(Texture2D), (content, showInstantly) => {
            Texture2D texture = content as Texture2D;
			if (texture != null) {
				boosterIcon.mainTexture = texture;
			}
            else
			{
				//Someting wrong
            }

			// When the texture is ready at once, the icon appears without fading and the spinner
			// is hidden. Otherwise the icon fades in and the spinner hides after its own fade.
			if (showInstantly) {
				TweenAlpha alpha	= boosterIcon.gameObject.GetComponent<TweenAlpha>();
				alpha.enabled		= false;
				alpha.value 		= 1;
				boosterIcon.transform.parent.gameObject.SetActive(true);
				spin.SetActive(false);
			}
			else
			{
				boosterIcon.gameObject.GetComponent<TweenAlpha>().enabled = true;
				
				boosterIcon.transform.parent.gameObject.SetActive(true);
				
				TweenAlpha alpha = spin.GetComponent<TweenAlpha>();
				if (alpha != null) {
					alpha.enabled = true;
					EventDelegate.Add(alpha.onFinished, delegate() {
						alpha.enabled = false;
						spin.SetActive (false);
					}, true);
				}
			}

        });
		// The same SKU filter as SM_UnpackBooster, so the slot count matches the card count.
		for(int i = 0; i < config.extraCards.Length; i ++)
		{
			if(ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(config.extraCards[i]) != null)
			{
				GameObject go = Instantiate(cardSlotPrefab) as GameObject;
				go.transform.parent = tableForSlots.transform;
				go.transform.localPosition = Vector3.zero;
			}
		}
		// Makes the table lay out the new slots.
		tableForSlots.repositionNow = true;
	}


	// --- UI ANIMATIONS AFTER OPENING ---
	public void ShowUIBottomElements ()
	{
		if(bottomPanel != null)
		{
			TweenPosition.Begin(bottomPanel, 0.2f, Vector3.zero);
		}
		Invoke("IM_ShowButton", 0.1f);
	}

	public void IM_ShowButton()
	{
		if(bottomButton != null)
		{
			TweenPosition tweenPosition = TweenPosition.Begin(bottomButton, 0.2f, Vector3.zero);
			EventDelegate.Add(tweenPosition.onFinished, delegate() {
					// After arriving, the button's parent pulses between its scale and 1.05 with a
					// ping-pong scale tween.
					TweenScale tweenScale = TweenScale.Begin(bottomButton.transform.parent.gameObject, 0.5f, new Vector3(1.05f,1.05f,1.05f));
					tweenScale.style = UITweener.Style.PingPong;
			});
		}
	}

	/// <summary>
	/// Runs on enable. It moves the panel and button below their shown positions and removes any
	/// pulsing scale tween so the pulse stops.
	/// </summary>
	public void HideUIBottomElements()
	{
	    if(bottomPanel != null)
        {
            bottomPanel.transform.localPosition = new Vector3(0, -90, 0);
        }
        if(bottomButton != null)
        {
            bottomButton.transform.localPosition = new Vector3(0, -120, 0);
            bottomButton.transform.parent.localScale = Vector3.one;
            if(bottomButton.transform.parent.gameObject.GetComponent<TweenScale>() != null)
            {
                Destroy(bottomButton.transform.parent.gameObject.GetComponent<TweenScale>());
            }
        }
	}

	public void OnContinueGameSetupEvent()
	{
		guiController.ShowExtraCardsForm();
	}
}
