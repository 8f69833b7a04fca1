using UnityEngine;

/// <summary>
/// The face of a played card on the HUD (an opponent's card when it is revealed): the card it shows.
/// </summary>
public class CardView : MonoBehaviour {
	public Card card;
}
