/*
 * Drag handle for an extra card's icon. On press it takes over the current NGUI touch, enlarges
 * its collider and steps toward the camera. On release it flies back to its view with iTween,
 * unless it was let go over an ExtraCardSlot while CanBeDropped is true. When the flight ends, the
 * view is told to destroy this copy. SetConfig must run before any release, because release reads
 * view. SwitchState and SM_DragCardSelected react to the card sitting in a slot, and
 * ShowOpenEffect pulses the glow around a spawned effect.
 */
using UnityEngine;
using System.Collections;

public class DragCard : MonoBehaviour {
    public bool CanBeDropped = true;
    public ExtraCardViewPrefab view;
    public UISprite icon;

    public GameObject effect;
    public GameObject glow;

    private GameObject effectObj;

    public void SetConfig(ExtraCardConfig config, ExtraCardViewPrefab viewPrefab) {
        view = viewPrefab;
        // Takes the text after the first ':' in icon, so the name must contain a colon.
        icon.spriteName = config.icon.Split(':')[1];
        // Tints the icon's material through the _TeamColor shader property, always with the TEAM_1
        // colour.
        icon.material.SetColor("_TeamColor", TeamHelper.GetTeamColor(Team.TEAM_1));
    }

    public void OnPress(bool isPressed) {
        if (isPressed) {
            // Setting pressed, current and dragged on the current touch makes NGUI send the
            // following drag to this object.
            UICamera.currentTouch.pressed = gameObject;
            UICamera.currentTouch.current = gameObject;
            UICamera.currentTouch.dragged = gameObject;
            
            // The collider grows to 148 x 198 x 5 while held, and z moves by -1 so the card draws
            // in front; neither change is undone on release here.
            GetComponent<Collider>().GetComponent<BoxCollider>().size = new Vector3(148, 198, 5);
            transform.localPosition += new Vector3(0, 0, -1);
        } else {
            Collider overCollider = UICamera.lastHit.collider;
            // The card stays only when released over an ExtraCardSlot while CanBeDropped is true.
            // Over a slot while not droppable, over another collider, or over nothing, it flies
            // back.
            if ((overCollider != null && !overCollider.gameObject.GetComponent<ExtraCardSlot>()) || (overCollider == null || !CanBeDropped)) {
                Hashtable hashParams = new Hashtable();
                hashParams.Add("position", view.transform.position);
                hashParams.Add("easetype", iTween.EaseType.easeOutQuad);
                hashParams.Add("speed", 1300);
                // iTween calls SM_DeleteObject on this object when the move ends; with "speed"
                // set, the time depends on the distance.
                hashParams.Add("oncomplete", "SM_DeleteObject");
                hashParams.Add("oncompletetarget", gameObject);
                iTween.MoveTo(gameObject, hashParams);
            }

            if (!CanBeDropped) {
                Messenger.Broadcast<BaseProductConfig>("UpdateProductInfoForm", view.config);
            }
        }
    }

    public void SM_DeleteObject() {
        view.DestroyCardSlot(gameObject);
    }

    public void SM_DragCardSelected() {
        if (transform.parent != null && transform.parent.GetComponent<ExtraCardSlot>() != null) {
            view.PlaySound();
            // Lowers the view's slot count before the copy is destroyed, so the count matches the
            // cards still in slots.
            view.cardsInSlotsCount--;
            Destroy(gameObject);
        }
    }

    /// <summary>
    /// After the card was put somewhere: in an ExtraCardSlot it stays put (no further drop); anywhere
    /// else it can be dropped again.
    /// </summary>
    public void SwitchState() {
        CanBeDropped = transform.parent == null || transform.parent.GetComponent<ExtraCardSlot>() == null;
    }

    public void ShowOpenEffect() {
        StartCoroutine(ShowOpenEffectCor());
    }

    /// <summary>
    /// Timeline: the glow fades in over 0.5 s, then the effect spawns as a child and the glow fades
    /// out. After 0.8 s it fades back in, and 0.8 s later the effect is destroyed and the glow
    /// fades out, about 2.1 s before the last fade. Only alpha changes; RGB comes from the widget's
    /// colour at start.
    /// </summary>
    IEnumerator ShowOpenEffectCor() {
        UIWidget widget = glow.GetComponent<UIWidget>(); //same for craft cards
        Color colorWidget = widget.color;
        colorWidget.a = 1f;

        TweenColor.Begin(glow, 0.5f, colorWidget);

        yield return new WaitForSeconds(0.5f);

        effectObj = Instantiate(effect) as GameObject;
        effectObj.transform.parent = transform;
        effectObj.transform.localPosition = Vector3.zero;

        colorWidget.a = 0f;

        TweenColor.Begin(glow, 0.5f, colorWidget);

        yield return new WaitForSeconds(0.8f);

        colorWidget.a = 1f;
        
        TweenColor.Begin(glow, 0.5f, colorWidget);

        yield return new WaitForSeconds(0.8f);

        Destroy(effectObj);

        colorWidget.a = 0f;

        TweenColor.Begin(glow, 0.5f, colorWidget);
    }

}
