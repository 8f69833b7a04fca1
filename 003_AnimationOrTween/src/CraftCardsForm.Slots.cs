using UnityEngine;

/// <summary>
/// Slot and list bookkeeping of the craft form.
/// </summary>
public partial class CraftCardsForm
{
	/// <summary>
	/// A card (id cardId) went into a slot: the enough/not-enough cards picture is brought up to date.
	/// </summary>
	void SetButtons(string cardId)
	{
		SetEnoughCardInFromTexture();
	}

	/// <summary>
	/// Drops the card rows made earlier, so the list is built again from the current summary.
	/// </summary>
	void UpdateCardCount()
	{
		for (int i = 0; i < _cardsInFormList.size; i++)
		{
			_cardsInFormList[i].transform.parent = null;
			Destroy(_cardsInFormList[i]);
		}
		_cardsInFormList.Clear();
	}
}
