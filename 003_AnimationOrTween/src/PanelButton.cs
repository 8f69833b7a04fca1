/*
 * On click, springs the linked scroll view by offset from its current local position, at strength
 * 18. When a UICenterOnChild exists under the view, it recenters once the spring finishes. Nothing
 * happens if the view has no panel.
 */
using UnityEngine;

public class PanelButton : MonoBehaviour 
{
    public UIScrollView mDrag;

    public SpringPanel.OnFinished onFinished;

    public Vector3 offset;
    
    void OnClick()
    {
        if (mDrag.panel == null)
        {
            return;
        }

        UICenterOnChild o = mDrag.GetComponentInChildren<UICenterOnChild>();
  
        if (o != null)
        {
            SpringPanel.Begin(mDrag.gameObject, mDrag.transform.localPosition - offset, 18f).onFinished = o.Recenter;
        }
        else
        {
            SpringPanel.Begin(mDrag.gameObject, mDrag.transform.localPosition - offset, 18f);
        }
    }
}
