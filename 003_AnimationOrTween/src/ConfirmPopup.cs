/*
 * A confirmation popup with a title, body text, yes/cancel buttons and an optional countdown. Each
 * button shows either a localized label or, when it is given no text, an icon. Setting Lifetime
 * starts the countdown. Update then subtracts real elapsed time each frame and draws it in the
 * style chosen by timerType. At zero it closes the top of PopupStack and fires onTimeOut, or else
 * calls onCancel. The SM_ handlers run onChoice1 or onCancel and differ only in whether PopupStack
 * closes before the callback, after it, or not at all.
 */
using UnityEngine;
using System;

[AddComponentMenu ("Skill.UI/ConfirmPopup")]
public class ConfirmPopup : Popup
{
	public UILabel lblTitle;
	public UILabel lblText;
	public UILabel timer;
	public UISprite spinner;
	public UISprite timerSprite;
	public string timerText;
	public TimerType timerType = TimerType.Digital;

	public GameObject buttonCancelIcon;
	public GameObject buttonCancelText;
	public GameObject buttonYesIcon;
	public GameObject buttonYesText;

	private float lastTimePopuped;
	private float life = 0;
	private float startLifetime;
	
	private bool localizeTexts = true;

	/// <summary>
	/// Also resets startLifetime, which is the denominator of the fill ratio, and the reference
	/// time, so only time after this assignment is counted. Example: with Lifetime = 10, life is
	/// 7.5 after 2.5 s and the fill is 0.75.
	/// </summary>
	public float Lifetime 
	{
		get { return life; }
		set 
		{
			life = value;
			startLifetime = life;
			lastTimePopuped = Time.realtimeSinceStartup;
		}
	}
	public string txtYes 
	{
		get {
			// Returns the label's displayed text, which after the setter is the localized string
			// rather than the key.
			if(buttonYesText != null) return buttonYesText.GetComponentInChildren<UILabel>().text;
			else return null;
		}
		set
		{
			// Null or empty shows the icon and hides the label. Any other value always goes
			// through Localization.Get, whatever LocalizeTexts says.
			if(string.IsNullOrEmpty(value))
			{
				if(buttonYesIcon != null) buttonYesIcon.SetActive(true);

				if(buttonYesText != null) buttonYesText.SetActive(false);
			}
			else 
			{
				
				if(buttonYesIcon != null) buttonYesIcon.SetActive(false);
				
				if(buttonYesText != null) 
				{
					buttonYesText.SetActive(true);
					
 				
						buttonYesText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
					
					
				}
			}
		}
	}	
	public string txtCancel 
	{
		get {
			if(buttonCancelText != null) return buttonCancelText.GetComponentInChildren<UILabel>().text;
			else return null;
		}
		set
		{
			if(string.IsNullOrEmpty(value))
			{
				if(buttonCancelIcon != null) buttonCancelIcon.SetActive(true);

				if(buttonCancelText != null) buttonCancelText.SetActive(false);
			}
			else 
			{
				if(buttonCancelIcon != null) buttonCancelIcon.SetActive(false);
				
				if(buttonCancelText != null)
				{
					buttonCancelText.SetActive(true);

					buttonCancelText.GetComponentInChildren<UILabel>().text = Localization.Get(value);
				}
			}
		}
	}
	public string title 
	{
		get{
			if(lblTitle != null)
				return lblTitle.text;
			else
				return null;
		}
		set{
			if(lblTitle != null)
			{
				// Empty disables the label. A non-empty value is localized only while
				// LocalizeTexts is true, so set LocalizeTexts first.
				if (string.IsNullOrEmpty (value))
				{
					lblTitle.enabled = false;
				}
				else
				{
					if(localizeTexts) 
						lblTitle.text = Localization.Get(value);
					else
						lblTitle.text = value;
				}
			}
		}
	}
	public string text 
	{
		get{
			if(lblText != null)
			return lblText.text;
			else return null;
		}
		set
		{
			if(lblText != null)
			{
				if (string.IsNullOrEmpty (value))
				{
					lblText.enabled = false;
				}
				else
				{
					if(localizeTexts)
						lblText.text = Localization.Get(value);
					else
						lblText.text = value;
				}
			}
		}
	}
	
	public bool LocalizeTexts
	{
		get { return localizeTexts;}
		set { localizeTexts = value; }
	}
	
	void Awake ()
	{
		// Null puts both buttons in their icon state until a caller sets text.
		txtYes = null;
		txtCancel = null;
		if(timerType == TimerType.Spinner)
		{
			if(spinner != null) spinner.gameObject.SetActive(true);
			if(timer != null) timer.gameObject.SetActive(false);
		}
		else
		{
			if(spinner != null) spinner.gameObject.SetActive(false);
			if(timer != null) timer.gameObject.SetActive(true);
		}

	}

	void Start ()
	{
		// Restarts the reference time, so a Lifetime assigned before the first frame is measured
		// from here.
		lastTimePopuped = Time.realtimeSinceStartup;
	}
	
	void Update ()
	{
		// A life of exactly zero means no countdown. Once the timeout fires life stays 0, so this
		// return makes it fire only once.
		if ((timer == null && timerType != TimerType.Spinner ) || life == 0f)
			return;
		
		// realtimeSinceStartup ignores Time.timeScale, so the countdown keeps running while the
		// game is paused.
		life -= Time.realtimeSinceStartup - lastTimePopuped;
		
		life = Mathf.Clamp (life, 0, int.MaxValue);
		
		
		if(timerType == TimerType.Digital)
		{
			// Only the minutes and seconds parts are shown, truncated: 7.5 s gives 00:07 and 125 s
			// gives 02:05.
			TimeSpan span = TimeSpan.FromSeconds (life);

			string time = string.Format ("{0:D2}:{1:D2}", span.Minutes, span.Seconds);
			
			// timerText is a format string that receives the time as {0}.
			if(!string.IsNullOrEmpty(timerText))
			{
				timer.text = string.Format(timerText, time);
			}
			else 
				timer.text = time;
		}
		else if(timerType == TimerType.AnalogShort)
		{
			// Whole seconds without padding, e.g. 7.5 gives 7.
			string time = ((int)life).ToString();
			
			if(!string.IsNullOrEmpty(timerText))
			{
				timer.text = string.Format(timerText, time);
			}
			else 
				timer.text = time;
			
			if(timerSprite != null)
				timerSprite.GetComponent<UISprite>().fillAmount = life / startLifetime;
		}
		else if(timerType == TimerType.Spinner)
		{
			if(timerSprite != null)
				timerSprite.GetComponent<UISprite>().fillAmount = life / (startLifetime);
		}
		else
		{
			// Fallback style: whole seconds padded to two digits, e.g. 7.9 gives 07.
			string time = string.Format ("{0:D2}", (int)life);
			
			if(!string.IsNullOrEmpty(timerText))
			{
				timer.text = string.Format(timerText, time);
			}
			else 
				timer.text = time;
			
			if(timerSprite != null)
				timerSprite.GetComponent<UISprite>().fillAmount = life / (startLifetime);
		}

		if (life <= 0)
		{
			// onTimeOut takes precedence. The onCancel path here does not close PopupStack.
			if(onTimeOut != null)
			{
				ConfirmPopupTimeOut();
			}
			else if(onCancel != null)
			{
				onCancel();
			}
		}
		else
		{
			// This is updated only while time remains, so each frame subtracts just the time since
			// the previous frame.
			lastTimePopuped = Time.realtimeSinceStartup;
		}
	}
	
	void ConfirmPopupTimeOut()
	{
		PopupStack.Instance.OnClose ();
		onTimeOut();
	}
	
	void SM_OnYes ()
	{
		PopupStack.Instance.OnClose ();
		if (onChoice1 != null)
			onChoice1();
	}
	
	/// <summary>
	/// Runs the callback while the popup is still on the stack, then closes it.
	/// </summary>
	void SM_OnYesCloseAfterCallback()
	{
		if (onChoice1 != null)
			onChoice1();
		
		PopupStack.Instance.OnClose();
	}
	
	void SM_OnYesWithoutClose()
	{
		if (onChoice1 != null)
			onChoice1();
	}
	
	void SM_OnCancel ()
	{
		PopupStack.Instance.OnClose ();
		if (onCancel != null)
			onCancel();
	}
	
	void SM_OnCancelWithoutClose()
	{
		if (onCancel != null)
			onCancel();
	}
	
	void SM_OnCancelCloseAfterCallback()
	{
		if (onCancel != null)
			onCancel();
		
		PopupStack.Instance.OnClose();
	}
}
