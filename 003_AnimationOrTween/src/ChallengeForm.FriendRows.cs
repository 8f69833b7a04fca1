using UnityEngine;

/// <summary>
/// Clearing the friend rows that ChallengeForm builds.
/// </summary>
public partial class ChallengeForm
{
	/// <summary>
	/// Destroys the requested and online friend rows.
	/// </summary>
	void DestroyOnlineFriends()
	{
		DestroyRows(cFriends);
	}

	/// <summary>
	/// Destroys the Facebook friend and invite rows.
	/// </summary>
	void DestroyFacebookFriends()
	{
		DestroyRows(challengedFacebookFriends);
	}

	static void DestroyRows(BetterList<GameObject> rows)
	{
		for (int i = 0; i < rows.size; i++)
		{
			if (rows[i] != null)
			{
				// Unparented first so the grid no longer lays out a row that is destroyed at the
				// end of the frame.
				rows[i].transform.parent = null;
				Destroy(rows[i]);
			}
		}
		rows.Clear();
	}
}
