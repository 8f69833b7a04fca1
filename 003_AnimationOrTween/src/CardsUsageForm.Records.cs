using UnityEngine;

/// <summary>
/// Clearing the card records that CardsUsageForm builds.
/// </summary>
public partial class CardsUsageForm
{
	/// <summary>
	/// Destroys the card records, so the list is rebuilt from the current summary.
	/// </summary>
	private void ClearRecords()
	{
		for (int i = 0; i < cardsParts.size; i++)
		{
			// Unparented first so the grid no longer lays out a record destroyed at the end of the frame.
			cardsParts[i].transform.parent = null;
			Destroy(cardsParts[i]);
		}
		cardsParts.Clear();
	}
}
