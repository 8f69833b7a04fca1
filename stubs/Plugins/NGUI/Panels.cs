// Replaces NGUI (UI toolkit) for this project: panels, scroll views and layout (UIPanel, UIRoot, UIScrollView, UIGrid, UITable, UICenterOnChild, UIAnchor, UIFollowTarget).
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Groups the widgets under it: depth, alpha, render queue and an optional clip rectangle
/// (baseClipRegion: centre x, y and size z, w in local space, moved by clipOffset).
/// </summary>
public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }
	public delegate void OnChangeDelegate ();

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	public OnChangeDelegate onChange;

	[SerializeField] int mDepth = 0;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] Vector4 mClipRange = Vector4.zero;
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public int depth { get { return mDepth; } set { mDepth = value; } }
	public override float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }
	public UIRoot root { get { return NGUITools.FindInParents<UIRoot>(gameObject); } }

	public bool hasClipping { get { return mClipRange.z > 0f && mClipRange.w > 0f; } }

	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	public Vector2 clipOffset { get { return mClipOffset; } set { mClipOffset = value; } }

	// The clip rectangle with its offset applied.
	public Vector4 clipRange
	{
		get { return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w); }
		set { mClipRange = new Vector4(value.x - mClipOffset.x, value.y - mClipOffset.y, value.z, value.w); }
	}

	// What the panel shows: the clip rectangle, or the screen when it does not clip.
	public Vector4 finalClipRegion
	{
		get
		{
			if (hasClipping) return clipRange;
			Vector2 size = GetViewSize();
			return new Vector4(mClipOffset.x, mClipOffset.y, size.x, size.y);
		}
	}

	public Vector2 GetViewSize ()
	{
		if (hasClipping) return new Vector2(mClipRange.z, mClipRange.w);
		Vector2 size = new Vector2(Screen.width, Screen.height);
		UIRoot r = root;
		if (r != null) size *= r.GetPixelSizeAdjustment(Screen.height);
		return size;
	}

	// Bottom-left, top-left, top-right, bottom-right of the view in world space.
	public override Vector3[] worldCorners
	{
		get
		{
			Vector4 c = finalClipRegion;
			float x0 = c.x - 0.5f * c.z, y0 = c.y - 0.5f * c.w, x1 = x0 + c.z, y1 = y0 + c.w;
			Transform t = transform;
			return new Vector3[] { t.TransformPoint(new Vector3(x0, y0, 0f)), t.TransformPoint(new Vector3(x0, y1, 0f)), t.TransformPoint(new Vector3(x1, y1, 0f)), t.TransformPoint(new Vector3(x1, y0, 0f)) };
		}
	}

	public bool IsVisible (UIWidget w)
	{
		if (w == null || !w.enabled || !w.gameObject.activeInHierarchy) return false;
		if (!hasClipping) return true;
		Vector4 c = clipRange;
		float x0 = c.x - 0.5f * c.z, y0 = c.y - 0.5f * c.w, x1 = x0 + c.z, y1 = y0 + c.w;
		float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
		foreach (Vector3 corner in w.worldCorners)
		{
			Vector3 p = transform.InverseTransformPoint(corner);
			minX = Mathf.Min(minX, p.x); maxX = Mathf.Max(maxX, p.x);
			minY = Mathf.Min(minY, p.y); maxY = Mathf.Max(maxY, p.y);
		}
		return maxX >= x0 && minX <= x1 && maxY >= y0 && minY <= y1;
	}

	// Redraws (nothing to draw here) and tells onChange that the contents are laid out.
	public void Refresh ()
	{
		foreach (UIWidget w in GetComponentsInChildren<UIWidget>(true)) w.MarkAsChanged();
		if (onChange != null) onChange();
	}

	// The panel that draws the transform: the nearest one up the hierarchy.
	public static UIPanel Find (Transform trans) { return Find(trans, false); }

	public static UIPanel Find (Transform trans, bool createIfMissing)
	{
		for (Transform t = trans; t != null; t = t.parent)
		{
			UIPanel p = t.GetComponent<UIPanel>();
			if (p != null) return p;
		}
		return createIfMissing && trans != null ? trans.gameObject.AddComponent<UIPanel>() : null;
	}
}

/// <summary>Top of a UI hierarchy: how many virtual units a screen pixel is.</summary>
public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public float GetPixelSizeAdjustment (int height)
	{
		height = Mathf.Max(2, height);
		if (scalingStyle != Scaling.PixelPerfect) return (float)manualHeight / height;
		if (height < minimumHeight) return (float)minimumHeight / height;
		if (height > maximumHeight) return (float)maximumHeight / height;
		return 1f;
	}
}

/// <summary>
/// Scrolls the content under a clipping panel on the same object: the object moves one way and
/// the clip offset the other, so the view stays where it is on screen.
/// </summary>
public class UIScrollView : MonoBehaviour
{
	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }
	public delegate void OnDragFinished ();

	public Movement movement = Movement.Horizontal;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public bool restrictWithinPanel = true;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	UIPanel mPanel;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public bool canMoveHorizontally { get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); } }
	public bool canMoveVertically { get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); } }

	// Content bounds in the scroll view's local space.
	public Bounds bounds { get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); } }

	public bool shouldMoveHorizontally { get { return panel != null && bounds.size.x > panel.finalClipRegion.z + 0.001f; } }
	public bool shouldMoveVertically { get { return panel != null && bounds.size.y > panel.finalClipRegion.w + 0.001f; } }

	// Moves the view by a local offset (the content appears to move the other way).
	public void MoveRelative (Vector3 relative)
	{
		transform.localPosition += relative;
		if (panel != null)
		{
			Vector2 co = panel.clipOffset;
			co.x -= relative.x;
			co.y -= relative.y;
			panel.clipOffset = co;
		}
		UpdateScrollbars(false);
	}

	// Content to the view's top-left corner.
	public void ResetPosition () { SetDragAmount(0f, 0f); }

	// 0..1 along each axis: 0 shows the content's left/top edge, 1 its right/bottom edge.
	public void SetDragAmount (float x, float y)
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx;
		float bottom = b.min.y + hy, top = b.max.y - hy;
		if (left > right) left = right = (left + right) * 0.5f;
		if (bottom > top) bottom = top = (bottom + top) * 0.5f;
		float cx = canMoveHorizontally ? Mathf.Lerp(left, right, x) : clip.x;
		float cy = canMoveVertically ? Mathf.Lerp(top, bottom, y) : clip.y;
		MoveRelative(new Vector3(clip.x - cx, clip.y - cy, 0f));
	}

	// Pulls the view back inside the content; true when it had to move.
	public bool RestrictWithinBounds (bool instant)
	{
		if (panel == null) return false;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		Vector2 min = new Vector2(clip.x - clip.z * 0.5f, clip.y - clip.w * 0.5f);
		Vector2 max = new Vector2(clip.x + clip.z * 0.5f, clip.y + clip.w * 0.5f);
		Vector2 offset = NGUIMath.ConstrainRect(min, max, b.min, b.max);
		if (!canMoveHorizontally) offset.x = 0f;
		if (!canMoveVertically) offset.y = 0f;
		if (offset.sqrMagnitude < 0.0001f) return false;
		MoveRelative(new Vector3(-offset.x, -offset.y, 0f));
		return true;
	}

	// Drag by a local delta (what UIDragScrollView forwards).
	public void Drag (Vector2 delta)
	{
		Vector3 move = new Vector3(canMoveHorizontally ? delta.x : 0f, canMoveVertically ? delta.y : 0f, 0f);
		MoveRelative(move);
		if (restrictWithinPanel) RestrictWithinBounds(true);
	}

	public void Press (bool pressed)
	{
		if (!pressed && onDragFinished != null) onDragFinished();
	}

	public void UpdateScrollbars (bool recalculateBounds)
	{
		if (panel == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		if (horizontalScrollBar != null)
		{
			float range = b.size.x - clip.z;
			horizontalScrollBar.value = range > 0f ? Mathf.Clamp01((clip.x - clip.z * 0.5f - b.min.x) / range) : 0f;
		}
		if (verticalScrollBar != null)
		{
			float range = b.size.y - clip.w;
			verticalScrollBar.value = range > 0f ? Mathf.Clamp01((b.max.y - (clip.y + clip.w * 0.5f)) / range) : 0f;
		}
	}
}

/// <summary>Passes drags on this object to a scroll view.</summary>
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start () { if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject); }
	void OnPress (bool pressed) { if (scrollView != null && enabled) scrollView.Press(pressed); }
	void OnDrag (Vector2 delta) { if (scrollView != null && enabled) scrollView.Drag(delta); }
}

/// <summary>
/// Lays the active children out in cells (cellWidth x cellHeight), maxPerLine to a row or column.
/// </summary>
public class UIGrid : MonoBehaviour
{
	public enum Arrangement { Horizontal, Vertical }
	public delegate void OnReposition ();

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	bool mStarted = false;

	void Start ()
	{
		mStarted = true;
		Reposition();
	}

	void Update ()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	List<Transform> GetChildList ()
	{
		List<Transform> list = new List<Transform>();
		Transform t = transform;
		for (int i = 0; i < t.childCount; ++i)
		{
			Transform child = t.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) list.Add(child);
		}
		if (sorted) list.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
		return list;
	}

	public void Reposition ()
	{
		if (!mStarted) { repositionNow = true; return; }
		int x = 0, y = 0;
		foreach (Transform child in GetChildList())
		{
			float z = child.localPosition.z;
			child.localPosition = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, z)
				: new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0) { x = 0; ++y; }
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>
/// Lays the active children out by their widget bounds, in columns (0: one column) with padding.
/// </summary>
public class UITable : MonoBehaviour
{
	public delegate void OnReposition ();

	public int columns = 0;
	public Vector2 padding = Vector2.zero;
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;
	public OnReposition onReposition;

	bool mStarted = false;

	void Start ()
	{
		mStarted = true;
		Reposition();
	}

	void Update ()
	{
		if (repositionNow) { repositionNow = false; Reposition(); }
	}

	public void Reposition ()
	{
		if (!mStarted) { repositionNow = true; return; }
		List<Transform> children = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform child = transform.GetChild(i);
			if (!hideInactive || child.gameObject.activeSelf) children.Add(child);
		}
		if (sorted) children.Sort((a, b) => string.CompareOrdinal(a.name, b.name));

		int cols = columns > 0 ? columns : 1;
		int rows = (children.Count + cols - 1) / cols;
		Bounds[] bounds = new Bounds[children.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < children.Count; ++i)
		{
			bounds[i] = NGUIMath.CalculateRelativeWidgetBounds(children[i], children[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].size.x);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].size.y);
		}
		float y = 0f;
		for (int r = 0; r < rows; ++r)
		{
			float x = 0f;
			for (int c = 0; c < cols; ++c)
			{
				int i = r * cols + c;
				if (i >= children.Count) break;
				Bounds b = bounds[i];
				Vector3 pos = children[i].localPosition;
				pos.x = x + padding.x - b.min.x;
				pos.y = y - padding.y - b.max.y;
				children[i].localPosition = pos;
				x += colWidth[c] + padding.x * 2f;
			}
			y -= rowHeight[r] + padding.y * 2f;
		}
		if (onReposition != null) onReposition();
	}
}

/// <summary>
/// Springs the scroll view above it so that a child sits in the middle of the view.
/// </summary>
public class UICenterOnChild : MonoBehaviour
{
	public float springStrength = 8f;
	public SpringPanel.OnFinished onFinished;

	GameObject mCenteredObject;
	UIScrollView mScrollView;

	public GameObject centeredObject { get { return mCenteredObject; } }

	void OnEnable () { Recenter(); }

	UIScrollView scrollView { get { if (mScrollView == null) mScrollView = NGUITools.FindInParents<UIScrollView>(gameObject); return mScrollView; } }

	// Centres on the active child nearest the middle of the view.
	public void Recenter ()
	{
		UIScrollView sv = scrollView;
		if (sv == null || sv.panel == null) return;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		float best = float.MaxValue;
		Transform closest = null;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!t.gameObject.activeInHierarchy) continue;
			float dist = (t.position - center).sqrMagnitude;
			if (dist < best) { best = dist; closest = t; }
		}
		if (closest != null) CenterOn(closest);
	}

	public void CenterOn (Transform target)
	{
		UIScrollView sv = scrollView;
		if (sv == null || sv.panel == null || target == null) return;
		mCenteredObject = target.gameObject;
		Transform panelTrans = sv.panel.cachedTransform;
		Vector3[] corners = sv.panel.worldCorners;
		Vector3 center = (corners[2] + corners[0]) * 0.5f;
		Vector3 offset = panelTrans.InverseTransformPoint(target.position) - panelTrans.InverseTransformPoint(center);
		if (!sv.canMoveHorizontally) offset.x = 0f;
		if (!sv.canMoveVertically) offset.y = 0f;
		offset.z = 0f;
		SpringPanel.Begin(sv.panel.cachedGameObject, panelTrans.localPosition - offset, springStrength).onFinished = onFinished;
	}
}

/// <summary>Keeps the object on a side of its container widget, or of the screen.</summary>
public class UIAnchor : MonoBehaviour
{
	public enum Side { Left, Right, Top, Bottom, TopLeft, TopRight, BottomLeft, BottomRight, Center }

	public Camera uiCamera;
	public GameObject container;
	public Side side = Side.Center;
	public bool runOnlyOnce = true;
	public Vector2 pixelOffset = Vector2.zero;

	void Start () { Update(); }

	void Update ()
	{
		Vector3 min, max;
		UIRect rect = container != null ? container.GetComponent<UIRect>() : null;
		if (rect != null)
		{
			Vector3[] corners = rect.worldCorners;
			min = corners[0];
			max = corners[2];
		}
		else
		{
			Camera cam = uiCamera != null ? uiCamera : NGUITools.FindCameraForLayer(gameObject.layer);
			if (cam == null) return;
			min = cam.ViewportToWorldPoint(new Vector3(0f, 0f, 0f));
			max = cam.ViewportToWorldPoint(new Vector3(1f, 1f, 0f));
		}

		float fx = 0.5f, fy = 0.5f;
		switch (side)
		{
			case Side.Left: fx = 0f; break;
			case Side.Right: fx = 1f; break;
			case Side.Top: fy = 1f; break;
			case Side.Bottom: fy = 0f; break;
			case Side.TopLeft: fx = 0f; fy = 1f; break;
			case Side.TopRight: fx = 1f; fy = 1f; break;
			case Side.BottomLeft: fx = 0f; fy = 0f; break;
			case Side.BottomRight: fx = 1f; fy = 0f; break;
		}
		Vector3 pos = new Vector3(Mathf.Lerp(min.x, max.x, fx), Mathf.Lerp(min.y, max.y, fy), transform.position.z);
		Transform t = transform;
		t.position = pos;
		if (pixelOffset != Vector2.zero)
		{
			Vector3 local = t.localPosition;
			t.localPosition = new Vector3(local.x + pixelOffset.x, local.y + pixelOffset.y, local.z);
		}
		if (runOnlyOnce) enabled = false;
	}
}

/// <summary>Places the UI object over a world object seen by the game camera (HUD Text add-on).</summary>
public class UIFollowTarget : MonoBehaviour
{
	public Transform target;
	public Camera gameCamera;
	public Camera uiCamera;
	public bool disableIfInvisible = true;

	bool mVisible = true;

	void LateUpdate ()
	{
		if (target == null) return;
		if (gameCamera == null) gameCamera = NGUITools.FindCameraForLayer(target.gameObject.layer);
		if (uiCamera == null) uiCamera = NGUITools.FindCameraForLayer(gameObject.layer);
		if (gameCamera == null || uiCamera == null) return;
		Vector3 pos = gameCamera.WorldToViewportPoint(target.position);
		bool visible = pos.z > 0f && pos.x > 0f && pos.x < 1f && pos.y > 0f && pos.y < 1f;
		if (disableIfInvisible && visible != mVisible)
		{
			mVisible = visible;
			for (int i = 0; i < transform.childCount; ++i) transform.GetChild(i).gameObject.SetActive(visible);
		}
		if (!visible && disableIfInvisible) return;
		Vector3 world = uiCamera.ViewportToWorldPoint(pos);
		transform.position = new Vector3(world.x, world.y, transform.position.z);
	}
}
