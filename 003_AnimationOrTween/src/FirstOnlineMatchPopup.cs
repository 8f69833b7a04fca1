/*
 * Exposes the most recently awakened instance statically and lets callers set the sibling Popup's
 * onCancel. OnShowBlitzEvent closes the top popup before asking GUIController to show the blitz
 * screen.
 */
using UnityEngine;

public class FirstOnlineMatchPopup : MonoBehaviour 
{
    static FirstOnlineMatchPopup instance;

    void Awake()
    {
        instance = this;
    }

    public static FirstOnlineMatchPopup Instance { get { return instance; } }

   
    public Callback OnCancel
    {
        set
        {
            // Null is ignored, so any earlier onCancel stays in place.
            if (value != null)
                GetComponent<Popup>().onCancel = value;
        }
    }

    public void OnShowBlitzEvent()
    {
        PopupStack.Instance.OnClose();

        GUIController.Instance.SM_ShowBlitz();
    }
}
