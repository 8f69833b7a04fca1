/*
 * Shows a team's icon and localized name from a TeamConfig and hands that team to SelectTeamForm
 * when info is requested. InitTeam must run first, and OnEnable reapplies the name only once a
 * team is set.
 */
using UnityEngine;

public class FreeTeamPrefab : MonoBehaviour
{
	public SelectTeamForm stf;
	TeamConfig team = null;
	
	public void OnEnable()
	{
		if(team != null)
		{
			InitLocalizedTexts();
		}
	}
	
	public void InitTeam(TeamConfig teamConfig)
	{
		team = teamConfig;
		gameObject.GetComponentInChildren<UITexture>().mainTexture = ResourcesHelper.Load(teamConfig.Icon, typeof(Texture2D)) as Texture2D;
		InitLocalizedTexts();
	}
	
	public void InitLocalizedTexts()
	{
		gameObject.GetComponentInChildren<UILabel>().text = Localization.Get(team.localizationKey);
	}
	
	public void SM_ShowInfo()
	{
		stf.OnProdTeam(team);
	}
}
