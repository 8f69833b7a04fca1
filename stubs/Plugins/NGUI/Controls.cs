// Replaces NGUI (UI toolkit) for this project: input and controls (UICamera, buttons, UIToggle, UIInput, bars, UIEventTrigger, UIDragObject).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The UI event state. Events reach objects as messages (OnClick, OnPress, OnHover, OnDrag...);
/// the touch being handled is currentTouch.
/// </summary>
public class UICamera : MonoBehaviour
{
	public enum ClickNotification { None, Always, BasedOnDelta }

	public class MouseOrTouch
	{
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float clickTime = 0f;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool dragStarted = false;
	}

	public static List<UICamera> list = new List<UICamera>();
	public static MouseOrTouch currentTouch;
	public static RaycastHit lastHit;
	public static GameObject hoveredObject;
	public static GameObject fallThrough;
	public static float pressAndHoldTime = 1f;

	public Camera cachedCamera { get { return GetComponent<Camera>(); } }

	public static Camera mainCamera
	{
		get
		{
			foreach (UICamera ui in list)
				if (ui != null && ui.cachedCamera != null) return ui.cachedCamera;
			return Camera.main;
		}
	}

	void Awake () { if (!list.Contains(this)) list.Add(this); }
	void OnDestroy () { list.Remove(this); }

	public static bool IsHighlighted (GameObject go) { return go != null && hoveredObject == go; }

	public static UICamera FindCameraForLayer (int layer)
	{
		int mask = 1 << layer;
		foreach (UICamera ui in list)
			if (ui != null && ui.cachedCamera != null && (ui.cachedCamera.cullingMask & mask) != 0) return ui;
		return null;
	}

	// Sends an event message to the object (and nothing when it is inactive).
	public static void Notify (GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (obj == null) go.SendMessage(funcName, SendMessageOptions.DontRequireReceiver);
		else go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// Delivers a tap on the object as the event system does: press, release, then click unless a
	// handler turned the click off; clickTime is the time of that click (for double-click checks).
	public static void Click (GameObject go)
	{
		// The tap lands on the collider under it: the object's own, else its nearest parent's (a board's tile
		// has none, the board has); the hit point is where the object is.
		Collider hit = null;
		for (Transform t = go.transform; hit == null && t != null; t = t.parent) hit = t.GetComponent<Collider>();
		lastHit = new RaycastHit { point = go.transform.position, collider = hit };
		if (hit != null) go = hit.gameObject;
		if (currentTouch == null) currentTouch = new MouseOrTouch();
		MouseOrTouch touch = currentTouch;
		touch.current = go;
		touch.pressed = go;
		touch.dragged = null;
		touch.dragStarted = false;
		touch.clickNotification = ClickNotification.Always;
		Notify(go, "OnPress", true);
		UnityEngine.Internal.Mouse.Release(0);
		Notify(go, "OnPress", false);
		if (touch.clickNotification != ClickNotification.None)
		{
			Notify(go, "OnClick", null);
			touch.clickTime = Time.realtimeSinceStartup;
		}
		touch.pressed = null;
	}

	// Nothing is drawn, so there are no colliders on screen to hit.
	public static bool Raycast (Vector3 inPos, out RaycastHit hit)
	{
		hit = lastHit;
		return false;
	}
}

/// <summary>Tints its tween target on hover and press and runs onClick when clicked.</summary>
public class UIButton : MonoBehaviour
{
	public static UIButton current;

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	Color mDefaultColor;
	bool mInitDone = false;

	// Off: the button ignores hover, press and click and shows disabledColor.
	public bool isEnabled
	{
		get { return enabled; }
		set { Init(); enabled = value; UpdateColor(value ? mDefaultColor : disabledColor); }
	}

	void Init ()
	{
		if (mInitDone) return;
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget widget = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = widget != null ? widget.color : Color.white;
	}

	protected virtual void Awake () { Init(); }

	void UpdateColor (Color color)
	{
		Init();
		if (tweenTarget != null && tweenTarget.GetComponent<UIWidget>() != null) TweenColor.Begin(tweenTarget, duration, color);
	}

	protected virtual void OnHover (bool isOver)
	{
		if (enabled) UpdateColor(isOver ? hover : mDefaultColor);
	}

	protected virtual void OnPress (bool isPressed)
	{
		if (enabled) UpdateColor(isPressed ? pressed : (UICamera.IsHighlighted(gameObject) ? hover : mDefaultColor));
	}

	protected virtual void OnClick ()
	{
		if (!enabled) return;
		UIButton before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}
}

/// <summary>
/// Sends functionName (with this object as the argument) to target, or to this object when no
/// target is set, on the chosen event. limitClickTime (the game's addition): a click is not sent
/// when the press lasted as long as a press-and-hold.
/// </summary>
public class UIButtonMessage : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease, OnDoubleClick, OnPressAndHold }

	public GameObject target;
	public string functionName;
	public Trigger trigger = Trigger.OnClick;
	public bool includeChildren = false;
	public bool limitClickTime = false;

	float mPressTime = -1f;
	bool mHoldSent = false;

	void OnHover (bool isOver)
	{
		if (!enabled) return;
		if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Send();
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		if (isPressed) { mPressTime = Time.realtimeSinceStartup; mHoldSent = false; }
		else if (trigger != Trigger.OnClick) mPressTime = -1f;
		if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Send();
	}

	void Update ()
	{
		if (trigger != Trigger.OnPressAndHold || mPressTime < 0f || mHoldSent) return;
		if (Time.realtimeSinceStartup - mPressTime >= UICamera.pressAndHoldTime) { mHoldSent = true; mPressTime = -1f; Send(); }
	}

	void OnClick ()
	{
		if (!enabled || trigger != Trigger.OnClick) return;
		bool held = mPressTime >= 0f && Time.realtimeSinceStartup - mPressTime >= UICamera.pressAndHoldTime;
		mPressTime = -1f;
		if (limitClickTime && held) return;
		Send();
	}

	void OnDoubleClick ()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Send();
	}

	void Send ()
	{
		if (string.IsNullOrEmpty(functionName)) return;
		GameObject receiver = target != null ? target : gameObject;
		if (includeChildren)
		{
			foreach (Transform t in receiver.GetComponentsInChildren<Transform>())
				t.gameObject.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
		}
		else receiver.SendMessage(functionName, gameObject, SendMessageOptions.DontRequireReceiver);
	}
}

/// <summary>
/// Plays a clip on the chosen event (NGUI 2 name; nothing under a newer name stands for it in the
/// game's files).
/// </summary>
public class UIButtonSound : MonoBehaviour
{
	public enum Trigger { OnClick, OnMouseOver, OnMouseOut, OnPress, OnRelease }

	public AudioClip audioClip;
	public Trigger trigger = Trigger.OnClick;
	public float volume = 1f;
	public float pitch = 1f;

	void OnHover (bool isOver) { if ((isOver && trigger == Trigger.OnMouseOver) || (!isOver && trigger == Trigger.OnMouseOut)) Play(); }
	void OnPress (bool isPressed) { if ((isPressed && trigger == Trigger.OnPress) || (!isPressed && trigger == Trigger.OnRelease)) Play(); }
	void OnClick () { if (trigger == Trigger.OnClick) Play(); }

	void Play ()
	{
		if (!enabled || audioClip == null) return;
		AudioSource source = NGUITools.AddMissingComponent<AudioSource>(gameObject);
		source.clip = audioClip;
		source.volume = volume;
		source.pitch = pitch;
		source.Play();
	}
}

/// <summary>Scales its target up on hover and press.</summary>
public class UIButtonScale : MonoBehaviour
{
	public Transform tweenTarget;
	public Vector3 hover = new Vector3(1.1f, 1.1f, 1.1f);
	public Vector3 pressed = new Vector3(1.05f, 1.05f, 1.05f);
	public float duration = 0.2f;

	Vector3 mScale;
	bool mStarted = false;

	void Start ()
	{
		if (mStarted) return;
		mStarted = true;
		if (tweenTarget == null) tweenTarget = transform;
		mScale = tweenTarget.localScale;
	}

	void OnDisable ()
	{
		if (mStarted && tweenTarget != null)
		{
			TweenScale tc = tweenTarget.GetComponent<TweenScale>();
			if (tc != null) { tc.value = mScale; tc.enabled = false; }
		}
	}

	void OnPress (bool isPressed)
	{
		if (!enabled) return;
		Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isPressed ? Vector3.Scale(mScale, pressed) : (UICamera.IsHighlighted(gameObject) ? Vector3.Scale(mScale, hover) : mScale)).method = UITweener.Method.EaseInOut;
	}

	void OnHover (bool isOver)
	{
		if (!enabled) return;
		Start();
		TweenScale.Begin(tweenTarget.gameObject, duration, isOver ? Vector3.Scale(mScale, hover) : mScale).method = UITweener.Method.EaseInOut;
	}
}

/// <summary>
/// An on/off control. Toggles sharing a non-zero group act as radio buttons; optionCanBeNone lets
/// the last one of a group go off. A change, and the starting state at Start, shows or hides
/// activeSprite and runs onChange with current set to the toggle.
/// </summary>
public class UIToggle : MonoBehaviour
{
	public static BetterList<UIToggle> list = new BetterList<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone || !mIsActive) Set(value);
		}
	}

	void OnEnable () { if (!list.Contains(this)) list.Add(this); }
	void OnDisable () { list.Remove(this); }

	void Start ()
	{
		mStarted = true;
		mIsActive = !startsActive;
		Set(startsActive);
	}

	void OnClick ()
	{
		if (enabled) value = !value;
	}

	void Set (bool state)
	{
		if (!mStarted) { startsActive = state; return; }
		if (mIsActive == state) return;

		if (group != 0 && state)
		{
			for (int i = 0; i < list.size; )
			{
				UIToggle other = list[i];
				if (other != null && other != this && other.group == group) other.Set(false);
				if (list.size > i && list[i] != other) continue;
				++i;
			}
		}

		mIsActive = state;
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;

		UIToggle before = current;
		current = this;
		EventDelegate.Execute(onChange);
		current = before;
	}
}

/// <summary>
/// A text field: value is shown in label (defaultText while empty and not selected); a change runs
/// onChange with current set. Typed characters pass through onValidate.
/// </summary>
public class UIInput : MonoBehaviour
{
	public delegate char OnValidate (string text, int charIndex, char addedChar);

	public static UIInput current;

	[SerializeField] UILabel mLabel;
	public OnValidate onValidate;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] string mValue = "";
	string mDefaultText = null;

	// The label that shows the text; a blank label child stands in when the scene gave none.
	public UILabel label
	{
		get
		{
			if (mLabel == null)
			{
				mLabel = GetComponentInChildren<UILabel>();
				if (mLabel == null) mLabel = NGUITools.AddWidget<UILabel>(gameObject);
			}
			return mLabel;
		}
		set { mLabel = value; UpdateLabel(); }
	}
	bool mSelected = false;

	public string defaultText
	{
		get { if (mDefaultText == null) mDefaultText = label.text; return mDefaultText; }
		set { mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { return mValue; }
		set
		{
			if (value == null) value = "";
			if (mValue == value) { UpdateLabel(); return; }
			mValue = value;
			UpdateLabel();
			UIInput before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public bool isSelected
	{
		get { return mSelected; }
		set { mSelected = value; UpdateLabel(); }
	}

	void Start () { if (mDefaultText == null) mDefaultText = label.text; UpdateLabel(); }

	// Adds typed text one character at a time through onValidate (a zero character is refused).
	public void Insert (string text)
	{
		string result = mValue;
		foreach (char ch in text)
		{
			char c = onValidate != null ? onValidate(result, result.Length, ch) : ch;
			if (c != 0) result += c;
		}
		value = result;
	}

	void UpdateLabel ()
	{
		label.text = string.IsNullOrEmpty(mValue) && !mSelected ? (mDefaultText ?? "") : mValue;
	}
}

/// <summary>A 0..1 bar: value drives the foreground widget (sprite fill or width) and runs onChange.</summary>
public class UIProgressBar : MonoBehaviour
{
	public static UIProgressBar current;

	[SerializeField] UIWidget mForeground;
	public UIWidget backgroundWidget;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] float mValue = 1f;
	int mFullWidth = -1;

	// The widget that shows the value; a blank sprite child stands in when the scene gave none.
	public UIWidget foregroundWidget
	{
		get
		{
			if (mForeground == null)
			{
				foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true))
					if (w != backgroundWidget) { mForeground = w; break; }
				if (mForeground == null) { mForeground = NGUITools.AddWidget<UISprite>(gameObject); mForeground.name = "Foreground"; }
			}
			return mForeground;
		}
		set { mForeground = value; }
	}

	public float value
	{
		get { return mValue; }
		set
		{
			float v = Mathf.Clamp01(value);
			if (mValue == v) return;
			mValue = v;
			ForceUpdate();
			UIProgressBar before = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = before;
		}
	}

	public float alpha
	{
		get { return foregroundWidget.alpha; }
		set
		{
			foregroundWidget.alpha = value;
			if (backgroundWidget != null) backgroundWidget.alpha = value;
		}
	}

	public void ForceUpdate ()
	{
		UISprite sprite = foregroundWidget as UISprite;
		if (sprite != null && sprite.fillAmount < 1f) { sprite.fillAmount = mValue; return; }
		if (mFullWidth < 0) mFullWidth = foregroundWidget.width;
		foregroundWidget.width = Mathf.Max(2, Mathf.RoundToInt(mFullWidth * mValue));
	}
}

public class UISlider : UIProgressBar { }

public class UIScrollBar : UIProgressBar { }

/// <summary>Runs onClick when this object is clicked.</summary>
public class UIEventTrigger : MonoBehaviour
{
	public static UIEventTrigger current;

	public List<EventDelegate> onClick = new List<EventDelegate>();

	void OnClick ()
	{
		if (!enabled) return;
		UIEventTrigger before = current;
		current = this;
		EventDelegate.Execute(onClick);
		current = before;
	}
}

/// <summary>Moves its target (this object when none) by the drag.</summary>
public class UIDragObject : MonoBehaviour
{
	public Transform target;
	public Vector3 scale = new Vector3(1f, 1f, 0f);

	void OnDrag (Vector2 delta)
	{
		if (!enabled) return;
		Transform t = target != null ? target : transform;
		t.localPosition += Vector3.Scale(new Vector3(delta.x, delta.y, 0f), scale);
	}
}
