using UnityEngine;

/// <summary>
/// The shop grids: each grid is built the first time it is needed; later calls show the entries
/// again from the current products, with their visibility rules (boosters are rebuilt each time).
/// </summary>
public partial class StoreForm
{
	private void UpdateTeamsGrid()
	{
		if (gridTeamsHandle.size == 0)
		{
			HandleTeamsGrid();
			return;
		}
		foreach (GameObject team in gridTeamsHandle)
		{
			team.GetComponent<StoreTeamPrefab>().Init();
		}
		gridTeams.repositionNow = true;
	}

	private void UpdateAvatarsGrid()
	{
		if (gridAvatarsHandle.size == 0)
		{
			HandleAvatarsGrid();
		}
		else
		{
			foreach (GameObject avatar in gridAvatarsHandle)
			{
				avatar.GetComponent<StoreAvatarsPrefab>().Show();
			}
		}
		gridAvatars.repositionNow = true;
	}

	private void UpdateFeaturesGrid()
	{
		if (gridFeaturesHandle.size == 0)
		{
			HandleFeaturesGrid();
		}
		else
		{
			foreach (GameObject feature in gridFeaturesHandle)
			{
				feature.GetComponent<StoreFeaturePrefab>().Show();
			}
		}
		gridFeatures.repositionNow = true;
	}
}
