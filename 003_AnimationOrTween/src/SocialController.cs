/*
 * Links trophies to the Unity Social API. Start authenticates the local user and loads
 * achievements on success. Messenger events report trophy progress, open the achievements UI, or
 * reset Game Center achievements on logout. Progress reports go through a JSON cache in
 * PlayerPrefsExt under "achievements", so only trophies whose progress has changed are sent again.
 */
using UnityEngine;
using System.Linq;
using System.Collections;
using System;

public class SocialController : MonoBehaviour {
	
	/// <summary>
	/// Each result callback is created lazily once and reused for every later reset or report call.
	/// </summary>
	static System.Action<bool> cheackResetCallback;
	static System.Action<bool> cheackReportCallback;

	void Start()
	{
		
		// Authenticate and register a ProcessAuthentication callback
		// This call needs to be made before we can proceed to other calls in the Social API
		Social.localUser.Authenticate(ProcessAuthentication);       
		
		
	}
	
	void Awake() 
	{
		Destroy(gameObject);
		
	}
	
	public void OnEnable()
	{
				
		Messenger.AddListener("OnTrophiesLoaded", UpdateAchievements);
		Messenger.AddListener<Callback>("OnTrophiesEarned", CallUdateAchievements);
		Messenger.AddListener("OnShowAchievements", ShowAchievementsUI);
		Messenger.AddListener("OnLogedOut", ResetAchievements);
		
	}
	
	public void OnDisable()
	{
		Messenger.RemoveListener("OnTrophiesLoaded", UpdateAchievements);
		Messenger.RemoveListener<Callback>("OnTrophiesEarned", CallUdateAchievements);
		Messenger.RemoveListener("OnShowAchievements", ShowAchievementsUI);
		Messenger.RemoveListener("OnLogedOut", ResetAchievements);
	
	}
	
	public void ResetAchievements()
	{
		if(cheackResetCallback == null)
			cheackResetCallback = new System.Action<bool>((bool success) => {
			string logText = (success) ? "Reset done." : "Reset failed.";
			DebugUtils.Log(logText);});
		
		UnityEngine.SocialPlatforms.GameCenter.GameCenterPlatform.ResetAllAchievements(cheackResetCallback);
	}
	  
	public void UpdateAchievements()
	{
		ReportAchievemntProgress(UserController.Instance.userTrophies.trophies);
	}
	
	/// <summary>
	/// The callback argument is not used; the current game's trophy details are reported instead.
	/// </summary>
	public void CallUdateAchievements(Callback callback)
	{
		ReportAchievemntProgress(NetworkController.Instance.currentGame.trophyDetails);
	}
		
	// This function gets called when the inital authentication is complete.
	void ProcessAuthentication(bool success) 
	{
		if (success) 
		{
			// Request loaded achievements, and register a callback for processing them
			Social.LoadAchievements(ProcessLoadedAchievements);
		}
	}
	
	// This function gets called when the LoadAchievement call completes
	void ProcessLoadedAchievements (UnityEngine.SocialPlatforms.IAchievement[] achievements) 
	{
	}
	
	
	public void  ShowAchievementsUI()
	{
		Social.ShowAchievementsUI();
	}
	
	public void  ReportAchievemntProgress(TrophyDetails[] trophies)
	{
		// The cache maps each trophy code to its last reported progress. A missing key starts it
		// from an empty object.
		Hashtable achievementsTemp = MiniJsonExtensions.hashtableFromJson(PlayerPrefsExt.GetString("achievements","{}"));

		foreach(TrophyDetails td in trophies)
		{
			// A trophy whose stored progress equals its current progress is skipped, so each
			// change is reported only once.
			if(achievementsTemp.Contains(td.code) && (int)achievementsTemp[td.code] == td.progress)continue;

			achievementsTemp[td.code] = td.progress;
			
			double progress = UpdateProgress(td);
			if (cheackReportCallback == null)
				cheackReportCallback = new System.Action<bool>((bool success) => {
						if (success)
							Debug.Log ("Successfully reported achievement progress");
						else
							Debug.Log ("Failed to report achievement");
					});
			Social.ReportProgress(td.code,progress, cheackReportCallback);
			

		}
		
		
		// The cache is saved whether or not the reports succeed, so a failed report is only resent
		// after progress changes again.
		PlayerPrefsExt.SetString("achievements",MiniJsonExtensions.toJson(achievementsTemp));
		
		PlayerPrefsExt.Save();

	}

	/// <summary>
	/// Converts progress to a percentage. Example: 1 of 3 gives ceil(33.3) = 34. Any ratio of 0.99
	/// or more is floored, and a ratio of 1 or more is capped at 0.99, so both give 99. Only
	/// statistic 1 gives 100, and statistic 2 forces 0.
	/// </summary>
	public double UpdateProgress(TrophyDetails trophy)
	{
		float preProgressTemp = (float)trophy.progress / (float)trophy.maxScore;
		
		float preProgress = (preProgressTemp >= 1)? 0.99f: preProgressTemp;
		
		double temp = (preProgress >= 0.99)? Math.Floor((double)(preProgress * 100f)):Math.Ceiling((double)(preProgress * 100f));
		
		if(trophy.statistic == 1)temp = 100;
		if(trophy.statistic == 2) temp = 0;
		return temp;
		
	}


}
