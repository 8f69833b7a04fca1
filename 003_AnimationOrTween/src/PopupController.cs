using UnityEngine;

public class PopupController : MonoBehaviour
{
    public GameObject frame;
    public GameObject background;
    public GameObject popupBase;
    public GameObject buttonClose;
    public float backgroundOffset;
    public static bool isPopupOpen;
    static int openedPopupCount;
    static int colliderZOffset = 30;
    static int zPositionMagicNumber = 5;

    void OnEnable()
    {
        isPopupOpen = true;
        // The count stacks each new popup closer to the camera: with offset 30 and step 5, the
        // first sits 25 units past the near plane and the second 20.
        openedPopupCount++;

        if (collider != null)
        {
            Camera camera = NGUITools.FindCameraForLayer(gameObject.layer);
            // The two screen corners taken at the near plane give the world size of the whole
            // view, so the collider blocks clicks anywhere behind the popup.
            Vector3 size = camera.ScreenToWorldPoint(new Vector3(0f, 0f, camera.nearClipPlane)) - camera.ScreenToWorldPoint(new Vector3(camera.pixelWidth, camera.pixelHeight, camera.nearClipPlane));
            size.x = Mathf.Abs(size.x);
            size.y = Mathf.Abs(size.y);
            size.z = 1f; // collider's size by Z doesn't affect anything
            ((BoxCollider) collider).size = size;
            transform.position = camera.transform.position + camera.transform.forward * (camera.nearClipPlane + colliderZOffset - zPositionMagicNumber * openedPopupCount);
        }

        Messenger.AddListener("ClosePopup", ClosePopupAsync);
    }

    void OnDisable()
    {
        // This clears the flag even when other popups are still open. The count is lowered here, so
        // a popup closed or disabled any way gives back its place.
        isPopupOpen = false;
        openedPopupCount--;
        Messenger.RemoveListener("ClosePopup", ClosePopupAsync);
    }

    public void ResizeFrame(Vector2 size, bool showCloseButton)
    {
        frame.transform.localScale = new Vector3(size.x, size.y, 1f);
        background.transform.localScale = new Vector3(size.x + backgroundOffset, size.y + backgroundOffset, 1f);
        popupBase.transform.localPosition = new Vector3(size.x * 0.5f, size.y * 0.5f, 0f);

        if (buttonClose != null)
        {
            buttonClose.SetActive(showCloseButton);
        }
    }


    private void ClosePopupAsync()
    {
        // One close message reaches every open popup's listener, so each of them is destroyed (and
        // counted down as it is disabled).
        Destroy(gameObject);
    }
}
