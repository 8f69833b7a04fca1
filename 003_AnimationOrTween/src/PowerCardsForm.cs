/*
 * Builds and filters a scrolling grid of card popups from the shop's current cards. The grid is
 * built or rebuilt whenever OnSummary is heard or the form is enabled. On each build the old
 * popups are destroyed, one prefab is spawned per card that ExtraCardsConfig recognises, and the
 * visibility filter is applied. The four SM_ toggles change the filter flags and re-run the
 * filter. The filter then shows either the enough-cards or the not-enough-cards panel, based on
 * how many popups stayed visible.
 */
using UnityEngine;
using System.Collections.Generic;
public class PowerCardsForm : MonoBehaviour
{
    #region From_MonoInspector
    public UIGrid gridCards;
    public UITable table;
    public UIScrollView panel;
    public GameObject enoughCardsObject;
    public GameObject notEnoughCardsObject;
    public GameObject cardPrefab;
    #endregion
    /// <summary>
    /// Holds the popups spawned by the last InitCardsForm, so they can be destroyed on the next
    /// rebuild and filtered in place.
    /// </summary>
    private List<GameObject> cardPopups = new List<GameObject>();
    private bool showOnlyAvailableCards = false;
    private bool showCommonCards = true;
    private bool showSeldomCards = true;
    private bool showRareCards = true;

    public void OnEnable()
    {
        Messenger.AddListener("OnSummary", OnSummary);
        Messenger.AddListener("OnProducts", OnProducts);
        // Both handlers are also called right after subscribing, so the grid is filled from the
        // data already held without waiting for a broadcast.
        OnSummary();
        OnProducts();
    }

    public void OnDisable()
    {
        Messenger.RemoveListener("OnSummary", OnSummary);
        Messenger.RemoveListener("OnProducts", OnProducts);
    }

    public void OnSummary()
    {
        InitCardsForm();
    }

    void OnProducts()
    {
        ShopController.Instance.RequestSummary();
    }

    void InitCardsForm()
    {
        ClearCardPopups();
        // A null currentCards is treated as an empty array, which leaves no popups and shows the
        // not-enough-cards panel.
        CardProfile[] current_cards = ShopController.Instance.currentCards ?? new CardProfile[0];
        for (int i = 0; i < current_cards.Length; i++)
        {
            // Cards whose sku has no ExtraCardsConfig entry get no popup at all, so they are never
            // counted by the filter.
            if (ExtraCardsConfig.Instance.GetExtraCardsCardBySKU(current_cards[i].sku) == null)
                continue;
            GameObject g2 = (GameObject)Object.Instantiate(cardPrefab);
            g2.transform.parent = gridCards.transform;
            g2.transform.localPosition = Vector3.zero;
            g2.GetComponent<CardPrefab>().Init(current_cards[i]);
            g2.GetComponent<UIDragScrollView>().scrollView = panel;
            cardPopups.Add(g2);
        }
        UpdateCardVisibilityState();
    }

    public void ClearCardPopups()
    {
        foreach (GameObject popup in cardPopups)
        {
            // Unity's Destroy only takes effect at the end of the frame, so each popup is
            // unparented first to keep the Reposition below from laying it out.
            popup.transform.parent = null;
            Object.Destroy(popup);
        }
		cardPopups = new List<GameObject>();
		gridCards.Reposition();
    }

    #region From_MonoMessages
    public void SM_ShowAvailableCards(bool isActive)
    {
        showOnlyAvailableCards = isActive;
        UpdateCardVisibilityState();
    }

    public void SM_ShowCommonCards(bool isActive)
    {
        showCommonCards = isActive;
        UpdateCardVisibilityState();
    }

    public void SM_ShowSeldomCards(bool isActive)
    {
        showSeldomCards = isActive;
        UpdateCardVisibilityState();
    }

    public void SM_ShowRareCards(bool isActive)
    {
        showRareCards = isActive;
        UpdateCardVisibilityState();
    }
    #endregion

    void UpdateCardVisibilityState()
    {
        int cardsCount = 0;
        foreach(GameObject o in cardPopups)
        {
            CardPrefab popup = o.GetComponent<CardPrefab>();
            // A popup stays visible when its rarity's toggle is on. For example, a rare card with
            // showRareCards false is hidden even if it is in use.
            if( ( popup.IsCommon() && showCommonCards ) ||
                ( popup.IsSeldom() && showSeldomCards ) ||
                ( popup.IsRare() && showRareCards ) 
            )
            {
                o.SetActive(true);
                cardsCount++;
                // With the available-only filter on, a card that matched its rarity is hidden
                // again unless IsInUse is true, and the count is taken back.
                if( showOnlyAvailableCards && !popup.IsInUse() ) 
                {
                    o.SetActive(false);
                    cardsCount--;
                }
            } 
            else 
            {
                o.SetActive(false);
            }
        }
        // cardsCount is now exactly the number of popups left active.
        SwitchEnoughNotEnoughPanels(cardsCount);
        gridCards.Reposition();
        panel.ResetPosition();
    }

    public void SwitchEnoughNotEnoughPanels(int cardsCount)
    {
        if (cardsCount > 0)
        {
            enoughCardsObject.SetActive(true);
            notEnoughCardsObject.SetActive(false);
        }
        else
        {
            enoughCardsObject.SetActive(false);
            notEnoughCardsObject.SetActive(true);
        }
    }
}
