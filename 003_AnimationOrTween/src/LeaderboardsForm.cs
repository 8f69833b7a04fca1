/*
 * Shows a paged leaderboard list, filled either from a local PlayerPrefs cache written less than
 * five minutes ago or from a network request whose reply arrives as the "OnScoreboard" message.
 * Show chooses the source. The cached path and OnScoreboard both copy rows into items1 and call
 * CreateLeaderboards, which instantiates one prefab per row under the grid. Each instantiated row
 * is tracked in items so HideLeaderboards can destroy it. Replies for a board type other than
 * currentScoreboardType are ignored, and the cache is rewritten only for the first page.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class LeaderboardsForm : MonoBehaviour {
	public UITexture avatar;
	public UnityEngine.GameObject leaderboardPrefab;
	public UIGrid leaderboardGrid;
	public ProfileLeaderboardNew myScoresLabel;
	/// <summary>
	/// Holds the instantiated row objects so they can be destroyed later; items1 holds only the
	/// data rows of the latest page.
	/// </summary>
	private BetterList<UnityEngine.GameObject> items = new BetterList<UnityEngine.GameObject>();
	private List<UserScoreboard> items1 = new List<UserScoreboard>();
	/// <summary>
	/// Paging position sent with each request: 0 for the first page, growing by 100 with each Show
	/// More.
	/// </summary>
	private int offset;
	public UIScrollView leaderboardsPanel;
	public UnityEngine.GameObject showMoreButton;
	
	private ScoreboardType currentScoreboardType;
	/// <summary>
	/// Each time the form opens it returns to the first page and reloads the board type last shown,
	/// which is the enum's default value on first open.
	/// </summary>
	void OnEnable()
    {
		showMoreButton.SetActive(false);
		offset = 0;
		HideLeaderboards();
		myScoresLabel.SetEmpty();
		
		UpdateAvatar();
		SM_Show(currentScoreboardType);
		Messenger.AddListener<ScoreboardResponse,ScoreboardType>("OnScoreboard", OnScoreboard);
    }
	void OnDisable(){

		Messenger.RemoveListener<ScoreboardResponse,ScoreboardType>("OnScoreboard", OnScoreboard);
		
	}
	private void UpdateAvatar()
    {
		avatar.mainTexture = AvatarsConfig.instance.GetRandomUserAvatar().SpriteLoader;
		// A material is created only when the widget has none, so the team colour below has a
		// material to be set on.
		if(avatar.material==null){
			Material m = new Material(avatar.shader); 
			m.mainTexture = avatar.mainTexture;
			avatar.material = m;
		}
		avatar.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
	}
	void OnScoreboard(ScoreboardResponse response, ScoreboardType scoreboardType){
		if(scoreboardType != currentScoreboardType){
			return;
		}
		//first we are updating player's own score
		if(response.userdata!=null){
			// The null check is on the reply, but the row shown comes from NetworkController's
			// currentScoreboard.
			myScoresLabel.InitData(NetworkController.Instance.currentScoreboard.userdata);
		}
		items1.Clear();
		items1.AddRange(response.Scores);
		//updating cash
		if (offset == 0)
			SetupBackgroundSprite(response, scoreboardType);
		
		// items is not cleared here, so the rows of a further page are added below the rows
		// already shown.
		CreateLeaderboards();
		leaderboardGrid.Reposition();
		
	}
	private void CreateLeaderboards(){
		
		//updating scores locally
		for (int i=0;i<items1.Count; i++) {
			GameObject leaderboard = ((GameObject)Instantiate(leaderboardPrefab));
			items.Add(leaderboard);
			leaderboard.transform.parent = leaderboardGrid.transform;
			leaderboard.GetComponent<ProfileLeaderboardNew>().InitData(items1[i]);
			leaderboard.GetComponent<UIDragScrollView>().scrollView = leaderboardsPanel;
		}
		leaderboardGrid.Reposition();
	}
	private void SetupBackgroundSprite(ScoreboardResponse response, ScoreboardType scoreboardType){
		PlayerPrefsExt.SetString("lastupdate_leaderboards_"+scoreboardType,DateTime.Now.ToString());
		// The board type is part of each key, so every board type has its own timestamp and cache.
		PlayerPrefsExt.SetString("leaderboards_cashe_"+scoreboardType,new System.Collections.ArrayList(items1).toJson());
		if(response.userdata!=null){
			PlayerPrefsExt.SetString("my_leaderboards_cashe_" + scoreboardType, response.userdata.ToJsonString());
		}
		PlayerPrefsExt.Save();
	}
	void ResetScrollContainer(){
		leaderboardsPanel.ResetPosition();
		// The handler removes itself, so the scroll position is reset only once per SM_Show.
		leaderboardGrid.onReposition -= ResetScrollContainer;
	}
	public void HideLeaderboards(){
		for (int i=0; i<items.size; i++) {
			items[i].transform.parent = null; 
			Destroy(items[i]);
		}
		items = new BetterList<UnityEngine.GameObject>();
		
	}
	public void SM_Show(ScoreboardType scoreboardType){
		
		HideLeaderboards();
		this.myScoresLabel.SetName(PlayerPrefsExt.GetString("username"));
		
		Show(scoreboardType);
		leaderboardGrid.onReposition += ResetScrollContainer;
		
		
	}
	public void Show(ScoreboardType scoreboardType){
		currentScoreboardType = scoreboardType;
		//timestamp of last data request.
		DateTime lastUpdate;
		if(!string.IsNullOrEmpty(PlayerPrefsExt.GetString("lastupdate_leaderboards_"+currentScoreboardType))){
			lastUpdate = Convert.ToDateTime(PlayerPrefsExt.GetString("lastupdate_leaderboards_"+currentScoreboardType));
		}else{
			//but it's default value
			lastUpdate = DateTime.MinValue;
		}
		//if it's something recent then request data from cash (saved locally) - too decrease data reccurance
		if (offset == 0 && lastUpdate!=DateTime.MinValue && DateTime.Now.Subtract(lastUpdate).TotalMinutes < 5){
			if(PlayerPrefsExt.GetString("my_leaderboards_cashe_" + currentScoreboardType)!=null){
				myScoresLabel.InitData(MiniJsonExtensions.toObject<UserScoreboard>(PlayerPrefsExt.GetString("my_leaderboards_cashe_" + currentScoreboardType)));
			}
			if(!string.IsNullOrEmpty(PlayerPrefsExt.GetString("leaderboards_cashe_"+currentScoreboardType))){
				items1.Clear();
				items1.AddRange(MiniJsonExtensions.listFromJson<UserScoreboard>(PlayerPrefsExt.GetString("leaderboards_cashe_"+currentScoreboardType)));
				CreateLeaderboards();	
			}
		}else{
			//if data is old - make a request
			leaderboardGrid.Reposition();
			// Asks for up to 100 rows starting at offset; the reply is handled by OnScoreboard.
			var request = NetworkController.Instance.CreateRequest();
			request.SetField("offset", offset);
			request.SetField("limit", 100);
			NetworkController.Instance.Scoreboard(request, currentScoreboardType);
		}
	}
	public void SM_ShowMore(){
		// This asks for the next page at the new offset, with the same limit of 100.
		offset += 100;
		// The offset is now above 0, so Show always sends a request and the earlier rows stay in
		// the list.
		Show(currentScoreboardType);
	}
	public void SM_ShowGeneral()
    {
		// Switching tabs starts again at the first page, which lets the cache be used.
		offset = 0;
		SM_Show(ScoreboardType.General);
	}
	public void SM_ShowFriends()
    {
		offset = 0;
		SM_Show(ScoreboardType.Friends);
	}
	public void SM_ShowWeekly()
    {
		offset = 0;
		SM_Show(ScoreboardType.Weekly);
	}
}
