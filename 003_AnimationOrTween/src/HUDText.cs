using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Class used to showing damage or healing done by units.
/// </summary>

[AddComponentMenu("NGUI/Examples/HUD Text")]
public class HUDText : MonoBehaviour
{
    /// <summary>
    /// One floating number or text; depth (time + delay) is the moment its animation starts and is
    /// also the sort key.
    /// </summary>
    protected class Entry
    {
        public float time;
        public float delay;
        public float offset;

        public float val;

        public UILabel label;

        public float depth
        {
            get { return time + delay; }
        }
    }

    /// <summary>
    /// Font used by the labels.
    /// </summary>
    public Font font;

    /// <summary>
    /// Label effect style.
    /// </summary>
    public UILabel.Effect effect;

    /// <summary>
    /// mEntries animate now, mUnused are hidden labels kept for reuse, and mPooled wait in FIFO
    /// order until Release moves one into mEntries.
    /// </summary>
    BetterList<Entry> mEntries = new BetterList<Entry>();
    BetterList<Entry> mUnused = new BetterList<Entry>();
    BetterList<Entry> mPooled = new BetterList<Entry>();
    int mCounter = 0;

    /// <summary>
    /// How far the text moves up over time.
    /// </summary>

    public AnimationCurve offsetCurve = new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(3f, 40f));

    /// <summary>
    /// Animation used over time, where 0 is the start and 1 is the end.
    /// </summary>

    public AnimationCurve alphaCurve = new AnimationCurve(new Keyframe(1f, 1f), new Keyframe(3f, 0f));

    /// <summary>
    /// Whether the text will show a '+' sign in front of positive values.
    /// </summary>

    public bool showSign = true;

    /// <summary>
    /// Multiplier applied to fonts, allowing you to change the size of the displayed text.
    /// </summary>

    public float fontScale = 1f;

    /// <summary>
    /// Whether the specified object is currently visible.
    /// </summary>

    public bool isVisible { get { return mEntries.size != 0; } }

    // Temporary comparison function
    static int CompareEntries (Entry e0, Entry e1) { return (e0.depth < e1.depth) ? -1 : (e0.depth > e1.depth ? 1 : 0); }

    /// <summary>
    /// Allocate or reuse a label. We don't actually destroy labels, we just hide them.
    /// </summary>

    Entry NewEntry ()
    {
        if (mUnused.size > 0)
        {
            Entry unused_entry = mUnused[mUnused.size - 1];
            mUnused.RemoveAt(mUnused.size - 1);
            unused_entry.time = Time.realtimeSinceStartup;
            unused_entry.label.depth = NGUITools.CalculateNextDepth(gameObject);
            unused_entry.label.gameObject.SetActive(true);
            // Starts tiny, and Update grows it to full size over 0.25 s.
            unused_entry.label.cachedTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
            unused_entry.offset = 0;
            // Only the first entry starts at once; while any entry is showing, new ones queue in
            // mPooled, so numbers come up one after another.
            if (mEntries.size == 0) {
                mEntries.Add(unused_entry);
            } else {
                mPooled.Add(unused_entry);
            }
            return unused_entry;
        }

        var entry = new Entry();
        entry.time = Time.realtimeSinceStartup;
        entry.label = NGUITools.AddWidget<UILabel>(gameObject);
        entry.label.overflowMethod = UILabel.Overflow.ResizeFreely;
        entry.label.keepCrispWhenShrunk = UILabel.Crispness.Never;
        entry.label.name = mCounter.ToString();
        entry.label.effectStyle = effect;
        entry.label.trueTypeFont = font;
        entry.label.fontStyle = FontStyle.Bold;
        entry.label.fontSize = 36;
        entry.label.maxLineCount = 1;
        entry.label.cachedTransform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
        if (mEntries.size == 0) {
            mEntries.Add(entry);
        } else {
            mPooled.Add(entry);
        }
        ++mCounter;
        return entry;
    }

    /// <summary>
    /// Release the specified label.
    /// </summary>

    void Release (Entry ent)
    {
        mEntries.Remove(ent);
        mUnused.Add(ent);

		// Promotes the oldest queued entry and restarts its clock, so its animation begins from
		// this moment and not from when it was queued.
		if (mPooled.size > 0) {
			var pool_entry = mPooled[0];
			pool_entry.time = Time.realtimeSinceStartup;
			mEntries.Add(pool_entry);
			mPooled.RemoveAt(0);
		}
        ent.label.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show damage floating over the target object.
    /// 'val' can either be a string or an integer.
    /// </summary>
    public void Add(object val, Color32 c, float delay)
    {
        if (!enabled) return;

        float time = Time.realtimeSinceStartup;
        bool addingNumber = false;
        float addingValue = 0;

        if (val is float) { addingNumber = true; addingValue = (float)val; }
        else if (val is int) { addingNumber = true; addingValue = (int)val; }

        // Apply number-specific rules
        if (addingNumber)
        {
            // Zero amounts are dropped, never shown.
            if (addingValue == 0f) return;

            // Find an entry in the log list that is less than a second old, add the damage there
            int index = mEntries.size;
            while (index > 0)
            {
                Entry entry = mEntries[--index];
                
                // Only entries created within the last second can absorb a new amount; e.g. -10
                // then -15 half a second later shows as one "-25".
                if ((entry.time + 1.0f) < time) continue;
                // Can't combine numbers if one of them has already faded
                if (entry.val != 0f)
                {
                    // Amounts merge only when signs match, so damage and healing never cancel each
                    // other in one label.
                    if ((entry.val < 0f) && (addingValue < 0f))
                    {
                        entry.val += addingValue;
                        entry.label.text = Mathf.RoundToInt(entry.val).ToString();
                        return;
                    }
                    else if ((entry.val > 0f) && (addingValue > 0f))
                    {
                        entry.val += addingValue;
                        // Merged positive totals always get "+", whatever showSign says.
                        entry.label.text = "+" + Mathf.RoundToInt(entry.val).ToString();
                        return;
                    }
                }
            }
        }

        Entry ent = NewEntry();
        ent.delay = delay;
        ent.label.color = c;
        ent.val = addingValue;

        if (addingNumber)
        {
            if (showSign)
            {
                ent.label.text = (addingValue < 0 ? Mathf.RoundToInt(ent.val).ToString() : "+" + Mathf.RoundToInt(ent.val));
            }
            else
            {
                ent.label.text = (addingValue < 0 ? Mathf.Abs(Mathf.RoundToInt(ent.val)).ToString() : Mathf.RoundToInt(ent.val).ToString());
            }
        }
        else
        {
            // Non-numeric values keep val at 0, so later numbers never merge into them.
            ent.label.text = val.ToString();
        }

        // Keeps mEntries ordered by start time so the layout pass stacks them consistently.
        mEntries.Sort(CompareEntries);
    }

    /// <summary>
    /// Ensure that everything is cleaned up right.
    /// </summary>

    void OnDisable ()
    {
        // Runs backwards so RemoveAt does not skip entries whose labels were already destroyed.
        int index = mEntries.size;

        while (index > 0)
        {
            Entry entry = mEntries[--index];

            if (entry.label != null)
            {
                entry.label.enabled = false;
            }
            else
            {
                mEntries.RemoveAt(index);
            }
        }
    }

    /// <summary>
    /// Update the label transparency.
    /// </summary>

    void Update ()
    {
        float time = Time.realtimeSinceStartup;

        Keyframe[] offsets = offsetCurve.keys;
        Keyframe[] alphas = alphaCurve.keys;

        // Each curve's duration is the time of its last keyframe; an entry is released only after
        // both curves have finished.
        float offsetDuration = offsets[offsets.Length - 1].time;
        float alphaDuration = alphas[alphas.Length - 1].time;
        float maxDuration = Mathf.Max(offsetDuration, alphaDuration);

        // Update all entries
        for (int i = mEntries.size; i > 0; )
        {
            Entry entry = mEntries[--i];
            // Measured from time + delay, so a positive delay holds the entry at the curves' start
            // values until the delay has passed.
            float currentDelta = time - entry.depth;
            entry.offset = offsetCurve.Evaluate(currentDelta);

            entry.label.alpha = alphaCurve.Evaluate(currentDelta);

            float scalar = Mathf.Clamp01((time - entry.time) * 4f) * fontScale;
            entry.label.cachedTransform.localScale = new Vector3(scalar, scalar, 1f);
            
            if (currentDelta > maxDuration) 
            {
                // Release removes from mEntries during the loop, which is safe only because the
                // loop runs backwards.
                Release(entry);
            }
            else
            {
                entry.label.enabled = true;
            }
        }

        // Update all entries
        float previousOffset = 0f;
        // Stacks labels upward: each sits at least at its own curve offset and above the previous
        // one plus its rounded scale height.
        for (int i = mEntries.size; i > 0; )
        {
            Entry entry = mEntries[--i];
            previousOffset = Mathf.Max(previousOffset, entry.offset);
            entry.label.cachedTransform.localPosition = new Vector3(0f, previousOffset, 0f);
            previousOffset += Mathf.Round(entry.label.cachedTransform.localScale.y);
        }
    }
}
