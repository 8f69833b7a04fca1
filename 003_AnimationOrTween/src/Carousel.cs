/*
 * Lays card objects along an arc, with each card's RoundItemController.counter holding its angle
 * in degrees and 90 as the front centre. LoadCard collects the cards, DispalyCardList spreads
 * their angles around 90, and all turning then goes through DoCarousel, which shifts every angle
 * by one delta and recomputes position, scale, tilt, sprite depth and visibility. Holding a side
 * button turns the ring in Update. Releasing it, or a slide event, picks the nearest card on that
 * side, and SetFocusedCard hands it to FixedUpdate, which eases that card to 90 and then calls its
 * Reposition.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Carousel : MonoBehaviour 
{
	public int objectsCount = 2;
	private float centerCarouselX;
	private float centerCarouselY;
	private float centerCarouselZ;
	
	private float piCarousel = 360f;
	private float radiusCarousel;
	private float innerRadiusCarousel;
	private float minScale = 0.375f;
	private float maxScale = 1f;
	private float middleScale = 0.7f;
	
	
	//tilt-angle for card rotation feature
	private float tiltAngle = 15f;
	
	//the distance between two cards
	
	private int gapAngle = 15;
	
	private List<GameObject> cardlist = new List<GameObject>();
	private float targetRotation = 90f;
	
	private float centerAngle;
	
	private float smoothSpeed = 0.01f;
	
	//Slide to card mode
	RoundItemController rcWhitchWeSlide = null;
	float tmpCenterAngle = 90f;
	float moveDelta;
	bool snapOnMouseUp = false;
	
	//Buttons animation
	bool leftButtonAnimation = false;
	bool rightButtonAnimation = false;
	
	public void OnEnable()
	{
		// With the centre offsets at their default of 0, this gives a radius of 500 and an inner
		// radius of 250, which is the radius DoCarousel uses.
		radiusCarousel = (500f) - centerCarouselX/2;
		innerRadiusCarousel = radiusCarousel/2;	
	}

	
	public void LoadCard(GameObject card)
	{
		if(card.GetComponent<RoundItemController>()==null) card.AddComponent<RoundItemController>();
		card.GetComponent<RoundItemController>().carousel = this;
		card.transform.parent = gameObject.transform;
		cardlist.Add(card);
	}
	
	public void DispalyCardList()
	{
		// Integer arithmetic centres the spread on 90. With 3 cards and a 15 degree gap, (180 -
		// 30)/2 = 75 gives 75, 90 and 105. With 2 cards, 165/2 truncates to 82, giving 82 and 97.
		// From 14 cards on the result is negative and is clamped to 0.
		centerAngle = (180 - (cardlist.Count - 1 ) * gapAngle)/2;
		if(centerAngle < 0) centerAngle = 0;
		
		for (int i = 0; i < cardlist.Count; i++)
		{
			RoundItemController rc = cardlist[i].GetComponent<RoundItemController>();
			rc.counter = centerAngle;
			centerAngle += gapAngle;
		}

		DoCarousel(0f);
	}
	
	public void SortCardList()
	{
		cardlist.Sort(delegate (GameObject a, GameObject b)
		{
			return b.transform.position.y.CompareTo(a.transform.position.y);
		});
	}
	
	public void DoCarousel(float delta)
	{
		for (int i = 0; i < cardlist.Count; i++)
		{
			if(cardlist[i]!=null)
			{
				RoundItemController rc = cardlist[i].GetComponent<RoundItemController>();
				float counter = rc.counter;
				counter += delta;
				
				float x = innerRadiusCarousel*Mathf.Cos(counter*Mathf.Deg2Rad)+ centerCarouselX;
				float z = innerRadiusCarousel*Mathf.Sin(counter*Mathf.Deg2Rad)+ centerCarouselY;
				rc.transform.localPosition = new Vector3(x, 0, 0);
				
				float scaleDelta = maxScale - middleScale;
				// With zero centre offsets t is the sine of the angle, so a scale of |0.7 + 0.3t|
				// is 1 at 90 degrees, 0.7 at 0 and 180, and 0.4 at 270.
				float t = z/(centerCarouselY + innerRadiusCarousel);
				rc.transform.localScale = new Vector3(Mathf.Abs(middleScale + t*scaleDelta), Mathf.Abs (middleScale + t*scaleDelta), 1f);
				
				if (counter <= 180f && counter >= 0f)
				{
					// Only on the front half: depth is 90 minus the distance from 90, so a card at
					// 90 draws at depth 90 and one at 60 at depth 60. The centre card ends up on
					// top, and Pointer sprites sit one above their card.
					float b = Mathf.Abs(90-(int)counter);
					UIWidget[] widgets = cardlist[i].GetComponentsInChildren<UIWidget>(true);
					foreach (var wid in widgets)
					{
						if (wid is UISprite)
						{
							wid.depth = 90 - (int)b;
							if (wid.name == "Pointer")
								wid.depth += 1;
						}
					}
					Messenger.Broadcast("OnCardsDepthUpdated");
				}
				
				int j;
				if(counter > 90) j = 1; else j = -1;
				// Tilt is (1 - t) * 15 degrees, signed by side: 0 at 90, -15 at 0 and 15 at 180.
				rc.transform.localEulerAngles = new Vector3(0f, 0f, j*(1f - t)*tiltAngle); 
				
				// Within 7.5 degrees of either end of the arc every widget is made fully
				// transparent and its help balloon is disabled; elsewhere every widget is fully
				// opaque.
				HelpController helpController = null;
				//Потеря видимости
				if(counter >= 180 - 7.5 || counter <= 7.5)
				{
					UIWidget[] widgets = cardlist[i].GetComponentsInChildren<UIWidget>();
					foreach (var wid in widgets)
					{
						Color color = wid.color;
						color.a = 0f;
						wid.color = color;
						helpController = wid.gameObject.GetComponentInParent<HelpController>();
						if(helpController!=null)
							helpController.CanActiveteBalloon = false;
					}
				}
				else
				{
					UIWidget[] widgets = cardlist[i].GetComponentsInChildren<UIWidget>();
					foreach (var wid in widgets)
					{
						Color color = wid.color;
						color.a = 1f;
						wid.color = color;
						helpController = wid.gameObject.GetComponentInParent<HelpController>();
						if(helpController!=null)
							helpController.CanActiveteBalloon = true;
					}
				}
				
				// The wrap uses a period of gapAngle times the card count, but never wraps before
				// 172.5, and it only affects the next call. With 3 cards, 175 becomes 130 and 5
				// becomes 50; with 13 cards the threshold is 195.
				if(counter >= (gapAngle * (cardlist.Count)<172.5f ? 172.5f: (gapAngle * (cardlist.Count))))
					counter -= gapAngle * (cardlist.Count);
				else if(counter < 0 + 7.5)
					counter = gapAngle * (cardlist.Count) + counter;
			
				cardlist[i].GetComponent<RoundItemController>().counter=counter;
			}
		}
	}
	
	public void SetTargetRotation(int angle)
	{
		targetRotation = angle;
	}
	
	public void DragCarousel(float delta)
	{
		// Drag distance is scaled by -0.1, so dragging 100 units turns every card by -10 degrees.
		DoCarousel(-1f*delta*0.1f);
	}
	
	void FixedUpdate()
	{
		if(!snapOnMouseUp) return;
		
		// Eases the focused card's angle toward 90 with the velocity kept in moveDelta; each step
		// is applied to every card, so their spacing holds.
		float nextCenterAngle = Mathf.SmoothDamp(tmpCenterAngle, 90f, ref moveDelta, smoothSpeed, 330f);
		float delta = nextCenterAngle - tmpCenterAngle;
		
		DoCarousel(delta);
		
		tmpCenterAngle = nextCenterAngle;
		// The snap stops only when SmoothDamp lands exactly on 90, and then it calls Reposition,
		// so SetFocusedCard must have set rcWhitchWeSlide first.
		if(tmpCenterAngle == 90f)
		{
			snapOnMouseUp = false;
			rcWhitchWeSlide.Reposition();
		}
	}

	
	public void OnLeftButtonPressedEvent()
	{
		if(GameController.Instance.SelectedCard != null)
		{
			GameController.Instance.SelectedCard = null;
		}
		if(CardViewExtraController.GetSelectedCard() != null)
			CardViewExtraController.GetSelectedCard().viewObj.GetComponent<CardViewExtraController>().SelectedCard = null;
		leftButtonAnimation = true;
		Messenger.Broadcast("OnLeftButtonPressedEvent");
	}
	
	public void OnLeftButtonReleasedEvent()
	{
		leftButtonAnimation =false;
		// Left presses increase angles, so the nearest card below 90 is the next to reach the
		// centre and is the one snapped in.
		RoundItemController rc = FindLeftCardV2();
		if (rc!=null)
		{
			rc.CallNextCallback = false;
			SetFocusedCard(rc);
		}
		Messenger.Broadcast("OnLeftButtonReleasedEvent");
	}
	
	public void OnRightButtonPressedEvent()
	{
		if(GameController.Instance.SelectedCard != null)
		{
			GameController.Instance.SelectedCard = null;
		}
		if(CardViewExtraController.GetSelectedCard() != null)
			CardViewExtraController.GetSelectedCard().viewObj.GetComponent<CardViewExtraController>().SelectedCard = null;
		rightButtonAnimation =true;
		Messenger.Broadcast("OnRightButtonPressedEvent");
	}
	
	public void OnRightButtonReleasedEvent()
	{
		rightButtonAnimation = false;
		RoundItemController rc = FindRightCard();
		if(rc!=null)
		{
			rc.CallNextCallback = false;
			SetFocusedCard(rc);
		}
		Messenger.Broadcast("OnRightButtonReleasedEvent");
	}
	
	public void SetFocusedCard(RoundItemController rc)
	{
		rcWhitchWeSlide = rc;
		tmpCenterAngle = rc.counter;
		snapOnMouseUp = true;
	}
	
	public void Update()
	{
		// While a button is held the ring turns 70 degrees per second, negative for right and
		// positive for left; right wins if both flags are set.
		if(rightButtonAnimation)
			DoCarousel(-1*Time.deltaTime*70);
		else if(leftButtonAnimation)
			DoCarousel(Time.deltaTime*70);
	}
	
	public RoundItemController FindLeftCard()
	{
		// Returns the card nearest 90 on either side; the strict comparison keeps the earliest
		// card on a tie.
		if(cardlist.Count == 0) return null;
		RoundItemController minRC = null;  
		if(cardlist[0] != null)
			minRC = cardlist[0].GetComponent<RoundItemController>();
		
		for(int i = 0; i < cardlist.Count; i++)
		{
			RoundItemController curRC = null;  
			if(cardlist[i] != null)
				curRC = cardlist[i].GetComponent<RoundItemController>();
			
			if (curRC != null && Math.Abs(curRC.counter - 90f) < Math.Abs(minRC.counter - 90f))	
				minRC = curRC;
		}
		return minRC;
	}
	
	public RoundItemController FindRightCard()
	{
		if(cardlist.Count == 0) return null;
		// Starts from the first card past 90, or the first card if none is past 90, then keeps the
		// card past 90 that is nearest to it, with <= letting a later card win a tie. With angles
		// 75, 90 and 105 this returns 105.
		GameObject rrc = cardlist.Find(card => card != null 
		                               && card.GetComponent<RoundItemController>().counter > 90f);
		
		RoundItemController maxRC = null;
		if(cardlist[0] != null)
			maxRC = cardlist[0].GetComponent<RoundItemController>();
		if(rrc != null)
			maxRC = rrc.GetComponent<RoundItemController>();
		
		for(int i = 0; i < cardlist.Count; i++)
		{
			RoundItemController curRC = null;  
			if(cardlist[i] != null)
				curRC = cardlist[i].GetComponent<RoundItemController>();
			if (curRC != null && Math.Abs(curRC.counter - 90f) <= Math.Abs(maxRC.counter - 90f) && curRC.counter > 90f)
				maxRC = curRC;
		}
		return maxRC;
	}
	
	public RoundItemController FindLeftCardV2()
	{
		if(cardlist.Count == 0) return null;
		// This is the mirror for angles below 90: with 75, 90 and 105 it returns 75, and when no
		// card is below 90 it returns the first card.
		GameObject rrc = cardlist.Find(card => card != null 
		                               && card.GetComponent<RoundItemController>().counter < 90f);
		RoundItemController minRC = null;  
		if(cardlist[0] != null)
			minRC = cardlist[0].GetComponent<RoundItemController>();
		if(rrc != null)
			minRC = rrc.GetComponent<RoundItemController>();
		
		for(int i = 0; i < cardlist.Count; i++)
		{
			RoundItemController curRC = null;  
			if(cardlist[i] != null)
				curRC = cardlist[i].GetComponent<RoundItemController>();
			
			if (curRC != null && Math.Abs(curRC.counter - 90f) <= Math.Abs(minRC.counter - 90f) && curRC.counter < 90f)
				minRC = curRC;
		}
		return minRC;
	}
	
	public void OnSlideOneCardLeftEvent()
	{
		RoundItemController rc = FindLeftCardV2();
		if(rc!=null)
		{
			rc.CallNextCallback = false;
			SetFocusedCard(rc);
		}
	}
	
	public void OnSlideOneCardRightEvent()
	{
		RoundItemController rc = FindRightCard();
		if(rc!=null)
		{
			rc.CallNextCallback = false;
			SetFocusedCard(rc);
		}
	}
	
	public RoundItemController FindCardFocused(float centerAngle)
	{
		RoundItemController rorm = null;
		foreach(GameObject go in cardlist)
		{
			float cardAngle = go.GetComponent<RoundItemController>().counter;
			// Returns the first card, in list order, whose angle lies strictly within 2 degrees of
			// centerAngle, or null.
			if(centerAngle - 2 < cardAngle && cardAngle < centerAngle + 2)
			{
				rorm = go.GetComponent<RoundItemController>();
				break;
			}
		}
		return rorm;
	}
	
	public void ClearCarousel()
	{
		foreach(GameObject go in cardlist)
		{
			if(go != null)
			{
				// Detaching takes the card out of the hierarchy at once, since Destroy only
				// removes it at the end of the frame.
				go.transform.parent = null;
				GameObject.Destroy(go); 
			}
		}
		cardlist = new List<GameObject>();
	}
	//Selected card (the card chosen by the opponent in blitz)
	RoundItemController firstSelectedItem = null;

	public RoundItemController GetFirstSelectedItem()
	{
		return firstSelectedItem;
	}

	public void SetFirstSelectedItem(RoundItemController rc)
	{
		firstSelectedItem = rc;
	}

	/// <summary>
	/// Turns the carousel as a drag of dragDistance would and returns the card then nearest the
	/// centre.
	/// </summary>
	public RoundItemController GetLastSelectedItem(float dragDistance)
	{
		DragCarousel(dragDistance);
		return FindLeftCard();
	}
}
