/*
 * Lists the player's cards in a scrollable grid, or shows an empty-state object when there are
 * none. On enable it builds the view, asks the shop for a summary and rebuilds again on every
 * "OnSummary" message. Each card counted by amountValue plus inUse above zero gets its own
 * ProfileCard instance. That instance is parented to the grid and linked to the scroll view for
 * dragging.
 */
using System;
using UnityEngine;

public partial class CardsUsageForm : MonoBehaviour
{
    public UIScrollView panel;
    public UIGrid cardsList;
    public GameObject cardInfoPrefab;

    public GameObject cardsOwned, cardsEmpty;

    private BetterList<GameObject> cardsParts = new BetterList<GameObject>();

    #region Unity

    void OnEnable()
    {
        HandleInitView();
        HandleShopLoaded();
        Messenger.AddListener("OnSummary", HandleInitView);
    }

    void OnDisable()
    {
        Messenger.RemoveListener("OnSummary", HandleInitView);
    }

    private void HandleShopLoaded()
    {
        ShopController.Instance.RequestSummary();
    }

    #endregion

    private void HandleInitView()
    {
        FullRefresh();
    }

    private void CreateRecord()
    {
        ClearRecords();
        // A card that is entirely in use still counts; for example, amountValue 0 with inUse 1 is
        // listed.
        var cards = Array.FindAll(ShopController.Instance.currentCards, card => card.amountValue + card.inUse > 0);
        foreach (var card in cards)
        {
            var cardInfo_go = (GameObject)Instantiate(cardInfoPrefab);
            cardInfo_go.transform.parent = cardsList.transform;
            cardInfo_go.transform.localPosition = Vector3.zero;
            ProfileCard pCard = cardInfo_go.GetComponent<ProfileCard>();
            pCard.InitData(card);
            cardInfo_go.GetComponent<UIDragScrollView>().scrollView = panel;
            cardsParts.Add(cardInfo_go);
        }
        // Asks the grid to lay out the newly added children.
        cardsList.repositionNow = true;
    }

    public void FullRefresh()
    {
        var cards = Array.FindAll(ShopController.Instance.currentCards, card => card.amountValue + card.inUse > 0);
        if (cards == null || cards.Length == 0)
        {
            cardsEmpty.SetActive(true);
            cardsOwned.SetActive(false);
        }
        else
        {
            cardsEmpty.SetActive(false);
            cardsOwned.SetActive(true);
            CreateRecord();
        }
    }
}
