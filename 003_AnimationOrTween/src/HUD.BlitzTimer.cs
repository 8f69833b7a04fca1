/*
 * Drives the HUD's blitz-mode timer balloons, the spectator replay display, a repeating opponent
 * taunt cycle and a few popups: new-version, pause on escape, and exit confirmation. TimerLeft and
 * TimerRight are shared by the timers and the taunts, and a balloon counts as hidden when it is
 * inactive or scaled to zero after a fade. Taunts loop through Invoke: ReadyForTaunt schedules a
 * show, each show schedules a hide, and each hide schedules the next show. StopTaunt breaks the
 * loop.
 */
using System;
using System.Collections;
using UnityEngine;
using Audio;

public partial class HUD : MonoBehaviour
{
	/// <summary>
	/// Hiding fades each visible balloon out over 0.2 s, then collapses and deactivates it, and
	/// slides the label's parent up 200 units. Showing reverses this with a 0.15 s scale-in and a
	/// slide back to y = 0.
	/// </summary>
	private void ShowBlitzTimer(bool show,bool bBlitzPause)
	{
		if(!show)
		{
            if (TimerLeft.activeInHierarchy || TimerLeft.transform.localScale == Vector3.one)
            {
				TweenAlpha.Begin(TimerLeft,0.2f,0.0f);
				// The final true registers the callback as one-shot, so repeated calls don't pile
				// up handlers on the shared tween.
				EventDelegate.Add(TimerLeft.GetComponent<TweenAlpha>().onFinished, 
				                  delegate{
						TimerLeft.transform.localScale = Vector3.zero;
						TimerLeft.SetActive(show);
					}, true);
			}
            if (TimerRight.activeInHierarchy || TimerRight.transform.localScale == Vector3.one)
            {
				TweenAlpha.Begin(TimerRight,0.2f,0.0f);
				EventDelegate.Add(TimerRight.GetComponent<TweenAlpha>().onFinished,
				                  delegate{
						TimerRight.transform.localScale = Vector3.zero;
						TimerRight.SetActive(show);
					}, true);
			}
			// A parent at the origin means the label panel is currently shown.
			if(labelBlitzTimer.transform.parent.localPosition == Vector3.zero)
			{
				TweenPosition.Begin(labelBlitzTimer.transform.parent.gameObject,0.2f,new Vector3(0.0f,200f,0.0f));
				EventDelegate.Add(labelBlitzTimer.transform.parent.gameObject.GetComponent<TweenPosition>().onFinished,
				                  delegate{
						labelBlitzTimer.transform.parent.gameObject.SetActive(show);
					}, true);
			}
		}
		
		if(show)
		{
			if(!TimerLeft.activeInHierarchy || TimerLeft.transform.localScale == Vector3.zero)
			{
				//unfreeze timer if it is freezed with TweenAlpha
				if(TimerLeft.GetComponent<TweenAlpha>()!=null)
					TimerLeft.GetComponent<TweenAlpha>().enabled = false;
				
				TimerLeft.SetActive(show);
				// Disabling the fade tween leaves alpha at whatever the fade reached, so it is
				// restored explicitly.
				TimerLeft.GetComponent<UIWidget>().alpha= 1;
				TweenScale ts = TweenScale.Begin(TimerLeft,0.15f,Vector3.one);
				ts.method = UITweener.Method.EaseIn;
				EventDelegate.Add(ts.onFinished, delegate{
					// Once the scale-in ends, the widgets are marked changed so they rebuild at
					// full size.
					TimerLeft.GetComponentInChildren<UIBalloon>().MarkAsChanged();
					TimerLeft.GetComponentInChildren<UILabel>().MarkAsChanged();
				}, true);
			}
			if(!TimerRight.activeInHierarchy || TimerRight.transform.localScale == Vector3.zero)
			{
				//unfreeze timer if it is freezed with TweenAlpha
				if(TimerRight.GetComponent<TweenAlpha>()!=null)
					TimerRight.GetComponent<TweenAlpha>().enabled = false;
				
				TimerRight.SetActive(show);
				TimerRight.GetComponent<UIWidget>().alpha= 1;
				TweenScale ts = TweenScale.Begin(TimerRight,0.15f,Vector3.one);
				ts.method = UITweener.Method.EaseIn;
					EventDelegate.Add(ts.onFinished, delegate{
					TimerRight.GetComponentInChildren<UIBalloon>().MarkAsChanged();
					TimerRight.GetComponentInChildren<UILabel>().MarkAsChanged();
				}, true);
			}
			// Matches the 200-unit offset the hide path moves the panel to.
			if(labelBlitzTimer.transform.parent.localPosition.y == 200)
			{
				labelBlitzTimer.transform.parent.gameObject.SetActive(show);
				Hashtable ht = new Hashtable();
				ht.Add("y",0);
				ht.Add("time",0.2f);
				ht.Add("isLocal",true);
				iTween.MoveTo(labelBlitzTimer.transform.parent.gameObject,ht);
			}
		}

        ClockLeft.SetActive(show);
        ClockRight.SetActive(show);
		
        // After ShowBlitzTimerForSpectator has run, the waiting spinner stays off even during a
        // blitz pause.
        if (spectatorClockShown)
        {
            SpinnerWaitingBlitz.SetActive(false);
        }
        else
        {
            SpinnerWaitingBlitz.SetActive(bBlitzPause);
        }
        labelBlitzTimer.gameObject.SetActive(!bBlitzPause);
		versusIconsSwitcher.gameObject.SetActive(!show);
	}

    /// <summary>
    /// For a spectator, the balloon on the first player's side shows the remaining time. The other
    /// balloon scales in with the replay notice.
    /// </summary>
    public void ShowBlitzTimerForSpectator()
    {
        spectatorClockShown = true;
        bool isTeam0 = NetworkController.Instance.currentGame.isFirstPlayer;
        ClockLeft.SetActive (!isTeam0);
        ClockRight.SetActive (isTeam0);
        ReplayCameraSprite.SetActive(true);
		SpinnerWaitingBlitz.SetActive(false);
		labelBlitzTimer.gameObject.SetActive(false);
        
        currentTeamColorSprite.color = TeamHelper.GetTeamColor(GameController.Instance.OpponentsTeam);
        
        // For example, 125 seconds formats as "02:05". Hours are not included in the output.
        TimeSpan t = TimeSpan.FromSeconds( GameController.Instance.GameTimeLeft);
        string answer = string.Format("{0:D2}:{1:D2}", 
                                      t.Minutes, 
                                      t.Seconds);
        
        TimerRight.SetActive(true);
        TimerLeft.SetActive(true);
        
        TimerRight.GetComponent<UIWidget>().alpha = 1;
        TimerLeft.GetComponent<UIWidget>().alpha = 1;
        
        if(NetworkController.Instance.currentGame.isFirstPlayer)
        {
            TimerLeft.GetComponentInChildren<UILabel>().text = answer;
            TimerRight.transform.localScale = Vector3.zero;
            TimerRight.GetComponentInChildren<UILabel>().text = "const_WatchingReplay".Localize();
            
            TweenScale ts = TweenScale.Begin(TimerRight,0.15f,Vector3.one);
            ts.method = UITweener.Method.EaseIn;
        }
        else
        {
            TimerRight.GetComponentInChildren<UILabel>().text = answer;
            TimerLeft.transform.localScale = Vector3.zero;
            TimerLeft.GetComponentInChildren<UILabel>().text = "const_WatchingReplay".Localize();
            
            TweenScale ts = TweenScale.Begin(TimerLeft,0.15f,Vector3.one);
            ts.method = UITweener.Method.EaseIn;
        }

        // A fill of 0 empties the foreground sprite of the label's parent.
        labelBlitzTimer.transform.parent.Find("Foreground").GetComponent<UISprite>().fillAmount = 0;
    }

	public void SetBlitzTimerValue(int num)
	{
	}
	
	/// <summary>
	/// The integer Random.Range excludes its upper bound, so this delay is always 2 seconds.
	/// </summary>
	public void ReadyForTaunt()
	{
		Invoke("IM_ShowRandomTaunt",UnityEngine.Random.Range(2,3));
	}
	
	public void StopTaunt()
	{
		// Both are cancelled so the loop stops whether it is waiting to show or to hide.
		CancelInvoke("IM_ShowRandomTaunt");
		CancelInvoke("IM_HideTaunt");
	}
	
	public void IM_ShowRandomTaunt()
	{
		// Picks an index from 0 to 9 and rerolls until it differs from the previous taunt.
		int randIndex = UnityEngine.Random.Range(0,10);
		while(randIndex == lastTauntIndex)
		{
			randIndex = UnityEngine.Random.Range(0,10);
		}
		lastTauntIndex = randIndex;
		
		// The taunt uses the same balloon that the spectator view gives to the replay notice, not
		// the time balloon.
		if(NetworkController.Instance.currentGame.isFirstPlayer)
		{
			TimerRight.SetActive(true);
			TimerRight.GetComponent<UIWidget>().alpha = 1;
			
			TimerRight.GetComponentInChildren<UILabel>().text = ("taunt_"+randIndex).Localize();
			
			TweenScale ts = TweenScale.Begin(TimerRight,0.15f,Vector3.one);
			ts.method = UITweener.Method.EaseIn;
		}
		else
		{
			TimerLeft.SetActive(true);
			TimerLeft.GetComponent<UIWidget>().alpha = 1;
			
			TimerLeft.GetComponentInChildren<UILabel>().text = ("taunt_"+randIndex).Localize();
			
			TweenScale ts = TweenScale.Begin(TimerLeft,0.15f,Vector3.one);
			ts.method = UITweener.Method.EaseIn;
		}
		
		// As above, the hide always comes 3 seconds after the show, and the next show 4 seconds
		// after the hide.
		Invoke("IM_HideTaunt",UnityEngine.Random.Range(3,4));
	}
	
	public void IM_HideTaunt()
	{
		// Returning early here schedules no further show, which ends the taunt loop outside online
		// blitz games.
		if(!GameController.IsOnlineGame()) 
			return;
		
		if(GameController.onlineGameMode != OnlineGameMode.Blitz) 
			return;
		
		if(NetworkController.Instance.currentGame.isFirstPlayer)
		{
			TweenAlpha tween = TweenAlpha.Begin(TimerRight,0.2f,0.0f);
			EventDelegate.Add(tween.onFinished, 
			                  delegate{
					TimerRight.transform.localScale = Vector3.zero;
					TimerRight.SetActive(false);
				}, true);
		}
		else
		{
			TweenAlpha tween = TweenAlpha.Begin(TimerLeft,0.2f,0.0f);
			EventDelegate.Add(tween.onFinished, 
			                  delegate{
					TimerLeft.transform.localScale = Vector3.zero;
					TimerLeft.SetActive(false);
				}, true);
		}

		Invoke("IM_ShowRandomTaunt",UnityEngine.Random.Range(4,5));
	}

	private void ShowNewVersionAvailable()
	{
		// Only one popup instance is created and pushed, however often this is called.
		if(newVersionPopupInstance == null)
		{
			newVersionPopupInstance = (GameObject)Instantiate(newVersionAvailablePopup);
			PopupStack.Instance.OpenPopup(newVersionPopupInstance);
		}
	}

	/// <summary>
	/// Opens the app update URL taken from the network controller's current preferences.
	/// </summary>
	private void LoadPreferences(PreferencesResponse[] preferences) { 
		NetworkController.Instance.OpenUrl(NetworkController.Instance.Current.preferences.data.appUpdateUrl, false);
    }

	private void OnEscapeButtonEvent() {
        // Pause opens only when no sliding popup is showing and pause isn't already open.
        if (!SlidingPopup.IsAnyPopupOpened && !pausePopup.isOpened)
        {
            pausePopup.OpenPopup();
        }
	}

	private void ShowNecromanceNotification()
	{
		// Fades the speech board's label in to full alpha over 0.2 s.
		TweenAlpha.Begin(speechBoard.GetComponentInChildren<UILabel>().gameObject,0.2f,1);
	}

	private void SM_SteamExit(){
		// The flag stops repeated requests from stacking confirmation popups. Both popup outcomes
		// clear it.
		if (steamExitConfirmOpen)
			return;

		steamExitConfirmOpen = true;

		PopupStack.Instance.OnConfirmMessage( "lbl_SteamExitPopup", OnCloseConfirmPopup, OnExitGame );
	}
	
	private void OnCloseConfirmPopup() {
		steamExitConfirmOpen = false;
    }
	
	private void OnExitGame() {
		steamExitConfirmOpen = false;
		// The exit flag is set on the popup stack before the application quits.
		PopupStack.Instance.isGameExit = true;
        Application.Quit();
    }

}
