/*
 * Decides when to show the rating popup on its own and keeps its schedule in preferences as a
 * "NextReviewTime" string and a "reviewCancelCounter". The popup's choices come back through the
 * "OnRateUs" and "CancelRateUs" broadcasts, which either push the next prompt a year out or step
 * through GameSettings cancellation intervals.
 */
using System;
using UnityEngine;

public class RateUsController : MonoBehaviour
{
    public GameObject rateUsPopup;

	public void OnEnable()
	{
        Messenger.AddListener<bool>("CancelRateUs", OnCancelRateUs);
        Messenger.AddListener("OnRateUs", OnRateUs);

	    // The early returns come after the listeners are registered, so choices from a manually
	    // opened popup are still handled.
	    if (!UserWonFirstGame())
            return;

        if (!NetworkController.IsConnected)
            return;

	    string network = PlayerPrefsExt.GetString("NextReviewTime");

        // With no stored time it falls back to MinValue, so the first eligible enable always shows
        // the popup.
        DateTime nextReviewTime = string.IsNullOrEmpty(network) ? DateTime.MinValue
            : DateTime.Parse(PlayerPrefsExt.GetString("NextReviewTime"));

	    if (DateTime.Now > nextReviewTime)
	    {
            GameObject popupObject = (GameObject) Instantiate(rateUsPopup);
            PopupStack.Instance.OpenPopup(popupObject);
            // Marking the popup as automatic makes its cancel reschedule the next prompt.
            popupObject.GetComponent<RateUsPopup>().isAuto = true;
	    }
	}

    public void OnDisable()
    {
        Messenger.RemoveListener<bool>("CancelRateUs", OnCancelRateUs);
        Messenger.RemoveListener("OnRateUs", OnRateUs);
    }

    public bool UserWonFirstGame()
    {
        return PlayerPrefsExt.GetInt("games_won") >= 1;
    }

    public void OnRateUs()
    {
        PlayerPrefsExt.SetInt("reviewCancelCounter", 0);
        PlayerPrefsExt.SetString("NextReviewTime", DateTime.Now.AddDays(365).ToString("g"));
        PlayerPrefsExt.Save();

        GameSettings.instance.OpenGooglePlayStorePage();
    }

    public void OnCancelRateUs(bool isAuto)
    {
        // Popups opened through OnClick leave isAuto false, so cancelling them leaves the schedule
        // unchanged.
        if (!isAuto)
            return;

        int cancelCounter = PlayerPrefsExt.GetInt("reviewCancelCounter");

        float[] schedule = GameSettings.instance.CancelationIntervals;
        int scheduleCount = GameSettings.instance.CancelationIntervals.Length;
        DateTime nextReviewTime;
        // With intervals {1, 3, 7}, cancels 0, 1 and 2 wait 1, 3 and 7 days, and every later
        // cancel reuses the last value of 7.
        if(cancelCounter < scheduleCount)
        {
            nextReviewTime = DateTime.Now.AddDays(schedule[cancelCounter]);
        }
        else
        { 
            //user cancelled too much =( 
            nextReviewTime = DateTime.Now.AddDays(schedule[scheduleCount - 1]);
        }

        // The counter keeps growing past the schedule length; only OnRateUs resets it.
        cancelCounter++;
        PlayerPrefsExt.SetInt("reviewCancelCounter", cancelCounter);
        PlayerPrefsExt.SetString("NextReviewTime", nextReviewTime.ToString("g"));
        PlayerPrefsExt.Save();
    }

    public void OnClick()
    {
        GameObject popupObject = (GameObject)Instantiate(rateUsPopup);
        PopupStack.Instance.OpenPopup(popupObject);
    }
}
