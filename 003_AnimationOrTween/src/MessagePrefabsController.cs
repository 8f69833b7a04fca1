/*
 * Fills one chat message row with a nickname, a formatted time and text. Setting the text resizes
 * the row's background and collider to fit.
 */
using UnityEngine;

public class MessagePrefabsController : MonoBehaviour {

    public GameObject avatar;
    public UILabel nickName;
    public UILabel timeMessage;
    public UILabel textMessage;
    public UISprite backgound;
    public Transform containerForSizeCalculate;


    public float minHeight = 100;


    public string Nick {
        get {
            return nickName.text;
        }

        set {
            nickName.text = value;
        }
    }

    /// <summary>
    /// Write-only; the display format comes from StringFormatter.FormatTime.
    /// </summary>
    public System.DateTime TimeMessage {
        set {
            timeMessage.text = StringFormatter.FormatTime(value);
        }
    }

    public string TextMessage {
        get {
            return textMessage.text;
        }

        set {
            textMessage.text = value;
            // The height is the sizing container's measured height plus 20, and never below
            // minHeight. For example, bounds of 130 give 150.
            float newHeight = Mathf.Max(minHeight, NGUIMath.CalculateAbsoluteWidgetBounds(containerForSizeCalculate).size.y + 20);
            // The row only grows: shorter text never shrinks the background, so a reused row keeps
            // its tallest height.
            if (newHeight > backgound.drawingDimensions.y) {
                backgound.height = (int)newHeight;
                BoxCollider bc = gameObject.GetComponent<BoxCollider>();
                if (bc != null) {
                    // The collider height follows the background; x is kept and depth is set to 1.
                    bc.size = new Vector3(bc.size.x, newHeight, 1);
                }
            }
        }
    }

    // Use this for initialization
    void Start() {
	
    }
	
    // Update is called once per frame
    void Update() {
	
    }
}
