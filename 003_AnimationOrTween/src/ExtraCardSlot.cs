/*
 * Accepts a card dropped onto this slot. OnDrop forwards to OnDrop_Old, which ignores objects
 * without a DragCard or whose CanBeDropped is false. Otherwise it plays the card view's sound,
 * reparents the card under the slot, snaps and resizes it, then calls SwitchState.
 */
using UnityEngine;

public class ExtraCardSlot : MonoBehaviour
{
    #region Excesive iOS 7 calls

    public void OnDrop(GameObject go)
    {
        OnDrop_Old(go);
    }

    public void OnDrop_Old(GameObject go)
    {
        var dragCard = go.GetComponent<DragCard>();

        if (dragCard == null || !dragCard.CanBeDropped)
        {
            return;
        }

        if (dragCard.view != null)
        {
            dragCard.view.PlaySound();
        }

        //xx: set up
        var card = dragCard.transform;

        //xx: parenting
        card.parent = null;
        card.parent = transform;
        //xx: get component collider
        card.gameObject.collider.enabled = true;

        ////xx: snap to
        card.position = transform.position;
        card.collider.GetComponent<BoxCollider>().size = new Vector3(120.0f, 160.0f, 18.0f);

        //xx: scale
        card.localScale = new Vector3(0.9f, 0.9f, 1.0f);

        dragCard.SwitchState();
    }

    #endregion
}
