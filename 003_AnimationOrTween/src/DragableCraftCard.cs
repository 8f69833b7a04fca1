/*
 * Drag handle for a craft card, with the same press-and-release flow as the extra card drag. A
 * release anywhere but a CraftCardSlot while droppable flies the card back to its view with
 * iTween, and the view's DoDrop then handles it. SetConfig resolves the icon sprite by SKU through
 * ExtraCardsConfig, either from the view's product or from a given string. ShowOpenEffect pulses
 * the glow around a spawned effect, and banOn marks a card that cannot be used.
 */
using UnityEngine;
using System.Collections;

public class DragableCraftCard : MonoBehaviour {
    public bool CanBeDropped = true;
    public Product Card;
    public CraftCardPrefab view;
    public UISprite icon;

    public GameObject effect;
    public GameObject glow;
    public GameObject banOn;

    private GameObject effectObj;

    public void ShowOpenEffect() {
        StartCoroutine(ShowOpenEffectCor());
    }

    IEnumerator ShowOpenEffectCor() {
        UIWidget widget = glow.GetComponent<UIWidget>();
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

    public void SetConfig(CraftCardPrefab viewPrefab) {
        // The product comes from the view prefab, and its sku selects the config entry used for
        // the icon.
        Card = viewPrefab.GetProduct();
        view = viewPrefab;

        ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(Card.sku);

        // The sprite name is the text after the first ':' in icon, so the name must contain a
        // colon.
        icon.spriteName = config.icon.Split(':')[1];
    }


    /// <summary>
    /// This overload sets only the icon; Card and view are left as they were, yet release and
    /// SM_DeleteObject still read view.
    /// </summary>
    public void SetConfig(string ProductType) {
        ExtraCardConfig config = ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(ProductType);

        icon.spriteName = config.icon.Split(':')[1];
    }

    public void OnPress(bool isPressed) {
        if (isPressed) {
            UICamera.currentTouch.pressed = gameObject;
            UICamera.currentTouch.current = gameObject;
            UICamera.currentTouch.dragged = gameObject;

            // The collider grows to 138 x 182 x 5 and z moves by -1. The panel depth rises by one
            // on every press and is not lowered here, so repeated presses keep raising it.
            GetComponent<Collider>().GetComponent<BoxCollider>().size = new Vector3(138, 182, 5);
            transform.localPosition += new Vector3(0, 0, -1);
            gameObject.GetComponent<UIPanel>().depth++;
            
        } else {
            Collider overCollider = UICamera.lastHit.collider;
            // Same stay-or-return rule as the extra card drag, checked against CraftCardSlot; no
            // product-info broadcast follows.
            if ((overCollider != null && !overCollider.gameObject.GetComponent<CraftCardSlot>()) || (overCollider == null || !CanBeDropped)) {
                Hashtable hashParams = new Hashtable();
                hashParams.Add("position", view.transform.position);
                hashParams.Add("easetype", iTween.EaseType.easeOutQuad);
                hashParams.Add("speed", 1300);
                hashParams.Add("oncomplete", "SM_DeleteObject");
                hashParams.Add("oncompletetarget", gameObject);
                iTween.MoveTo(gameObject, hashParams);
            }
        }
    }

    public void SM_DeleteObject() {
        // Both the end of the fly-back and a pick from a slot end here, so the view decides what
        // happens to this object.
        view.DoDrop(gameObject);
    }

    public void SM_DragCardSelected() {
        if (transform.parent != null && transform.parent.GetComponent<CraftCardSlot>() != null) {
            view.PlayPickSound();
            // A card picked from a slot plays the pick sound and goes to DoDrop at once, without
            // flying back.
            SM_DeleteObject();
        }
    }

    /// <summary>
    /// Hides the mark that shows the card cannot be used.
    /// </summary>
    public void HideBanOn() {
        if (banOn != null) banOn.SetActive(false);
    }

    public void DeleteDrag() {
        // Destroys the drag copy directly, without telling the view.
        Destroy(gameObject);
    }
}
