/*
 * Acts as a drop target: a card view dropped here while fighting broadcasts its card on
 * "OnMoveCardToTrash"; other drops do nothing.
 */
using UnityEngine;

public class TrashController : MonoBehaviour
{

    void OnDrop(GameObject go)
    {
        CardViewController cardView = go.GetComponent<CardViewController>();
        if (cardView != null && GameController.Instance.IsFighting())
        {
            Messenger.Broadcast<Card>("OnMoveCardToTrash",cardView.card);
        }
    }
}
