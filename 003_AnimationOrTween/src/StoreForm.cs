/*
 * Runs a tabbed store screen, with a UIGrid of purchasable items for each tab and one tab visible
 * at a time. OnEnable refreshes the products, hides every tab, opens the teams tab, and then
 * subscribes to Messenger events. Those events switch tabs, refresh products or pass on
 * product-info requests, and OnDisable removes the same listeners. Every tab switch goes through
 * the currentTab setter, which hides the previous tab through guiController, then activates and
 * shows the new one. Each grid builder loads a prefab, makes one instance per product under its
 * grid, and keeps the instances in a per-grid handle list.
 */
using UnityEngine;

public partial class StoreForm : MonoBehaviour
{
	public UIGrid grid;
    public UIGrid gridTeams;
    public UIGrid gridBoosters;
    public UIGrid gridAvatars;
    public UIGrid gridFeatures;
    public UIGrid gridBank;
    public GameObject tabTeams;
    public GameObject tabCards;
    public GameObject tabAvatars;
    public GameObject tabFeatures;
    public GameObject tabFreeCoins;
    public GameObject buttonRestorePurchases;
    public GameObject buttonFreeCoins;
    public SlidingPopup slidingPopup;
    public GUIController guiController;
    /// <summary>
    /// Backing field for currentTab; ResetStoreTabs clears it directly, so no hide call runs for a
    /// tab that was just deactivated.
    /// </summary>
    private GameObject _currentTab;
    private GameObject currentTab
    {
        get
        { 
            return _currentTab;
        }
        set
        {
            // Assigning the tab that is already current does nothing, so re-selecting the open tab
            // does not replay its show.
            if (_currentTab != value)
            {
                if (_currentTab != null)
                {
                    guiController.HideObject(_currentTab);
                }

                _currentTab = value;
                if (_currentTab != null)
                {
                    // ResetStoreTabs leaves every tab inactive, so the object is switched on
                    // before guiController shows it.
                    _currentTab.SetActive(true);
                    guiController.ShowObject(_currentTab);
                }
            }
        }
    } 

    /// <summary>
    /// Copy of the inventory balance, refreshed each time HandleBoostersGrid runs.
    /// </summary>
    private int currentPocketCoins = 0;

    /// <summary>
    /// Each list records the instances added to one grid; in this code only the boosters list is
    /// emptied and its objects destroyed before a rebuild.
    /// </summary>
    private BetterList<GameObject> gridTeamsHandle = new BetterList<GameObject>();
    private BetterList<GameObject> gridBoostersHandle = new BetterList<GameObject>();
    private BetterList<GameObject> gridAvatarsHandle = new BetterList<GameObject>();
    private BetterList<GameObject> gridFeaturesHandle = new BetterList<GameObject>();

    /// <summary>
    /// Order matters: products are filled first, then every tab is hidden and _currentTab is
    /// nulled, so the teams assignment differs from the field and the setter really shows that tab.
    /// </summary>
    public void OnEnable()
    {
        HandleProducts();
        ResetStoreTabs();
        SM_ShowTabTeams();


        // Each AddListener here has a matching RemoveListener with the same event name and handler
        // in OnDisable, so enabling the form again does not stack handlers.
        Messenger.AddListener("OnProducts", HandleProducts);
        Messenger.AddListener<BaseProductConfig>("ShowProductInfo", ShowProductInfo);
        Messenger.AddListener("OnShowTabFreeCoins", SM_ShowTabFreeCoins);
        Messenger.AddListener("OnShowTabAvatar", SM_ShowTabAvatars);
        Messenger.AddListener("OnShowTabFeatures", SM_ShowTabFeatures);
        Messenger.AddListener("OnShowTabCards", SM_ShowTabCards);
    }

    /// <summary>
    /// Sets the field rather than the setter, so no HideObject call is made; the next currentTab
    /// assignment is treated as a fresh show.
    /// </summary>
    public void ResetStoreTabs()
    {
        tabCards.SetActive(false);
        tabAvatars.SetActive(false);
        tabFeatures.SetActive(false);
        tabFreeCoins.SetActive(false);
        tabTeams.SetActive(false);
        _currentTab = null;

    }

    public void OnDisable()
    {
        Messenger.RemoveListener("OnProducts", HandleProducts);
        Messenger.RemoveListener<BaseProductConfig>("ShowProductInfo", ShowProductInfo);
        Messenger.RemoveListener("OnShowTabFreeCoins", SM_ShowTabFreeCoins);
        Messenger.RemoveListener("OnShowTabAvatar", SM_ShowTabAvatars);
        Messenger.RemoveListener("OnShowTabFeatures", SM_ShowTabFeatures);
        Messenger.RemoveListener("OnShowTabCards", SM_ShowTabCards);
    }


    /// <summary>
    /// Loops to GetProductsCount and indexes TeamList, so it relies on the count never exceeding
    /// the list length.
    /// </summary>
    private void HandleTeamsGrid()
    {
        int countTeams = TeamsConfig.Instance.GetProductsCount();
        System.Collections.Generic.List<TeamConfig> teams = TeamsConfig.Instance.TeamList();

        for (int i = 0; i < countTeams; i++)
        {
            // The resource is loaded as a prefab and a fresh copy is instantiated for each team.
            GameObject newTeamObject = Instantiate(ResourcesHelper.Load("HUD/StoreTeamPrefab", typeof(GameObject)) as GameObject) as GameObject;
            // Parented under the grid at the local origin; the grid later lays the children out.
            newTeamObject.transform.parent = gridTeams.transform;
            newTeamObject.transform.localPosition = Vector3.zero;
            newTeamObject.GetComponent<StoreTeamPrefab>().Init(teams[i]);

            gridTeamsHandle.Add(newTeamObject);
        }

        // Asks the UIGrid to re-lay out its children on its next update.
        gridTeams.repositionNow = true;
    }

    private void HandleBoostersGrid()
    {

        currentPocketCoins = ShopController.Instance.currentInventory.balance;

        // Old booster tiles are destroyed from the end backwards and the list is cleared, so a
        // rebuild does not leave earlier tiles behind.
        for (int i = gridBoostersHandle.size-1; i >=0 ; i--)
        {
            Destroy(gridBoostersHandle[i]);
        }
        gridBoostersHandle.Clear();
         
        int countBoosters = BoosterPacksConfig.Instance.GetProductCount();

        // One tile per booster product, added in the order GetProducts yields them.
        foreach (BoosterPackConfig booster in BoosterPacksConfig.Instance.GetProducts())
        {
            GameObject newBoosterObject = Instantiate(ResourcesHelper.Load("HUD/StoreBoosterPrefab", typeof(GameObject)) as GameObject) as GameObject;
            newBoosterObject.transform.parent = gridBoosters.transform;
            newBoosterObject.transform.localPosition = Vector3.zero;
            newBoosterObject.GetComponent<StoreBoosterPrefab>().Show(booster);

            gridBoostersHandle.Add(newBoosterObject);
        }
        gridBoosters.repositionNow = true;

    }

    private void HandleAvatarsGrid()
    {
        int countAvatars = AvatarsConfig.instance.GetProductsCount();
        // Each name gets a numeric prefix so the grid sorts in index order. With 12 avatars, i =
        // 0..11 gives prefixes 12..23, all two digits. With 10 or fewer, the prefixes 0..9 are
        // single digits.
        for (var i = 0; i < countAvatars; i++)
        {
            GameObject obj = Instantiate(ResourcesHelper.Load("HUD/StoreAvatarsPrefab", typeof(GameObject)) as GameObject) as GameObject;
            obj.transform.parent = gridAvatars.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.GetComponent<StoreAvatarsPrefab>().Show(AvatarsConfig.instance.avatarList[i]);

            // Hack to be able to properly sort the objects in the grid.
            obj.name = (countAvatars > 10 ? countAvatars + i :  i).ToString() + obj.name;

            gridAvatarsHandle.Add(obj);
        }

    }

    /// <summary>
    /// Builds exactly two feature tiles, team colors and then spyglass, in that order.
    /// </summary>
    private void HandleFeaturesGrid()
    {
        GameObject obj = Instantiate(ResourcesHelper.Load("HUD/StoreFeaturePrefab", typeof(GameObject)) as GameObject) as GameObject;
        obj.transform.parent = gridFeatures.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<StoreFeaturePrefab>().Show(TeamColorsConfig.Instance);
        gridFeaturesHandle.Add(obj);

        obj = Instantiate(ResourcesHelper.Load("HUD/StoreFeaturePrefab", typeof(GameObject)) as GameObject) as GameObject;
        obj.transform.parent = gridFeatures.transform;
        obj.transform.localPosition = Vector3.zero;
        obj.GetComponent<StoreFeaturePrefab>().Show(SpyglassConfig.Instance);
        gridFeaturesHandle.Add(obj);
    }

    /// <summary>
    /// Refresh entry used at enable and on the OnProducts event; the boosters grid is rebuilt here
    /// directly.
    /// </summary>
    private void HandleProducts()
    {
        UpdateTeamsGrid();
        HandleBoostersGrid();
        UpdateAvatarsGrid();
        UpdateFeaturesGrid();
    }

    /// <summary>
    /// Passes the product on under the name UpdateProductInfoForm, so the tiles' ShowProductInfo
    /// broadcasts end up with the info form.
    /// </summary>
    private void ShowProductInfo(BaseProductConfig config)
    {
        Messenger.Broadcast("UpdateProductInfoForm", config);
    }

    /// <summary>
    /// Each tab handler makes its tab current and then refreshes that tab's grid; the free-coins
    /// tab has no grid to refresh.
    /// </summary>
    public void SM_ShowTabTeams()
    {
        currentTab = tabTeams;
        UpdateTeamsGrid();
    }

    public void SM_ShowTabCards()
    {
        currentTab = tabCards;
        HandleBoostersGrid();
    }

    public void SM_ShowTabAvatars()
    {
        currentTab = tabAvatars;
        UpdateAvatarsGrid();
    }

    public void SM_ShowTabFeatures()
    {
        currentTab = tabFeatures;
        UpdateFeaturesGrid();
    }

    public void SM_ShowTabFreeCoins()
    {
        currentTab = tabFreeCoins;
    }

    public void SM_RestorePurchases()
    {
        ShopController.Instance.RestorePurchases();
    }

    
}
