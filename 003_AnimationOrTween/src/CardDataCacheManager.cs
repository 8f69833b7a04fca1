/*
 * Holds one shared list of card data, loaded from resources the first time Initialise runs;
 * Instance is null until then. A lookup scans the list and returns the first entry whose UID
 * matches, or null. AddCard appends only entries with a positive UID and does not check for
 * duplicates, so an earlier entry with the same UID wins.
 */
using System.Collections.Generic;

public class CardDataCacheManager
{

    private static CardDataCacheManager _instance;
    public static CardDataCacheManager Instance
    {
        get
        {
            return _instance;
        }
    }

    public static void Initialise()
    {
        if (_instance == null)
        {
            _instance = new CardDataCacheManager();
            _instance.CacheCardData();
        }
    }

    public void Clear()
    {
        _cardDataCache.Clear();
    }

    #region Resources
    public void CacheCardData()
    {
        _cardDataCache.Clear();
        ResourcesHelper.UnloadUnused();
        // The loaded list replaces the old list object, so the Clear above only empties the
        // previous one.
        _cardDataCache = ResourcesHelper.LoadCachedModel<CardData>("CardDataCache");
    }
    #endregion

    #region Caching
    List<CardData> _cardDataCache = new List<CardData>();

    public void AddCard(CardData cardData)
    {
        if (cardData.UID > 0)
        {
            _cardDataCache.Add(cardData);
        }
        else
        {
            DebugUtils.LogWarning("Trying to cache CardData without UID");
        }
    }

    public CardData GetCachedCardById(int cardUID)
    {
        foreach (CardData card in _cardDataCache)
        {
            if (card.UID == cardUID)
                return card;
        }
        return null;
    }

    public bool HasCachedCardById(int cardUID)
    {
        return GetCachedCardById(cardUID) != null;
    }

    #endregion
}
