using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Master control of popups. All popup stuff must be added as a child of this game object.
/// </summary>
public class PopupStack : MonoBehaviour {
	#region public
		#region unity inspector
			/// <summary>
			/// Black screen that covers entire screen.
			/// </summary>
			public GameObject shaderSimple;
			/// <summary>
			/// UI that splits in half, half going left, half going right.
			/// </summary>
			public GameObject shaderGrid;
			
			/// <summary>
			/// Black background that halts much of the program until item is received (from server).
			/// </summary>
			public GameObject blocker;
			/// <summary>
			/// Black background that halts much of the program until item is received (from server) or timer elapses.
			/// </summary>
			public GameObject blockerTimer;
		
			/// <summary>
			/// Simple message that appears in the center of the screen that halts much of the game until "Ok" is selected.
			/// </summary>
			public GameObject message;
		
			/// <summary>
			/// Confirm dialog that appears in the center of the screen that halts much of the game until "Yes" or "No" is selected.
			/// </summary>
			public GameObject confirmSimple;
		
			/// <summary>
			/// Confirm dialog that appears in the center of the screen that halts much of the game until "Yes" or "No" is selected, or
			/// until the timer elapses, at which point "Yes" is selected by default.
			/// </summary>
			public GameObject confirmTimer;
		
			/// <summary>
			/// Alert dialog that appears in the center of the screen that halts much of the game until "Yes" is selected.
			/// </summary>
			public GameObject alert;
		#endregion
	
		private bool quitPopupIsBubbled = false;
		/// <summary>
		/// Is this a game screen triggered exit popup?
		/// </summary>
		public bool isGameExit = false;	
	#endregion
	
	void Awake() {
		if (_instance == null) {
			_instance = this;
			gameObject.name = GetType().ToString();
			DontDestroyOnLoad(this);
		} else {
			Destroy(gameObject);
		}
	}
	
	/// <summary>
	/// Primary access to the stack manager.
	/// </summary>
	public static PopupStack Instance { 
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(PopupStack)) as PopupStack;
			}
			return _instance;		
		}
	}
	
	#region private
		private static PopupStack _instance = null;
		private static Stack<GameObject> stack = new Stack<GameObject>();
		/// <summary>
		/// Depth of popups should be:
		///    Group:  <br/>
		///       Hundreds(i.e. 200)  - Under Shade (all the way in the background)  <br/>
		///       Thousands(i.e. 1000)  - Won't reside in PopupStack  <br/>
		///       Millions(i.e. 1,000,000)  - No need to worry in the app  <br/>
		///    Group:  <br/>
		///       Tens(i.e. 10)  - Should have 30 empty tens in between group levels (i.e. for "Group: Ten(10)" ~ 2000 - 2030, "Group: Hundred(100)" ~ 3000 - 3030, "Group: Thousand(1000)" ~ 4000 - 4030)  <br/>
		///</summary>
		///<summary>
		/// Depth of depth* group sets at recursion block
		/// </summary>
		private static int recursionBlockDepth = 30;
		///<summary>
		/// Depth of depth* group sets of one children, consiting from panels
		/// </summary>
		private static int childrenDepth = 5;
	#endregion
	
	/// <summary>
	/// Are there any popups open?
	/// </summary>
	static public bool popupsOpen {
		get { 
			while (stack.Count > 0) {
				if (stack.Peek() == null) {
					stack.Pop();
				} else {
					return true;
				}
			}
			return false;
		}
	}
	
	/// <summary>
	/// Current popup that's open.
	/// </summary>
	static public GameObject CurrentPopup {
		get { 
			if (stack.Count > 0) return stack.Peek();
			return null;
		}
	}
	
	static public PopupIdentifier.PopupType CurrentPopupType {
		get { 
			GameObject currentPopup = CurrentPopup;
			if (currentPopup == null)
				return PopupIdentifier.PopupType.Unknown;
			PopupIdentifier popup = currentPopup.GetComponent<PopupIdentifier>();
			if (popup == null)
				return PopupIdentifier.PopupType.Unknown;
			return popup.popupType;
		}
	}
	
	private void OnLevelWasLoaded() {
		UpdateStack(false);
	}
	
	/// <summary>
	/// Before we get started, maybe do some cleaning.
	/// </summary>
	void OnEnable() {
		Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
		// Since we probably already have stuff in stack, better to recheck it
		if (cam != null) {
			UpdateStack(false);
		}
			
		Messenger.AddListener("ClosePopup", OnClose);
		Messenger.AddListener<string, int>("ShowMessage", OnShowMessage);
		Messenger.AddListener<Callback>("OnMessageDiscard", OnConfirmMessageDiscard);
		if (shaderSimple) {
			shaderSimple.SetActive(false);
		}
		if (shaderGrid) {
			shaderGrid.SetActive(false);
		}
		if (_instance == this) {
			Application.RegisterLogCallback(LogHandler);
		}
	}

	void OnDisable() {
		Messenger.RemoveListener("ClosePopup", OnClose);
		Messenger.RemoveListener<string, int>("ShowMessage", OnShowMessage);
		Messenger.RemoveListener<Callback>("OnMessageDiscard", OnConfirmMessageDiscard);
		if (_instance == this) {
			stack.Clear();
		}
		if (shaderSimple) {
			shaderSimple.SetActive(false);
		}
		if (shaderGrid) {
			shaderGrid.SetActive(false);
		}
		if (_instance == this) {
			Application.RegisterLogCallback(null);
			Application.RegisterLogCallbackThreaded(null);
		}
	}
	
	/// <summary>
	/// New popup is open, update background shades, etc. accordingly.
	/// This is the method that does the heavy lifting.
	/// </summary>
	private void UpdateStack(bool init) {
		bool open = popupsOpen;
			
		UpdateBackground(open);
		
		int depth = 2000;
		int tenDepth = 10;
		UIPanel simpleShaderUIPanel = UIPanel.Find(shaderSimple.transform, true);
		UIPanel gridShaderUIPanel = UIPanel.Find(shaderGrid.transform, true);
		simpleShaderUIPanel.depth = depth + stack.Count * tenDepth - 1;
		gridShaderUIPanel.depth = depth + stack.Count * tenDepth - 1;
		
		if (stack.Count > 0) {
			GameObject popup = stack.Peek();
			if (init) {
				UIPanel[] children = popup.GetComponentsInChildren<UIPanel>(true);
				int deltaDepth = popup.GetComponent<Popup>().depthCounter;
				if (children.Length == 0) {
					UIPanel panel = popup.AddComponent<UIPanel>();
					panel.depth = depth + deltaDepth * tenDepth;
				}
				else {
					foreach (UIPanel p in children) {
						p.depth = depth + deltaDepth * tenDepth + p.depth;
					}
				}
			}		
			/// Show popup if so far hidden
			if (!popup.activeInHierarchy) {
				popup.SetActive(true);
			}
			/// Hide popup if it's should be under background
			if (!popup.GetComponent<Popup>().useSimpleShader && ShaderAnimationIsAnimating) {
				popup.SetActive(false);
			}
			shaderSimple.GetComponent<UIButtonMessage>().enabled = popup.GetComponent<Popup>().freeToClose;
			
		}
	}
	
	/// <summary>
	/// Update the background color (grey-out) based on if any popups are open or not.
	/// </summary>
	private void UpdateBackground(bool open) {
		if (open) {
			if (shaderSimple.activeInHierarchy && 
				!shaderSimple.GetComponent<TweenColor>().enabled && 
				!CurrentPopup.GetComponent<Popup>().useSimpleShader) {
				shaderSimple.SetActive(false);
			}
			if (shaderSimple.activeInHierarchy && !shaderSimple.GetComponent<TweenColor>().enabled || shaderGrid.activeInHierarchy && CurrentPopup != null) {
				return;
			}
			
			TweenColor.Begin(shaderSimple, 0.3f, new Color(0f,0f,0f,0.5f));
			
			if (shaderSimple.GetComponent<TweenColor>() != null) {
				EventDelegate.Remove(shaderSimple.GetComponent<TweenColor>().onFinished, HideShader);
			}
			
			if (CurrentPopup != null && CurrentPopup.GetComponent<Popup>().useSimpleShader) {
				shaderSimple.SetActive(open);
		        if (shaderGrid.activeInHierarchy) {
		        	float longestDuration = ShadeTweenPositionWithAnimation(false);
					Invoke("IM_DeactivateGridShader", longestDuration + 0.01f);
		        }
	        } else if (CurrentPopup != null) {
				shaderGrid.SetActive(open);
				HideShader();
				CancelInvoke("IM_DeactivateGridShader");
				float longestDuration = ShadeTweenPositionWithAnimation(true);
				Invoke("IM_ShowPopup", longestDuration + 0.01f);
			}
		} else {
			if (shaderSimple.activeInHierarchy) {
				TweenColor.Begin(shaderSimple, 0.3f, new Color(0f,0f,0f,0f));
				if (shaderSimple.GetComponent<TweenColor>() != null) {
					EventDelegate.Add(shaderSimple.GetComponent<TweenColor>().onFinished, HideShader, true);
				}
			}
			if (shaderGrid.activeInHierarchy && !IsInvoking("IM_DeactivateGridShader")) {
				float longestDuration = ShadeTweenPositionWithAnimation(false);
				Invoke("IM_DeactivateGridShader", longestDuration + 0.01f);
			}
		}
	}
	
	void IM_DeactivateGridShader() {
		if (shaderGrid.activeInHierarchy) {
			shaderGrid.SetActive(false);
		}
	}
	
	void IM_ShowPopup() {
		if (stack.Count > 0) {
			// In case something was forced to destroy
			stack.Peek().gameObject.SetActive(true);
		}
	}
	
	private bool ShaderAnimationIsAnimating {
		get {
			bool result = false;
			for (int i = 0; i < shaderGrid.transform.childCount; i++) {
				TweenPosition tween = shaderGrid.transform.GetChild(i).gameObject.GetComponent<TweenPosition>();
				if (tween == null) {
					tween = shaderGrid.transform.GetChild(i).gameObject.GetComponentInChildren<TweenPosition>();
				}
				if (tween != null && tween.enabled) {
					result = true;
				}
			}
			return result;
		}
	}
	
	private float ShadeTweenPositionWithAnimation (bool animation) {
		float longestDuration = 0f;
		for (int i = 0; i < shaderGrid.transform.childCount; i++) {
			TweenPosition[] tweens = shaderGrid.transform.GetChild(i).gameObject.GetComponents<TweenPosition>();
			if (tweens == null || tweens.Length == 0) {
				tweens = shaderGrid.transform.GetChild(i).gameObject.GetComponentsInChildren<TweenPosition>();
			}
			if (tweens != null && tweens.Length > 0) {
				foreach (TweenPosition tween in tweens) {
					ShadeTweeningValues script = tween.gameObject.GetComponent<ShadeTweeningValues>();
					Vector3 tweenTo = animation ? script.closeValue : script.openValue;
					TweenPosition.Begin(tween.gameObject, tween.duration, tweenTo);
					longestDuration = Mathf.Max(tween.duration, longestDuration);
				}
			}
		}
		return longestDuration;
	}
	
	void HideShader () {
		shaderSimple.SetActive(false);
	}
	
	#region Close
		/// <summary>
		/// Close (peek) the popup from the stack.
		/// </summary>
		public void OnClose() {
			if (popupsOpen) {
				GameObject obj = stack.Pop();
				if (obj.GetComponent<Popup>().isBubbling) {
					Destroy(obj);
					while (stack.Count > 0) {
						obj = stack.Peek();
						if (obj.GetComponent<Popup>().stopBubble) {
							obj.SetActive(true);
							break;
						} else {
							stack.Pop();
							Destroy(obj);
						}
					}
				} else {
					Destroy(obj);
				}
				UpdateStack(false);
			}
		}
		
		private void SM_ClosePopup() {
			if (popupsOpen) {
				stack.Peek().SendMessage("SM_ClosePopup");
			}
		}
	#endregion

	#region Open
		/// <summary>
		/// Open a popup.
		/// </summary>
		/// <param name='popup'>
		/// GameObject to open.
		/// </param>
		public void OpenPopup(GameObject popup) {
			OpenPopup(popup, PopupIdentifier.PopupType.Unknown);
		}
		/// <summary>
		/// Open a popup.
		/// </summary>
		/// <param name='popup'>
		/// GameObject to open.
		/// </param>
		public void OpenPopup(GameObject popup, PopupIdentifier.PopupType type) {
			if (popup.GetComponent<SlidingPopupForStack>() != null || !popup.GetComponent<Popup>().useSimpleShader) {
				OpenPopupNoPosition (popup, type);
			} else {
				OpenPopupTweenPosition (popup, Vector3.zero, type);
			}
		}
		/// <summary>
		/// This version is used when opening popups directly from external code.
		/// </summary>
		public void OpenPopupNoTween(GameObject popup) {
			OpenPopupNoPosition (popup);
	    }
	    
		private void OpenPopupTweenPosition(GameObject popup, Vector3 position)	{
			OpenPopupTweenPosition (popup, position, PopupIdentifier.PopupType.Unknown);
		}
		private void OpenPopupTweenPosition(GameObject popup, Vector3 position, PopupIdentifier.PopupType type)	{
			OpenPopupNoPosition(popup, type);
			popup.transform.localScale = Vector3.one * 0.001f;
			
			Vector3 posDefault = popup.transform.localPosition;
			popup.transform.localPosition = new Vector3(position.x, position.y, posDefault.z);
			
			TweenScale.Begin(popup.gameObject, 0.15f, new Vector3(1, 1, 1));
			TweenPosition.Begin(popup.gameObject, 0.15f, posDefault);
		}
		
		private void OpenPopupNoPosition(GameObject popup)
	    {
			OpenPopupNoPosition (popup, PopupIdentifier.PopupType.Unknown);
		}
		
		private void OpenPopupNoPosition(GameObject popup, PopupIdentifier.PopupType type)
	    {
			PopupIdentifier popTypeID = popup.GetComponent<PopupIdentifier>();
			if (popTypeID == null)	{
				popTypeID = popup.AddComponent<PopupIdentifier>();
				popTypeID.popupType = type;
			}
			GameObject previousPopup = null;
			if (popupsOpen) {
				previousPopup = stack.Peek();
			}
			AddPopupToStackWithDepthCounter(popup);
			UpdateStack(true);
			if (popup.GetComponent<Popup>().isBubbling && previousPopup != null) {
				previousPopup.SetActive(false);
			}
	    }
	    
	    /// <summary>
	    /// Do not (!) use this method to open any popups. This method need to be called to set depth.
	    /// </summary>
	    /// <param name='popup'>
	    /// Popup.
	    /// </param>
 	    public void AddPopupToStackWithDepthCounter(GameObject popup) {
			int depth = 0;
			if (stack.Count > 0) {
				depth = stack.Peek().GetComponent<Popup>().depthCounter;
			}
			popup.GetComponent<Popup>().depthCounter = depth + 1;
			stack.Push(popup);
		}
	    
	    /// <summary>
	    /// This version is used when opening popups directly from external code.
	    /// </summary>
		public void OpenPopup(GameObject popup, bool animation, Vector3 pos)
		{
			if (animation) {
				OpenPopupTweenPosition(popup, pos);
			} else {
				OpenPopup(popup);
			}
		}
	
	    /// <summary>
	    /// Opens the popup.
	    /// </summary>
	    /// <param name='popup'>
	    /// Popup.
	    /// </param>
	    /// <param name='closeCallback'>
	    /// What to do when the popup backs out (usually the back button).
	    /// </param>
	    /// <param name='choice1Callback'>
	    /// What happens with the 1st (positive) option in the popup.
	    /// </param>
	    /// <param name='choice2Callback'>
	    /// What happens with the 2nd (negative) option in the popup.
	    /// </param>
	    public void OpenPopup(GameObject popup, Callback closeCallback, Callback choice1Callback, Callback choice2Callback)	    {
	        Popup scrpt = popup.GetComponent<Popup>();
	        scrpt.onCancel = closeCallback;
	        scrpt.onChoice1 = choice1Callback;
	        scrpt.onChoice2 = choice2Callback;
	        OpenPopup(popup);
		}
		
		/// <summary>
		/// Should only be called by the Request class.
		/// </summary>
		/// <param name='r'>
		/// R.
		/// </param>
		public void OpenBlockerForRequest(Request r) {
			if (CurrentPopupType == PopupIdentifier.PopupType.Crash) {
				return;
			}
			if (string.IsNullOrEmpty(r.blockerMessage)) {
				return;
			}
			string message = r.blockerMessage;
			GameObject go = (GameObject)Instantiate(blocker);
			RequestBlocker b = NGUITools.AddMissingComponent<RequestBlocker>(go);
			
			b.request = r;
			go.GetComponentInChildren<UILabel>().text = Localization.Localize(message);
			
			Instance.OpenPopupNoPosition(go);
		}
		
		/// <summary>
		/// Should only be called by the Request class.
		/// </summary>
		/// <param name='r'>
		/// R.
		/// </param>
		public void CloseBlockerForRequest(Request r) {
			Stack<GameObject> newStack = new Stack<GameObject>();
			while (popupsOpen) {
				GameObject obj = stack.Pop();
				RequestBlocker rb = obj.GetComponent<RequestBlocker>();
				if (rb != null && rb.request == r) {
					Destroy(obj);
				} else {
					newStack.Push(obj);
				}
			}
			
			stack = new Stack<GameObject>(newStack);
			
			if (popupsOpen && !stack.Peek().activeSelf) {
				stack.Peek().SetActive(true);
			}
			UpdateStack(false);
		}
		
		public void CloseConnectingPopup(PopupIdentifier.PopupType type) {
			Stack<GameObject> newStack = new Stack<GameObject>();
			while (popupsOpen) {
				GameObject obj = stack.Pop();
				PopupIdentifier popTypeID = obj.GetComponent<PopupIdentifier>();
				if (popTypeID != null && popTypeID.popupType == type) {
					Destroy(obj);
				} else {
					newStack.Push(obj);
				}
			}
			
			stack = new Stack<GameObject>(newStack);
			
			if (popupsOpen && !stack.Peek().activeSelf) {
				stack.Peek().SetActive(true);
			}
			UpdateStack(false);
		}
		
		public void OpenBlocker(string message) {
			GameObject go = (GameObject)Instantiate(blocker);
			go.GetComponentInChildren<UILabel>().text = Localization.Localize(message);
			
			Instance.OpenPopupNoPosition(go);
		}
		
		public void CloseBlocker(GameObject obj) {
			Stack<GameObject> newStack = new Stack<GameObject>();
			while (popupsOpen) {
				GameObject o = stack.Pop();
				if (o != null && o == obj) {
					 Destroy(o);
				} else {
					newStack.Push(o);
				}
			}
			
			stack = new Stack<GameObject>(newStack);
			
			if (popupsOpen && !stack.Peek().activeSelf) {
				stack.Peek().SetActive(true);
			}
			UpdateStack(false);
		}
		
		public void OnShowMessage(string message) {
			OnShowMessage(message, 0);
		}
		
		public void OnShowMessage(string message, int errorCode) {
			GameObject go = (GameObject)Instantiate(this.message);
			
			go.GetComponentInChildren<UILabel>().text = Localization.Localize(message);
			
			if (errorCode != 0) {
				Transform errorTransform = go.transform.Find("Popup/ErrorCode");
				if (errorTransform != null) {
					errorTransform.GetComponent<UILabel>().text = "Code: " + errorCode.ToString();
				}
			}
			
			Instance.OpenPopup(go);
		}
		
		public void OnShowMessage(string message, Callback okCallback) {
			GameObject go = (GameObject)Instantiate(this.message);
			
			go.GetComponentInChildren<UILabel>().text = Localization.Localize(message);
			
			go.GetComponent<Popup>().onCancel = okCallback;
			
			Instance.OpenPopup(go);
		}
		
		//Same as above but added the ability to turn off the shader. Unsure if there is a better way to do this but needed for title screen
		public void OnShowMessage(string message, Callback okCallback, bool shader) {
			OnShowMessage(message,okCallback);
			if (shader == false) {
				shaderSimple.GetComponent<TweenColor>().enabled = false;
				shaderSimple.GetComponent<UISprite>().color = new Color(0f,0f,0f,0f);
			}
		}
		
		public void OnConfirmMessage(string message, Callback cancelCallback, Callback yesCallback) {
			OnConfirmMessage(null, message, null, null, cancelCallback, yesCallback);
		}
		
		public void OnConfirmMessage(string title, string message, Callback cancelCallback, Callback yesCallback) {
			OnConfirmMessage(title, message, null, null, cancelCallback, yesCallback);
		}
		
		public void OnConfirmMessage(string message, string no, string yes, Callback cancelCallback, Callback yesCallback) {
			OnConfirmMessage(null, message, no, yes, cancelCallback, yesCallback);
		}
		
		public void OnConfirmMessage(string title, string message, string no, string yes, Callback cancelCallback, Callback yesCallback) {
			OnConfirmMessage(title, message, no, yes, cancelCallback, yesCallback, true);
		}
		
		public void OnConfirmMessage(string title, string message, string no, string yes, Callback cancelCallback, Callback yesCallback, bool LocalizeTexts) {
			GameObject go = (GameObject)Instantiate(confirmSimple);
			ConfirmPopup pop = go.GetComponent<ConfirmPopup>();
			pop.LocalizeTexts = LocalizeTexts;
			pop.onCancel = cancelCallback;
			pop.onChoice1 = yesCallback;
			pop.title = title;
			pop.text = message;
			pop.txtCancel = no;
			pop.txtYes = yes;
			
			Instance.OpenPopup(go);
		}
		
		public void OnAlert(string title, string message, Callback yesCallback, string yes) {
			GameObject go = (GameObject)Instantiate(alert);
			ConfirmPopup pop = go.GetComponent<ConfirmPopup>();
			pop.onChoice1 = yesCallback;
			pop.title = title;
			pop.text = message;
			pop.txtYes = yes;
			
			Instance.OpenPopup(go);
		}
		
		public void OnConfirmMessage(string message, Callback cancelCallback, Callback yesCallback, float lifetime) {
			OnConfirmMessage(null, message, null, null, cancelCallback, yesCallback, lifetime);
		}
		
		public void OnConfirmMessage(string title, string message, Callback cancelCallback, Callback yesCallback, float lifetime) {
			OnConfirmMessage(title, message, null, null, cancelCallback, yesCallback, lifetime);
		}
		
		public void OnConfirmMessage(string message, string no, string yes, Callback cancelCallback, Callback yesCallback, float lifetime) {
			OnConfirmMessage(null, message, no, yes, cancelCallback, yesCallback, lifetime);
		}
		
		public void OnConfirmMessage(string title, string message, string no, string yes, Callback cancelCallback, Callback yesCallback, float lifetime) {
			GameObject go = (GameObject)Instantiate(confirmTimer);
			ConfirmPopup pop = go.GetComponent<ConfirmPopup>();
			pop.onCancel = cancelCallback;
			pop.onChoice1 = yesCallback;
			pop.title = title;
			pop.text = message;
			pop.txtCancel = no;
			pop.txtYes = yes;
			pop.Lifetime = lifetime;
			pop.stopBubble = true;
			
			Instance.OpenPopup(go);
		}
	#endregion

	private void OnConfirmMessageDiscard(Callback callbackNoChanges)
	{
		if (CurrentPopupType == PopupIdentifier.PopupType.Crash) {
			return;
		}
		if (popupsOpen) {
			Popup popupScript = stack.Peek().GetComponent<Popup>();
			if (popupScript.onCancel != null) {
				Callback onCancelOld = popupScript.onCancel;
				popupScript.onCancel = () => {
				onCancelOld();
				callbackNoChanges();
				};
			} else {
				popupScript.onCancel = () =>
				{
					OnClose();
					callbackNoChanges();
				};
			}
		} else {
			DebugUtils.SendExceptionReport("OnClose while no popup exist at all");
		}
	}
	
	private void Update() {
		if (Input.GetKeyDown(KeyCode.Escape))
        {
			if (GameController.Instance != null) {
				if (!popupsOpen) {
					if (GameController.gameMode == GameMode.Online && GameController.onlineGameMode == OnlineGameMode.Blitz && GameController.Instance.CurrentGameState == GameState.Playing) {
						if (!quitPopupIsBubbled) {
							GameObject currentConfirmSimple = Instance.confirmSimple;
							Instance.confirmSimple = HUD.Instance.confirmRevers;
							Instance.OnConfirmMessage("const_DoYouWantToResign", "btn_Play", "btn_Resign", () => ResetBubbleFlag(), () => ResignFromBlitz());
							Instance.confirmSimple = currentConfirmSimple;
							
							quitPopupIsBubbled = true;
						}
						return;
					} else {
						Messenger.Broadcast("SM_Exit");
					}
				}
				return;
			} else {
				if (!quitPopupIsBubbled) {
					if (GlobalController.Instance.viewPath.Count > 0 && GlobalController.Instance.viewPath.Peek().type == ViewType.Splash) {
						if (popupsOpen && !stack.Peek().GetComponent<Popup>().freeToClose) {
							return;
						}
						Instance.OnConfirmMessage("const_QuitApplication", () => ResetBubbleFlag(), () => QuitGame());
						quitPopupIsBubbled = true;
						return;
					}
				}
				
				Messenger.Broadcast("OnAndroidBack");
			}
			
        }
	}
	
	void ResetBubbleFlag() {
		quitPopupIsBubbled = false;
	}
	
	void QuitGame() {
		StartCoroutine(SC_LeaveGame());
	}
	
	IEnumerator SC_LeaveGame() {
		quitPopupIsBubbled = false;
		Instance.OnClose();
		yield return new WaitForSeconds(0.3f);
		Application.Quit();
	}
	
	private void OnCrash() {
		if (CurrentPopupType == PopupIdentifier.PopupType.Crash) {
			return;
		}
		GameObject go = (GameObject)Instantiate(confirmSimple);
		ConfirmPopup pop = go.GetComponent<ConfirmPopup>();
		pop.onCancel = () => QuitGame();
		pop.onChoice1 = () => QuitGame();
		pop.title = null;
		pop.text = "error_AppCrash";
		pop.txtCancel = null;
		pop.txtYes = null;
		
		Instance.OpenPopup(go, PopupIdentifier.PopupType.Crash);
	}
	
	private void LogHandler(string condition, string stackTrace, LogType type) {
		if (type == LogType.Exception)
		{
			OnCrash();
		}
		if (type == LogType.Exception) {
			NetworkController.ReportException(condition, stackTrace, type.ToString());
#if (UNITY_ANDROID && RELEASE_BUILD) || (UNITY_IPHONE && RELEASE_BUILD)
			FlurryController.SendExceptionReport(condition, stackTrace, type);
#endif
		}
	}
	
	private void ResignFromBlitz()
	{
		GameController.Instance.Surrender();
		quitPopupIsBubbled = false;
	}

	#region Names other screens use for the methods above

		/// <summary>
		/// Closes every open popup.
		/// </summary>
		public void CloseAll() {
			while (popupsOpen) {
				Destroy(stack.Pop());
			}
			UpdateStack(false);
		}

		/// <summary>
		/// Opens the popup only when no other popup is open; otherwise the popup is dropped.
		/// </summary>
		public void ShowPopupIfOthersNotDisplayed(GameObject popup) {
			if (popupsOpen) {
				Destroy(popup);
			} else {
				OpenPopup(popup);
			}
		}
	#endregion
}
