/*
 * Shows the rank list, scrolls it to the player's own rank, and plays a staggered hide-then-show
 * animation on its columns. Each enable asks NetworkController for ranks with the last stored
 * value and listens for the "OnRanks" broadcast, which stores the new value and calls ChangeRange
 * on every column. Scrolling runs through a one-shot panel onChange callback that centers the
 * column whose rankID matches the saved "rank" preference. lastUpdateRanks is static, so all
 * instances share it and it is kept across disables.
 */
using UnityEngine;
using System.Collections;

public class RanksForm : MonoBehaviour
{
    public RankColumn[] columns;
    public UIPanel dragablePanel;
    private UIScrollView dragablePanelScrollView;

    public static int lastUpdateRanks = 0;

    public void Awake()
    {
        dragablePanelScrollView = dragablePanel.GetComponent<UIScrollView>();
    }

    public void OnEnable()
    {
        NetworkController.Instance.Ranks(lastUpdateRanks);
        // Registered on every enable and removed in OnDisable; without the removal, each re-enable
        // would add another handler and columns would update repeatedly.
        Messenger.AddListener<int>("OnRanks", OnRanksUpdate);
        MoveToMyRank();
        StartCoroutine("SC_UpdateColumns");
    }

    public void OnDisable()
    {
        Messenger.RemoveListener<int>("OnRanks", OnRanksUpdate);
    }

    private void OnRanksUpdate(int updatedRanks)
    {
        lastUpdateRanks = updatedRanks;
        for(int i = 0, j = columns.Length; i < j; i++)
	    {
            columns[i].ChangeRange();
	    }
    }

    private IEnumerator SC_UpdateColumns()
    {
        for(int i = 0, j = columns.Length; i < j; i++)
	    {
            columns[i].AnimateShowOut();
            // The 0.1 s wait staggers the hides; with 5 columns the last hide starts 0.4 s after
            // the first, and all shows start about 0.5 s in.
            yield return new WaitForSeconds(0.1f);
	    }

        for (int i = 0, j = columns.Length; i < j; i++)
        {
            columns[i].AnimateShowIn();
        }
        // Layouts are updated only 0.2 s after every show-in call has started.
        yield return new WaitForSeconds(0.2f);

        for (int i = 0, j = columns.Length; i < j; i++)
        {
            columns[i].UpdateLayout();
        }
    }

    private void MoveToMyRank()
    {
        if (dragablePanel != null)
        {
            dragablePanel.onChange = OnAfterScroll;
            dragablePanel.Refresh();
        }
    }

    private void OnAfterScroll()
    {
        int rankID = PlayerPrefsExt.GetInt("rank");
        Vector3[] corners = dragablePanelScrollView.panel.worldCorners;
        // Averaging corners 0 and 2 gives the midpoint of the panel's clip area in world space.
        Vector3 cameraCenter = (corners[2] + corners[0]) * 0.5f;
        // Every column with a matching rankID is centered in turn, so if several match, the last
        // one ends up in place.
        foreach (RankColumn rc in columns)
        {
            if (rc.rankID == rankID)
            {
                CenterOnChild(rc.transform, cameraCenter);
            }
        }
        // Clearing the callback makes the centering run once per enable rather than on every later
        // panel change.
        if (dragablePanel != null) dragablePanel.onChange = null;
    }

    private void CenterOnChild(Transform target, Vector3 viewportCenter)
    {
        if (target != null && dragablePanelScrollView != null && dragablePanelScrollView.panel != null)
        {
            Transform panelTrans = dragablePanelScrollView.panel.cachedTransform;
            Vector3 cPos = panelTrans.InverseTransformPoint(target.position);
            Vector3 vPos = panelTrans.InverseTransformPoint(viewportCenter);
            // The offset from the view center to the target is measured in the panel's local
            // space, so it can be applied directly to the clip offset and local position.
            Vector3 localOffset = cPos - vPos;

            // Axes the scroll view cannot move on are zeroed, so centering never shifts content
            // that way.
            if (!dragablePanelScrollView.canMoveHorizontally) localOffset.x = 0f;
            if (!dragablePanelScrollView.canMoveVertically) localOffset.y = 0f;
            localOffset.z = 0f;

            Vector3 pos = -localOffset;

            Vector2 clipOffset = dragablePanelScrollView.panel.clipOffset;
            // Because pos is -localOffset, the clip offset grows by localOffset while the panel
            // moves back by localOffset. For a target 120 units right of center, clipOffset.x
            // gains 120 and localPosition.x loses 120, bringing the target to the center.
            clipOffset.x -= pos.x;
            clipOffset.y -= pos.y;
            dragablePanelScrollView.panel.clipOffset = clipOffset;
            dragablePanelScrollView.panel.cachedGameObject.transform.localPosition = panelTrans.localPosition - localOffset;
            // Clamps the content to its bounds, so a rank near either end may stop short of exact
            // centering.
            dragablePanelScrollView.RestrictWithinBounds(true);
        }
    }
}
