/*
 * Sends friend, profile, preference and game-poll requests to the server and handles their answers
 * for the partial NetworkController. Each call adds a new Request component to this GameObject,
 * often blocks the UI with a localization key, sets POST fields and calls PostSession with a
 * success handler plus a connection-failure handler. Handlers switch on the response Code,
 * broadcast Messenger events on success and pass any error key or server message to UnblockUI. The
 * fields _requestFriendSearch, _requestFriendsList, _requestPreferences and _requestGame hold
 * in-flight requests and act as guards, because a Unity object reference tests false once it is
 * null or destroyed. Successful friend changes start a silent UpdateFriendsList, and a successful
 * preferences fetch can chain into SyncProfile.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class NetworkController : MonoBehaviour
{
    public bool OnSearchFriend(string username)
    {
        // Refuses to send while the previous search Request is still alive; the add, accept and
        // decline success handlers below set this field to null so a new search can start.
        if (_requestFriendSearch) return false;

        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Searching");

        // Stored right after BlockUI so a second call made before the answer arrives is refused by
        // the guard above.
        _requestFriendSearch = request;

        request.Clear();
        request.SetField("username", username);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS,
            (r) =>
            {
                string error = string.Empty;

                // 200 broadcasts the whole response as "OnSearchFriend"; 500 is shown as the key
                // error_OpponentNotFound instead of the server text; any other code shows
                // r.Message.
                switch (r.Code)
                {
                    case 200:

                        Messenger.Broadcast("OnSearchFriend", r);

                        break;
                    case 500:
                        error = "error_OpponentNotFound";
                        break;
                    default:
                        error = r.Message;
                        break;
                }

                // On 200 the error stays empty, so UnblockUI only releases this request's block.
                UnblockUI(r.request, error, r.errorCode);
            }, OnConnectionReceived);

        return true;
    }

    /// <summary>
    /// Same flow as OnSearchFriend against METHOD_FRIENDS_SEARCH, sharing its guard field and its
    /// "OnSearchFriend" broadcast, so listeners cannot tell which of the two endpoints answered.
    /// </summary>
    public bool OnSearchPlayersSteam(string username)
    {
        if (_requestFriendSearch) return false;

        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Searching");

        _requestFriendSearch = request;

        request.Clear();
        request.SetField("username", username);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_SEARCH,
            (r) =>
            {
                string error = string.Empty;

                switch (r.Code)
                {
                    case 200:

                        Messenger.Broadcast("OnSearchFriend", r);

                        break;
                    case 500:
                        error = "error_OpponentNotFound";
                        break;
                    default:
                        error = r.Message;
                        break;

                }

                UnblockUI(r.request, error, r.errorCode);
            }, OnConnectionReceived);

        return true;
    }

    public bool OnAddToFriends(PreferencesResponse player)
    {
        // No guard field here, so every call adds a new Request and posts again.
        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Loading");

        request.Clear();

        request.SetField("userId", player.Id);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_ADD, (r) =>
        {
            string error = string.Empty;

            switch (r.Code)
            {
                case 200:
                    // Frees the search slot so the user can search again after adding someone.
                    _requestFriendSearch = null;
                    // Empty loading text makes this a silent refresh: it runs only when
                    // authenticated and no list request is pending, and its bool result is
                    // ignored.
                    NetworkController.Instance.UpdateFriendsList(string.Empty);

                    break;
                default:
                    error = r.Message;
                    break;

            }

            UnblockUI(r.request, error, r.errorCode);
        }, OnConnectionReceived);

        return true;
    }

    public bool UpdateFriendsList(string loadingText)
    {
        // A userId of 0 means no userId field is sent.
        return UpdateFriendsList(loadingText, 0);
    }

    /// <summary>
    /// Refreshes the friends list with a delta token. An empty loadingText marks a silent
    /// background refresh: it runs only when _IsAuthenticated is set and never
    /// shows a message. In all cases only one list request may be in flight.
    /// </summary>
    public bool UpdateFriendsList(string loadingText, int userId)
    {
        if (string.IsNullOrEmpty(loadingText))
        {
            if (!_IsAuthenticated) return false;

            if (_requestFriendsList) return false;
        }

        // Holds for every caller, so a visible refresh requested while a silent one is pending
        // also returns false.
        if (_requestFriendsList) return false;

        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, loadingText);

        _requestFriendsList = request;

        request.Clear();

        // _friendsUpdated is the updateAt token from the last 200 answer; OnUpdateFriendsList
        // treats a 304 answer as no change since that token.
        request.SetField("updatedAt", _friendsUpdated);

        if (userId != 0) request.SetField("userId", userId);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_LIST, OnUpdateFriendsList, OnConnectionReceived);

        return true;
    }

    public bool OnAcceptFriend(int playerId)
    {
        return OnAcceptFriend(playerId, null);
    }

    /// <summary>
    /// onSuccess runs only on code 200, after the silent list refresh has been requested but before
    /// it has answered.
    /// </summary>
    public bool OnAcceptFriend(int playerId, Callback onSuccess)
    {
        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Loading");

        request.Clear();

        request.SetField("userId", playerId);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_ACCEPT, (r) =>
        {
            string error = string.Empty;

            switch (r.Code)
            {
                case 200:

                    _requestFriendSearch = null;
                    NetworkController.Instance.UpdateFriendsList(string.Empty);
                    if (onSuccess != null) onSuccess();

                    break;
                default:
                    error = r.Message;
                    break;

            }

            UnblockUI(r.request, error, r.errorCode);
        }, OnConnectionReceived);

        return true;
    }

    public bool OnDontAcceptFriend(int playerId)
    {
        return OnDontAcceptFriend(playerId, null);
    }

    /// <summary>
    /// Mirrors OnAcceptFriend, posting to METHOD_FRIENDS_DECLINE.
    /// </summary>
    public bool OnDontAcceptFriend(int playerId, Callback onSuccess)
    {
        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Loading");

        request.Clear();

        request.SetField("userId", playerId);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_DECLINE, (r) =>
        {
            string error = string.Empty;

            switch (r.Code)
            {
                case 200:

                    _requestFriendSearch = null;
                    NetworkController.Instance.UpdateFriendsList(string.Empty);
                    if (onSuccess != null) onSuccess();

                    break;
                default:
                    error = r.Message;
                    break;

            }

            UnblockUI(r.request, error, r.errorCode);
        }, OnConnectionReceived);

        return true;
    }

    public bool DeleteFriend(int playerId)
    {
        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Loading");

        request.Clear();

        request.SetField("userId", playerId);

        // The answer is handled by OnFriendsChanged rather than an inline handler.
        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_FRIENDS_REMOVE, OnFriendsChanged, OnConnectionReceived);

        return true;
    }

    /// <summary>
    /// Same code mapping as the inline handlers of the two search methods, in a named form that
    /// fits a PostSession callback.
    /// </summary>
    void OnSearchPlayers(PreferencesResponse r)
    {
        string error = string.Empty;

        switch (r.Code)
        {
            case 200:

                Messenger.Broadcast("OnSearchFriend", r);

                break;
            case 500:
                error = "error_OpponentNotFound";
                break;
            default:
                error = r.Message;
                break;

        }

        UnblockUI(r.request, error, r.errorCode);
    }

    /// <summary>
    /// Posts the id and OAuth token; the answer is parsed as AuthResponse and passed to onAccount.
    /// No guard keeps two logins from overlapping.
    /// </summary>
    public void login_Steam(string id, string oauthToken)
    {
        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Loading");

        request.Clear();

        request.SetField("id", id);

        request.SetField("oauth_token", oauthToken);

        request.PostSession<AuthResponse>(BASE_URL + METHOD_LOGIN_STEAM, onAccount, OnConnectionReceived);
    }


    void OnUpdateFriendsList(PreferencesResponse r)
    {
        string error = string.Empty;

        switch (r.Code)
        {
            // Both cached lists are rebuilt from scratch, not merged. An entry goes to
            // currentFriends when accept is 1 and to currentFriendsRequsted when requested is 2,
            // so {accept:1, requested:2} lands in both and {accept:0, requested:0} in neither.
            case 200:
                _friendsUpdated = r.updateAt;
                currentFriends.Clear();
                currentFriendsRequsted.Clear();
                foreach (var z in r.list)
                {
                    if (z.accept == 1)
                    {
                        currentFriends.Add(z);
                    }

                    if (z.requested == 2)
                    {
                        currentFriendsRequsted.Add(z);
                    }
                }

                // Listeners get the full list, including entries that went into neither cached
                // list.
                Messenger.Broadcast("OnFriendsList", r.list);

                // Runs only on 200, after the broadcast.
                OnFriendsListLoaded();

                break;
            // 304 leaves the cached lists and _friendsUpdated untouched and only notifies
            // listeners.
            case 304:

                Messenger.Broadcast("OnUpdateFriendsList");

                break;
            default:
                error = r.Message;
                break;
        }

        UnblockUI(r.request, error, r.errorCode);
    }

    /// <summary>
    /// Variant used after a lobby delete: on 200 every entry goes into currentFriends whatever its
    /// accept value, currentFriendsRequsted is left as it was, and OnFriendsListLoaded is not
    /// called.
    /// </summary>
    void OnUpdateFriendsListWhithoutArr(PreferencesResponse r)
    {
        string error = string.Empty;

        switch (r.Code)
        {
            case 200:
                _friendsUpdated = r.updateAt;
                currentFriends.Clear();
                foreach (var z in r.list)
                {
                    currentFriends.Add(z);
                }

                Messenger.Broadcast("OnFriendsList", r.list);

                break;
            case 304:

                Messenger.Broadcast("OnUpdateFriendsList");

                break;
            default:
                error = r.Message;
                break;
        }

        UnblockUI(r.request, error, r.errorCode);
    }

    public bool DeleteLobbyFriend(int playerId)
    {
        Request request = gameObject.AddComponent<Request>();

        BlockUI(request, "const_Deleting");

        request.Clear();

        request.SetField("userId", playerId);

        // The delete endpoint answers with a complete friends list, so it is handled as a list
        // refresh.
        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_DELETE_FRIEND, OnUpdateFriendsListWhithoutArr, OnConnectionReceived);

        return true;
    }

    /// <summary>
    /// Picks the next game to show. Unseen games come first. Then, outside the picked-heroes tab,
    /// the ready game at index _readyGameIndex is used, or -1 means none. That
    /// index is not range-checked here.
    /// </summary>
    public GameReference GetPriorityGames()
    {


        if (unseenGames.size > 0)
        {
            // Unseen games win over ready games and over the Mulligan rule below.
            return unseenGames[0];
        }

        if (_readyGameIndex > -1
            && readyGames != null && readyGames.Count > 0)
        {

            // While the current game is in Mulligan, the first ready game not in Mulligan is
            // returned; for example with three ready games where only index 2 is past Mulligan,
            // index 2 is returned whatever _readyGameIndex holds. If all are in Mulligan the loop
            // falls through.
            if (Instance.currentGame != null && Instance.currentGame.gameState == GameState.Mulligan)
            {
                for (int i = 0; i < readyGames.Count; i++)
                {
                    var reference = readyGames[i];

                    if (reference.gameState != (int)GameState.Mulligan)
                    {
                        return reference;
                    }
                }
            }

            return readyGames[_readyGameIndex];
        }

        return null;
    }

    public void PollCurrentGame()
    {
        // Background poll: no UI block and connection failures are not reported.
        PollCurrentGame(false);
    }

    public void PollCurrentGame(bool blockUI)
    {

        // A poll never overlaps a preferences request or a pending game request, including one
        // started by OnTurnReady.
        if (_requestPreferences || _requestGame) return;

        Request request = gameObject.AddComponent<Request>();

        if (blockUI)
        {
            BlockUI(request, "const_ConnectingToServer");
        }


        // Claimed even when the UI is not blocked, so the guard above works for silent polls too.
        _requestGame = request;

        request.Clear();
        // User id comes from local prefs; currentGame must be set, since its ct is sent as the
        // turn number.
        request.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
        request.SetField("gameId", currentID);
        request.SetField("turnNumber", currentGame.ct);

        // Posts to _BATTLE_PATH without the BASE_URL prefix; the failure callback forwards to
        // OnConnectionReceived only when blockUI is true.
        request.PostSession<GameResponse>(_BATTLE_PATH,
            OnEnterInCurrentGame, (c) =>
            {
                if (blockUI) OnConnectionReceived(c);
            });
    }

    public void OnTurnReady(Callback onSuccess)
    {
        // No guard: this replaces whatever is stored in _requestGame, even a pending poll.
        Request request = gameObject.AddComponent<Request>();

        _requestGame = request;

        request.Clear();
        request.SetField("userId", PlayerPrefsExt.GetInt("user_id"));
        request.SetField("gameId", currentID);
        request.SetField("turnNumber", currentGame.ct);

        // Also claims the poll slot, which stops PollCurrentGame from polling during a turn-ready
        // request.
        request.PostSession<GameResponse>(BASE_URL + "blitz/actions",
            OnEnterInCurrentBlitzGame, (c) =>
            {
                // onSuccess is invoked from the connection-failure callback, after
                // OnConnectionReceived; a successful answer goes only to
                // OnEnterInCurrentBlitzGame.
                OnConnectionReceived(c);
                if (onSuccess != null) onSuccess();
            });
    }

    /// <summary>
    /// Connection-failure handler that reports the failure and then tells listeners the turn submit
    /// failed.
    /// </summary>
    void OnSubmitTurn(Request c)
    {
        OnConnectionReceived(c);
        Messenger.Broadcast("OnTurnSubmitFail");
    }

    public void SyncProfile()
    {
        // Requires authentication; no UI block, so the answer handler calls no UnblockUI.
        if (!_IsAuthenticated) return;
        if (_requestPreferencesIndex)
        {
            // Closes any pending preferences-index request before the push.
            _requestPreferencesIndex.Close();
        }

        Request request = gameObject.AddComponent<Request>();

        // Unlike SendPreferences there is no check here; any request already stored in
        // _requestPreferences is replaced.
        _requestPreferences = request;

        request.Clear();
        request.SetField("colorHost", PlayerPrefsExt.GetInt("color_host"));
        request.SetField("colorGuest", PlayerPrefsExt.GetInt("color_guest"));
        request.SetField("avatarId", PlayerPrefsExt.GetInt("avatar_id"));
        // Both progress values are sent as the raw JSON strings stored locally.
        request.SetField("tutorialProgress", PlayerPrefsExt.GetString("Passed Tutorials"));
        request.SetField("compaign", PlayerPrefsExt.GetString("Passed Challenges"));

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_UPDATE, (r) =>
        {
            switch (r.Code)
            {
                case 200:
                    // The profile stays dirty unless the server answers 200.
                    IsProfileDirty = false;
                    UpdateTutorialStateProgress(r);
                    Messenger.Broadcast("OnBalance", r.balance, true);
                    break;

                // 401 and 418 are ignored silently; any other non-200 code goes to
                // DebugUtils.Assert.
                case 401:
                case 418:
                    break;

                default:
                    DebugUtils.Assert(r);
                    break;
            }

        }, OnConnectionReceived);
    }

    void IM_Preferences()
    {
        // Preferences are fetched over HTTP only when IsWSAvailable is false.
        if (IsWSAvailable) return;
        SendPreferences();
    }

    public void OnShowPlayerProfile(int steamId)
    {
        OnShowPlayerProfile(steamId, true);
    }

    public bool OnShowPlayerProfile(int steamId, bool blockUI)
    {
        Request request = gameObject.AddComponent<Request>();

        if (blockUI)
        {
            BlockUI(request, "const_Loading");
        }

        request.Clear();
        // The id argument is sent under the field name "userID".
        request.SetField("userID", steamId);

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_USER_INFO, OnShowPlayerProfile, OnConnectionReceived);

        return true;
    }

    void OnShowPlayerProfile(PreferencesResponse r)
    {
        // Unblocks first and with no error text, so a failed lookup never shows a message.
        UnblockUI(r.request);

        switch (r.Code)
        {
            case 200:


                Messenger.Broadcast("OnShowPlayerProfile", r);

                break;

            case 304:
            case 401:
            case 418:
                break;

            default:
                DebugUtils.Assert(r);
                break;
        }
    }

    /// <summary>
    /// Returns false when unauthenticated or when a preferences request is already pending;
    /// otherwise closes any pending index request and fetches.
    /// </summary>
    public bool SendPreferences()
    {
        if (!_IsAuthenticated)
        {
            return false;
        }

        if (_requestPreferences)
        {
            return false;
        }

        if (_requestPreferencesIndex)
        {
            _requestPreferencesIndex.Close();
        }

        Request request = gameObject.AddComponent<Request>();

        _requestPreferences = request;

        request.Clear();

        // The version token is sent only once a positive updateAt has been stored by
        // OnPreferences.
        if (_LastPreferencesVersion > 0)
        {
            request.SetField("updatedAt", _LastPreferencesVersion);
        }

        request.PostSession<PreferencesResponse>(BASE_URL + METHOD_PREFERENCES, OnPreferences, OnConnectionReceived);

        return true;
    }

    void OnPreferences(PreferencesResponse response)
    {
        OnPreferences(response, false);
    }

    /// <summary>
    /// isLogin true skips the level-up broadcast but still stores the level.
    /// </summary>
    void OnPreferences(PreferencesResponse response, bool isLogin)
    {
        switch (response.Code)
        {
            case 200:

                // The merge block below runs only while the stored "updated_at" string is empty.
                if (PlayerPrefsExt.GetString("updated_at") == string.Empty)
                {
                    // Server avatar and colours overwrite the local prefs.
                    PlayerPrefsExt.SetInt("avatar_id", response.avatarId);
                    PlayerPrefsExt.SetInt("color_host", response.colorHost);
                    PlayerPrefsExt.SetInt("color_guest", response.colorGuest);

                    var stringTutorial = PlayerPrefsExt.GetString("Passed Challenges");

                    var localTutorialsHash = new Dictionary<string, string>();

                    if (!string.IsNullOrEmpty(stringTutorial))
                    {
                        try
                        {
                            // The stored "Passed Challenges" value is read as a JSON object of
                            // string keys to string values. When key "100" holds "3" and the
                            // achievement is missing, the achievement counter is set and
                            // challenges are re-read.
                            localTutorialsHash = MiniJsonExtensions.HashtableToDictionary<string, string>(MiniJsonExtensions.hashtableFromJson(stringTutorial));

                            if (localTutorialsHash.ContainsKey("100") && localTutorialsHash["100"] == "3")
                            {
                                if (!UserController.Instance.HasAchievment("succes.tutorials"))
                                {
                                    AchievementsController.Instance.succesTutorials = 1;

                                    ChallengesConfigCacheManager.instance.ReadPassedChallengesJson();
                                }
                            }

                        }
                        catch
                        {
                            // Parsing as an object failed, so the value is tried as an int array;
                            // a non-empty array is the older format and the key is deleted and
                            // saved, leaving localTutorialsHash empty.
                            List<int> list = MiniJsonExtensions.asList<int>(MiniJsonExtensions.arrayListFromJson(stringTutorial));

                            if (list != null)
                            {
                                if (list.Count > 0)
                                {
                                    DebugUtils.Log("It is old challenges");
                                    PlayerPrefsExt.DeleteKey("Passed Challenges");
                                    PlayerPrefsExt.Save();
                                }
                            }
                        }
                    }


                    var stringTutorialResponse = new Dictionary<string, string>();

                    if (!string.IsNullOrEmpty(response.compaign))
                    {
                        try
                        {
                            stringTutorialResponse = MiniJsonExtensions.HashtableToDictionary<string, string>(MiniJsonExtensions.hashtableFromJson(response.compaign));
                        }
                        catch
                        {
                            // A server value in array form is turned into the object form, e.g.
                            // [5, 7] becomes {"5":"3", "7":"3"}.
                            List<int> list = MiniJsonExtensions.asList<int>(MiniJsonExtensions.arrayListFromJson(response.compaign));

                            foreach (var item in list)
                            {
                                stringTutorialResponse[item.ToString()] = "3";
                            }
                        }
                    }

                    // Local and server maps are combined under the "Passed Challenges" key.
                    UpdateScoresForPlayer(localTutorialsHash, stringTutorialResponse, "Passed Challenges");

                    // The caches reload only when their instances exist.
                    if (TutorialsConfigCacheManager.instance != null)
                    {
                        TutorialsConfigCacheManager.instance.LoadPassedTutorialsFromDB();
                    }

                    if (ChallengesConfigCacheManager.instance != null)
                    {
                        ChallengesConfigCacheManager.instance.ReadPassedChallengesJson();
                    }
                }

                if (!isLogin)
                {
                    int oldLevel = PlayerPrefsExt.GetInt("level");
                    int newLevel = response.level;

                    // Broadcasts only on a rise: stored 4 and answer 5 sends OnLevelUpdated(5); an
                    // answer of 4 or 3 sends nothing.
                    if (newLevel > oldLevel)
                    {
                        Messenger.Broadcast("OnLevelUpdated", newLevel);
                    }
                }
                // The level each later answer is compared with.
                PlayerPrefsExt.SetInt("level", response.level);

                UpdateTutorialStateProgress(response);

                // Becomes the updatedAt token of the next SendPreferences.
                _LastPreferencesVersion = response.updateAt;

                Messenger.Broadcast("OnBalance", response.balance, true);
                Messenger.Broadcast("OnPreferences");
                // SyncProfile runs once after a successful fetch when flagged, and the flag is
                // cleared after it is called.
                if (_syncProfileAfterPreferences)
                {
                    SyncProfile();
                    _syncProfileAfterPreferences = false;
                }

                break;

            // 304 means preferences are unchanged, but elo and rank are still compared with the
            // stored values.
            case 304:

                int userElo = PlayerPrefsExt.GetInt("elo");
                int responseElo = response.elo;

                // With no stored rank the default is the response rank, so the two match and only
                // an elo change can trigger the update.
                int userRank = PlayerPrefsExt.GetInt("rank", response.rank);
                int responseRank = response.rank;

                if (userElo != responseElo || userRank != responseRank)
                {
                    PlayerPrefsExt.SetInt("elo", response.elo);
                    PlayerPrefsExt.SetInt("rank", response.rank);
                    // Leaderboard timestamps and caches for every ScoreboardType name are dropped
                    // only when elo changed, not on a rank-only change.
                    if (userElo != responseElo)
                    {
                        foreach (string name in Enum.GetNames(typeof(ScoreboardType)))
                        {
                            PlayerPrefsExt.DeleteKey("lastupdate_leaderboards_" + name);
                            PlayerPrefsExt.DeleteKey("leaderboards_cashe_" + name);
                        }
                    }

                    PlayerPrefsExt.Save();
                    Messenger.Broadcast("OnEloChanged");
                }

                break;

            // 401 and 418 are ignored; any other code goes to DebugUtils.Assert.
            case 401:
            case 418:
                break;

            default:
                DebugUtils.Assert(response);
                break;
        }
    }
}
