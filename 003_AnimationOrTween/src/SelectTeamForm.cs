/*
 * Lists the teams that have a shop product as a centered grid. It also handles the try-team and
 * choose-team broadcasts while enabled. Choosing a team stores its id (also in hot seat) and the
 * Free deck type, then opens the extra-cards form. OnProdTeam shows a small description popup for
 * a given team beside the list.
 */
using UnityEngine;

using System.Collections.Generic;

public class SelectTeamForm : MonoBehaviour
{
	#region from_MonoInspector
	public UIGrid grid;
	public GameObject freeTeamPrefab;
	public SlidingPopup slidingPopup;
	public GameObject infoHolder;
	#endregion
	/// <summary>
	/// Holds the single description popup created by OnProdTeam. Any earlier popup is destroyed
	/// before a new one is made.
	/// </summary>
	private GameObject teamDescriptor;
	private List<GameObject> freeTeams = new List<GameObject>();

	public void OnEnable()
	{
	    CreateFreeTeams();
		Messenger.AddListener<TeamConfig>("OnTryTeam", OnTryFreeTeam);
		Messenger.AddListener<TeamConfig>("OnChooseTeam", OnChooseFreeTeam);
	}

	public void OnDisable()
	{
		Messenger.RemoveListener<TeamConfig>("OnTryTeam", OnTryFreeTeam);
		Messenger.RemoveListener<TeamConfig>("OnChooseTeam", OnChooseFreeTeam);
	}

	public void CreateFreeTeams()
	{
        // The grid is built only once per form instance, so re-enabling the form does not
        // duplicate team objects.
        if (freeTeams.Count > 0)
        {
            return;
        }
        freeTeams = new List<GameObject>();
		int teamCount = TeamsConfig.Instance.TeamCount();
        int availableTeamCount = 0;
        for (int i = 0; i < teamCount; i++)
		{
			if (ShopController.Instance.GetProduct(TeamsConfig.Instance.teams[i].sku) == null)
			    continue;
            GameObject freeTeamObject = (GameObject)Object.Instantiate(freeTeamPrefab);
            freeTeamObject.transform.parent = grid.transform;
            freeTeamObject.transform.localPosition = Vector3.zero;
            freeTeamObject.GetComponent<FreeTeamPrefab>().InitTeam(TeamsConfig.Instance.teams[i]);
			// Each team object keeps a back-reference to this form.
			freeTeamObject.GetComponent<FreeTeamPrefab>().stf = this;
            freeTeams.Add(freeTeamObject);
			if (ShopController.Instance.GetProduct(TeamsConfig.Instance.teams[i].sku) != null)
			    availableTeamCount++;
		}
        // Shifts the grid left by half the width of the spawned row so it sits centered. For
        // example, 3 teams with cellWidth 200 give x = -200/2 × 2 = -200.
        grid.transform.localPosition = new Vector3(-1f * grid.GetComponent<UIGrid>().cellWidth / 2f * (availableTeamCount - 1), 0f, 0f);
        grid.Reposition();
	}

	public void OnProdTeam(TeamConfig config)
	{

		if(slidingPopup)
		    slidingPopup.width = 850f;
		if (teamDescriptor != null)
			Destroy(teamDescriptor);
		teamDescriptor = (GameObject)Instantiate((ResourcesHelper.Load("HUD/TeamDescriptionSmall",typeof(GameObject)) as GameObject));
		TeamDescriptionPopup teamDescriptionPopup = teamDescriptor.GetComponent<TeamDescriptionPopup>();
		teamDescriptionPopup.SetConfig(config, false);
		teamDescriptor.transform.parent = infoHolder.transform;
		// The descriptor is placed 350 units right of infoHolder's origin.
		teamDescriptor.transform.localPosition=new Vector3(350,0,0);
		slidingPopup.MakeWidthFit();
	}

	public void OnTryFreeTeam(TeamConfig config)
	{
		GUIController.Instance.ShowTeamChallenges(config.Id);
	}
	public void OnChooseFreeTeam (TeamConfig config)
	{
		// In hot seat the team is the current player's, as SetupForm.SM_NextGame passes it.
		if (GameController.gameMode == GameMode.HotSeat)
			HotSeatController.Instance.SetTeamId(config.Id);
		// The chosen team id and the Free deck type are stored before the extra-cards form opens.
		GUIController.Instance.SetCurrentTeamId(config.Id);
        GUIController.Instance.SetCurrentDeckType(DeckType.Free);
        GUIController.Instance.ShowExtraCardsForm();
	}
} 
