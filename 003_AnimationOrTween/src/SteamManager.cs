using UnityEngine;
using Steamworks;
using System;

class SteamManager: MonoBehaviour
{
    private static SteamManager _instance;
    private bool m_bInitialized = false;

    protected Steamworks.Callback<GetAuthSessionTicketResponse_t> m_GetAuthSessionTicketResponse;
    private SteamAPIWarningMessageHook_t m_SteamAPIWarningMessageHook;

    private byte[] m_Ticket = null;
    private uint m_pcbTicket;
    private HAuthTicket m_hAuthTicket;

    private Steamworks.Callback<MicroTxnAuthorizationResponse_t> m_MicroTxnAuthorizationResponse;
    protected Steamworks.Callback<UserAchievementStored_t> m_UserAchievementStored;
    protected Steamworks.Callback<UserStatsReceived_t> m_UserStatsReceived;
    private bool m_StatsRequested;

    private bool _statsValid;

    public bool StatsValid
    {
        get { return _statsValid; }
    }

    public static SteamManager Instance
    {
        get
        {
            // The first access creates a GameObject whose Awake sets _instance. It is not assigned
            // here.
            return _instance ?? new GameObject("SteamManager").AddComponent<SteamManager>();
        }
    }

    public static bool Initialized
    {
        get { return Instance.m_bInitialized; }
    }

    static void SteamAPIDebugTextHook(int nSeverity, System.Text.StringBuilder pchDebugText)
    {
        Debug.LogWarning(pchDebugText);
    }

    void Awake()
    {
        // Only one instance of SteamManager at a time!
        if (_instance != null)
        {
            Destroy(gameObject);
            return;
        }
        _instance = this;

        DontDestroyOnLoad(gameObject);

        if (!SteamAPI.IsSteamRunning())
            return;

        if (!Packsize.Test())
        {
            Debug.LogError("[Steamworks.NET] Packsize Test returned false, the wrong version of Steamworks.NET is being run in this platform.", this);
        }

        if (!DllCheck.Test())
        {
            Debug.LogError("[Steamworks.NET] DllCheck Test returned false, One or more of the Steamworks binaries seems to be the wrong version.", this);
        }

        try
        {
            // If Steam is not running or the game wasn't started through Steam, SteamAPI_RestartAppIfNecessary starts the 
            // Steam client and also launches this game again if the User owns it. This can act as a rudimentary form of DRM.
            if (SteamAPI.RestartAppIfNecessary(AppId_t.Invalid))
            {
                Application.Quit();
                return;
            }
        }
        catch (System.DllNotFoundException e)
        { // We catch this exception here, as it will be the first occurrence of it.
            Debug.LogError("[Steamworks.NET] Could not load [lib]steam_api.dll/so/dylib. It's likely not in the correct location. Refer to the README for more details.\n" + e, this);
            Application.Quit();
            return;
        }

        // Initializes the Steamworks API.
        // If this returns false then this indicates one of the following conditions:
        // [*] The Steam client isn't running. A running Steam client is required to provide implementations of the various Steamworks interfaces.
        // [*] The Steam client couldn't determine the App ID of game. If you're running your application from the executable or debugger directly then you must have a [code-inline]steam_appid.txt[/code-inline] in your game directory next to the executable, with your app ID in it and nothing else. Steam will look for this file in the current working directory. If you are running your executable from a different directory you may need to relocate the [code-inline]steam_appid.txt[/code-inline] file.
        // [*] Your application is not running under the same OS user context as the Steam client, such as a different user or administration access level.
        // [*] Ensure that you own a license for the App ID on the currently active Steam account. Your game must show up in your Steam library.
        // [*] Your App ID is not completely set up, i.e. in Release State: Unavailable, or it's missing default packages.
        // Valve's documentation for this is located here:
        // https://partner.steamgames.com/documentation/bootstrap_error
        m_bInitialized = SteamAPI.Init(); // this is required to initialize the Steam API
        if (!m_bInitialized)
        {
            Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed. Refer to Valve's documentation or the comment above this line for more information.", this);
            return;
        }
    }

    void OnEnable()
    {
        if (_instance == null)
        {
            _instance = this;
        }

        if (!m_bInitialized)
            return;

        if (m_SteamAPIWarningMessageHook == null)
        {
            // Set up our callback to recieve warning messages from Steam.
            // You must launch with "-debug_steamapi" in the launch args to recieve warnings.
            m_SteamAPIWarningMessageHook = new SteamAPIWarningMessageHook_t(SteamAPIDebugTextHook);
            SteamClient.SetWarningMessageHook(m_SteamAPIWarningMessageHook);
        }

        // The callbacks are re-created on every enable. The fields keep them from being collected,
        // or Steam events would stop arriving.
        m_GetAuthSessionTicketResponse = Steamworks.Callback<GetAuthSessionTicketResponse_t>.Create(OnGetAuthSessionTicketResponse);
        m_MicroTxnAuthorizationResponse = Steamworks.Callback<MicroTxnAuthorizationResponse_t>.Create(OnMicroTxnAuthorizationResponse);
        m_UserAchievementStored = Steamworks.Callback<UserAchievementStored_t>.Create(OnUserAchievementStored);
        m_UserStatsReceived = Steamworks.Callback<UserStatsReceived_t>.Create(OnUserStatsReceived);

        Messenger.AddListener<TrophiesResponse>("OnTrophies", OnTrophies);
    }

    public void OnDisable()
    {
        Messenger.RemoveListener<TrophiesResponse>("OnTrophies", OnTrophies);
    }

    private void OnTrophies(TrophiesResponse response)
    {
        TrophyDetails[] trophies = response.Trophies;

        Predicate<TrophyDetails> predicate = new Predicate<TrophyDetails>(CheckTrophy);

        // Only trophies with Completed == 1 are unlocked, and only once stats have been received.
        FinalizeTrophy(Array.FindAll<TrophyDetails>(trophies, predicate));
    }

    private static bool CheckTrophy(TrophyDetails trophy)
    {
        return trophy.state == 1;
    }

    private void OnDestroy()
    {
        // A duplicate destroyed in Awake must not shut down the Steam API still used by the real
        // instance.
        if (_instance != this)
            return;

        _instance = null;

        Finish();
    }
    
    public void Finish()
    {
        if (!m_bInitialized)
            return;

        // Shutdown the Steamworks API
        SteamAPI.Shutdown();
    }

    void Update()
    {
        if (!m_bInitialized)
            return;

        // Keeps retrying until the request is accepted. _statsValid turns true later in
        // OnUserStatsReceived.
        if (!m_StatsRequested)
            m_StatsRequested = SteamUserStats.RequestCurrentStats();
        
        // Run Steam client callbacks
        SteamAPI.RunCallbacks();
    }

    public void LoginUser()
    {
        if (!SteamAPI.IsSteamRunning())
            return;

        Debug.LogWarning("LoginUser - " + m_bInitialized);

        // A fresh buffer for each call. The login sends all 1024 bytes, not just m_pcbTicket, so
        // the trailing zeros are included in the hex string.
        m_Ticket = new byte[1024];

        m_hAuthTicket = SteamUser.GetAuthSessionTicket(m_Ticket, 1024, out m_pcbTicket);
    }

    public void FinalizeTrophy(TrophyDetails[] trophies)
    {
        // Achievements requested before stats arrive are dropped and not queued.
        if (_statsValid)
        {
            foreach (var item in trophies)
            {
                SteamUserStats.SetAchievement(item.code);
            }
            SteamUserStats.StoreStats();
        }
    }

    private void OnGetAuthSessionTicketResponse(GetAuthSessionTicketResponse_t result)
    {
        // A ticket response after authentication is ignored, so the user logs in only once.
        if (result.m_eResult == EResult.k_EResultOK && !NetworkController.IsAuthenticated)
        {

            // The ticket is sent as a hex string with no dashes, for example bytes 0A FF become
            // "0AFF".
            NetworkController.Instance.login_Steam(SteamUser.GetSteamID().ToString(), BitConverter.ToString(m_Ticket).Replace("-", string.Empty));
        }
    }

    public void RequestResponse()
    {
        NetworkController.Instance.login_Steam(SteamUser.GetSteamID().ToString(), GetAccessKey());
    }

    private void OnMicroTxnAuthorizationResponse(MicroTxnAuthorizationResponse_t pCallback)
    {
        // Only authorised transactions reach the shop. Declined ones are ignored silently.
        if (pCallback.m_bAuthorized == 1)
        {
            // The user agreed to pay for the microtransactions
            ShopController.Instance.DoSteamPurchaseCompleted((uint)pCallback.m_unAppID, pCallback.m_ulOrderID.ToString());
        }
    }

    private void OnUserAchievementStored(UserAchievementStored_t pCallback)
    {
    }

    private void OnUserStatsReceived(UserStatsReceived_t pCallback)
    {
        if (!Initialized)
            return;

        // Matches only when the game id equals the running app id, so stats for any other game id
        // leave _statsValid false.
        if (pCallback.m_nGameID == (ulong)SteamUtils.GetAppID() && pCallback.m_eResult == EResult.k_EResultOK)
        {
            _statsValid = true;
        }
    }

    /// <summary>The signed-in Steam user's id (what a merge sends).</summary>
    public string GetSteamPlayerID()
    {
        return SteamUser.GetSteamID().ToString();
    }

    public string GetUserName()
    {
        return SteamFriends.GetPersonaName();
    }

    public string GetAccessKey()
    {
        // Returns an empty string before LoginUser has run.
        if (m_Ticket != null)
        {
            return BitConverter.ToString(m_Ticket).Replace("-", string.Empty);
        }
        else
        {
            return string.Empty;
        }
    }
}
