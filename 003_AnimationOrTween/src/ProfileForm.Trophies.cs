using UnityEngine;

/// <summary>
/// The trophy list of the profile form.
/// </summary>
public partial class ProfileForm
{
	/// <summary>
	/// "OnTrophiesLoaded" handler (and on enable): replaces the trophy rows with the player's
	/// current trophies.
	/// </summary>
	void OnTrophiesLoaded()
	{
		foreach (GameObject trophy in trophiesPool)
		{
			trophy.transform.parent = null;
			Destroy(trophy);
		}
		trophiesPool.Clear();
		LoadTrophyList();
	}
}
