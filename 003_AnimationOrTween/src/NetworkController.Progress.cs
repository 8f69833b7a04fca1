/*
 * Stores player progress in local preferences and sends authenticated requests for account
 * linking, game events, scoreboards, ranks, trophies and daily quests. Each request is a Request
 * component added to this game object. It is posted to a base or events URL plus a method
 * constant, with a success callback that switches on the response code; most calls share
 * OnConnectionReceived for failures. Success handlers pass results on through Messenger broadcasts
 * and usually call UnblockUI with the server message as the reason. Some requests are kept in
 * fields (movesRequest, ranksRequest, FacebookRequest) so a newer call can close the older one, or
 * refuse to start while it is in flight.
 */
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using System.Linq;
using UnityEngine;

public partial class NetworkController : MonoBehaviour
{

    /// <summary>
    /// Copies each field of the preferences response into its own PlayerPrefsExt key and saves once
    /// after all writes. Several key names differ from their field names, for example cl2 goes to
    /// progress_level and adFree to ads_disable, so readers must use the key names.
    /// </summary>
    void SavePreferences(PreferencesResponse pr)
    {
        PlayerPrefsExt.SetInt("rank", pr.rank);
        PlayerPrefsExt.SetInt("games_won", pr.wins);
        PlayerPrefsExt.SetInt("games_lost", pr.losses);
        PlayerPrefsExt.SetInt("ads_disable", pr.adFree);
        PlayerPrefsExt.SetInt("level", pr.level);
        PlayerPrefsExt.SetInt("next_level", pr.nextLevel);
        PlayerPrefsExt.SetInt("current_level", pr.currentLevel);
        PlayerPrefsExt.SetInt("progress_level", pr.cl2);
        PlayerPrefsExt.SetInt("elo", pr.elo);
        PlayerPrefsExt.SetInt("cards_per_game_count", pr.cardsPerGame);
        PlayerPrefsExt.SetInt("iap", pr.iap);
        PlayerPrefsExt.SetInt("games_started", pr.gamesStarted);
        PlayerPrefsExt.SetInt("userDeck", pr.userDeck);
        PlayerPrefsExt.Save();
    }

    /// <summary>
    /// Merges the remote list SetValue into the local list LocalValue as a set union and writes the
    /// result as JSON under key. It writes and flags the profile dirty only when the union adds
    /// something to the local data.
    /// </summary>
    public void UpdateScoresForPlayer(List<int> LocalValue, List<int> SetValue, string key)
    {
        // With no remote list but a local one, the local data is written back unconditionally, so
        // the profile is always flagged dirty here.
        if (SetValue == null && LocalValue != null)
        {
            SetValue = new List<int>();
            // A union with an empty list only drops duplicates, so [1,1,2] is stored as [1,2].
            var union = LocalValue.Union(SetValue).ToList();
            PlayerPrefsExt.SetString(key, MiniJSON.jsonEncode(union));
            PlayerPrefsExt.Save();
            IsProfileDirty = true;
        }
        else
        {
            // Reached also when both lists are null; both become empty, the union is empty, and
            // nothing is written.
            if (SetValue == null)
            {
                SetValue = new List<int>();
            }

            if (LocalValue == null)
            {

                LocalValue = new List<int>(0);
            }

            var union = LocalValue.Union(SetValue).ToList();
            // Example: local [1,2] and remote [2,3] give union [1,2,3]; the count 3 differs from
            // 2, so it is saved. A count check alone would also trip when local held duplicates,
            // since Union removes them.
            if (union.Count != LocalValue.Count || union.Except(LocalValue).Any())
            {
                PlayerPrefsExt.SetString(key, MiniJSON.jsonEncode(union));
                PlayerPrefsExt.Save();
                IsProfileDirty = true;
            }
        }
    }

    /// <summary>
    /// Merges per-key counters stored as numeric strings, keeping the larger value for each key.
    /// Keys present only remotely are kept as they are.
    /// </summary>
    public void UpdateScoresForPlayer(Dictionary<string, string> LocalValue, Dictionary<string, string> SetValue, string key)
    {
        if (SetValue == null && LocalValue != null)
        {
            // With no remote dictionary, the local entries are copied into a new one and written
            // unconditionally.
            SetValue = new Dictionary<string, string>();
            var d = SetValue;
            var union = LocalValue.Keys;
            foreach (var e in union)
            {
                d[e] = LocalValue[e];
            }
            PlayerPrefsExt.SetString(key, MiniJSON.jsonEncode(d));
            PlayerPrefsExt.Save();
            IsProfileDirty = true;
        }
        else
        {
            if (SetValue == null)
            {
                SetValue = new Dictionary<string, string>();
            }

            if (LocalValue == null)
            {

                LocalValue = new Dictionary<string, string>();
            }

            // d is the same object as SetValue, so the caller's remote dictionary is modified in
            // place by the merge.
            var d = SetValue;
            var union = LocalValue.Keys;
            foreach (var e in union)
            {
                // inGameStatsDirty marks that the local side holds progress the remote lacks,
                // either a missing key or a larger value. Convert.ToInt32 throws FormatException
                // if a value is not a numeric string.
                if (!d.ContainsKey(e) || (d.ContainsKey(e) && Convert.ToInt32(d[e]) < Convert.ToInt32(LocalValue[e])))
                {
                    inGameStatsDirty = true;
                }

                if (d.ContainsKey(e))
                {
                    // Example: local "3" and remote "5" give "5"; local "7" and remote "5" give
                    // "7". The result is re-formatted through ToString.
                    d[e] = Mathf.Max(Convert.ToInt32(LocalValue[e]), Convert.ToInt32(d[e])).ToString();

                }
                else
                {
                    d[e] = LocalValue[e];
                }
            }

            // Except compares key-value pairs, so a pair differs if either its key or its string
            // value differs. Example: local {a:"3"} merged with remote {a:"5", b:"1"} gives d
            // {a:"5", b:"1"}; its count 2 differs from 1, so it is saved.
            if (d.Count != LocalValue.Count || d.Except(LocalValue).Any())
            {
                PlayerPrefsExt.SetString(key, MiniJSON.jsonEncode(d));
                PlayerPrefsExt.Save();
                IsProfileDirty = true;
            }
        }
    }
    public void FacebookLogin()
    {
        // Restricts the login to the single-sign-on flow and asks only for the email and friends
        // read permissions.
        FacebookAndroid.setSessionLoginBehavior(FacebookSessionLoginBehavior.SSO_ONLY);
        FacebookAndroid.loginWithReadPermissions(new string[] { "email", "user_friends" });
    }
    public void FacebookLoginUpstream(string id, string token, string json)
    {
        // Without a connection the call returns silently, with no UI block and no message.
        if (!IsInternetReachable)
        {
            return;
        }

        // A live FacebookRequest means a login or merge call is still in flight, so a second one
        // is ignored. A destroyed component tests false in Unity, which lets the next call
        // through.
        if (FacebookRequest)
        {
            return;
        }

        if (idTokenReqeust)
        {
            idTokenReqeust.Close();
        }
        var request = gameObject.AddComponent<Request>();
        FacebookRequest = request;
        BlockUI(request, "const_SigningIn");
        request.SetAuthentationType();

        request.SetField("facebook_id", id);
        request.SetField("oauth_token", token);
        request.SetField("facebook_data", json);
        // The flag chooses the endpoint and the handler: the SSO endpoint goes to
        // auth_fb_response, which can offer a merge, while the other goes straight to onAccount.
        if (sendOrginalUniqueIdentifier)
        {
            request.Post<AuthResponse>(BASE_URL + METHOD_FACEBOOKSSO, (auth) => auth_fb_response(auth), (req) => OnConnectionReceived(req));
        }
        else
        {
            request.Post<AuthResponse>(BASE_URL + METHOD_FACEBOOK, (auth) => onAccount(auth), (req) => OnConnectionReceived(req));
        }
    }

    void auth_fb_response(AuthResponse response)
    {
        string cleanReason = string.Empty;
        switch (response.errorCode)
        {
            case 200:
                {

                    UnblockUI(response.request);

                    // An existing account for this login is not switched to directly; its email is
                    // kept in MergeEmail and the merge popup lets the player decide. A null
                    // results table takes the new-user path.
                    if (response.results != null && ((bool)response.results[KEY_IS_NEW_USER] == false))
                    {
                        string email = ((Hashtable)response.results[KEY_USER_TABLE])[KEY_EMAIL].ToString();
                        DebugUtils.Log("on sso ");
                        MergeEmail = email;
                        MergeForm.ShowMergePopup();
                    }
                    else
                    {
                        // For a new user, the link is stored locally and any pending merge marker
                        // is removed before success is announced.
                        PlayerPrefsExt.SetString("facebook_id", response.facebookID.ToString());
                        PlayerPrefsExt.SetInt("ads_disable", response.adFree);
                        PlayerPrefsExt.DeleteKey("facebook_merge");

                        Messenger.Broadcast("FacebookSSOsuccessful");

                    }

                }
                break;

            case 409:
                if (response.errorCode == 10175)
                {
                    cleanReason = response.Message;
                    UnblockUI(response.request, cleanReason,
                        response.errorCode);
                    Messenger.Broadcast("OnPluginFBLogout");
                }
                break;
            // Any other code unblocks the UI with the server message and broadcasts a logout, so
            // the plugin session does not stay signed in.
            default:
                {

                    cleanReason = response.Message;
                    UnblockUI(response.request, cleanReason);
                    DebugUtils.LogError(response);
                    Messenger.Broadcast("OnPluginFBLogout");
                }
                break;

        }

    }
    /// <summary>
    /// Sends the player's merge choice from the popup; the answer goes through onAccount. It is
    /// stored in FacebookRequest, so a new login waits for it, and it always returns true.
    /// </summary>
    public bool MergeFacebookAccount(bool merge)
    {
        if (idTokenReqeust)
        {
            idTokenReqeust.Close();
        }
        var request = gameObject.AddComponent<Request>();

        // Declining to merge blocks the UI with an empty message, so no linking text is shown.
        BlockUI(request, merge ? "const_LinkingAccounts" : string.Empty);
        FacebookRequest = request;
        request.SetAuthentationType();

        request.SetField("merge", merge);
        request.Post<AuthResponse>(BASE_URL + METHOD_MERGE, (req) => onAccount(req), (req) => OnConnectionReceived(req));

        return true;
    }
    public void GenericPost(Request request)
    {
        BlockUI(request);
        request.SetAuthentationType();
        request.SetField("gameId", currentID);
        request.SetField("userId", PlayerPrefsExt.GetString("user_id"));
        // Unlike GenericRequest, this also sends the stored user_id and reports failures to
        // OnSendMessageError.
        request.Post<IndexResponse>(this.EventsURL + METHOD_SEND, (response) => OnMessageSent(response), (req) => OnSendMessageError(req));
    }
    void OnMessageSent(IndexResponse result)
    {
        UnblockUI(result.request);
        if (result.code == 200)
        {

            // Both events fire on success, so listeners of the general index event also see sent
            // messages.
            Messenger.Broadcast<IndexResponse>("OnIndexMessage", result);

            Messenger.Broadcast<IndexResponse>("OnSendMessage", result);
        }
        else if (result.code == 500)
        {
            DebugUtils.LogError(result);
        }
    }
    public void GenericRequest(Request request)
    {
        BlockUI(request);
        request.SetAuthentationType();
        request.SetField("gameId", currentID);
        // Fetches the event index for the current game; only the game id is sent.
        request.Post<IndexResponse>(this.EventsURL + METHOD_INDEX, (response) => GenericResponse(response), (req) => OnIndexMessagesError(req));
    }
    void GenericResponse(IndexResponse result)
    {
        UnblockUI(result.request);
        if (result.code == 200)
        {

            Messenger.Broadcast<IndexResponse>("OnIndexMessage", result);

        }
        else if (result.code == 500)
        {
            DebugUtils.LogError(result);

        }
    }
    public void GenericPing()
    {
        // The ping never calls BlockUI and its handler never calls UnblockUI, so it can run in the
        // background.
        Request request = CreateAuthenticatedRequest();
        request.SetAuthentationType();
        request.SetField("gameId", currentID);
        request.SetField("userId", PlayerPrefsExt.GetString("user_id"));
        request.Post<PingResponse>(this.EventsURL + METHOD_PING, (response) => PingResponse(response), (req) => OnConnectionReceived(req));
    }

    void PingResponse(PingResponse result)
    {

        if (result.code == 200)
        {
            Messenger.Broadcast<PingResponse>("OnPingMessage", result);
        }
        else if (result.code == 500)
        {
            DebugUtils.LogError(result);
        }
    }
    public void Scoreboard(Request request, ScoreboardType type)
    {

        BlockUI(request, "const_Loading");
        // Only one scoreboard request is kept at a time; the older one is closed before the new
        // one replaces it in movesRequest.
        if (movesRequest)
        {
            movesRequest.Close();
        }
        movesRequest = request;

        request.SetAuthentationType();



        if (type == ScoreboardType.General)
        {
            request.Post<ScoreboardResponse>(BASE_URL + METHOD_SCOREBOARD, (res) => ScoreboardResponse(res, type), (req) => OnConnectionReceived(req));

        }
        else if (type == ScoreboardType.Friends)
        {
            request.Post<ScoreboardResponse>(BASE_URL + METHOD_SCOREBOARD_FRIENDS, (res) => ScoreboardResponse(res, type), (req) => OnConnectionReceived(req));
        }
        else if (type == ScoreboardType.Weekly)
        {
            request.Post<ScoreboardResponse>(BASE_URL + METHOD_SCOREBOARD_WEEKLY, (res) => ScoreboardResponse(res, type), (req) => OnConnectionReceived(req));

        }
    }
    void ScoreboardResponse(ScoreboardResponse response, ScoreboardType type)
    {

        string cleanReason = string.Empty;
        switch (response.code)
        {

            case 200:
                {

                    currentScoreboard = response;
                    Messenger.Broadcast<ScoreboardResponse, ScoreboardType>("OnScoreboard", response, type);
                }
                break;

            default:
                cleanReason = response.Message;
                break;
        }

        // UnblockUI runs for every code; on 200 the reason stays empty.
        UnblockUI(response.request, cleanReason,
            response.errorCode);



    }

    public void Ranks()
    {
        // An updatedAt of 0 asks for the full rank list.
        Ranks(0);
    }
    public void Ranks(int updatedAt)
    {
        Request request = CreateAuthenticatedRequest();
        request.SetField("updatedAt", updatedAt);

        if (ranksRequest)
        {
            ranksRequest.Close();
        }
        ranksRequest = request;
        request.SetAuthentationType();

        // The result is cached in currentRanks and only updatedAt is broadcast, so listeners read
        // the ranks from that cache.
        request.Post<RanksResponse>(BASE_URL + METHOD_RANKS, (response) => Ranks(response), (req) => OnConnectionReceived(req));
    }

    void Ranks(RanksResponse response)
    {
        string cleanReason = string.Empty;
        switch (response.code)
        {

            case 200:
                {

                    currentRanks = response;
                    Messenger.Broadcast<int>("OnRanks", response.updatedAt);

                }
                break;

            case 304: //mo change detected

                break;
            default:
                cleanReason = response.Message;
                break;
        }

        UnblockUI(response.request, cleanReason,
            response.errorCode);

    }
    public void Trophies()
    {
        Trophies(string.Empty);
    }
    public void Trophies(string reason)
    {
        Request request = CreateAuthenticatedRequest();

        BlockUI(request, reason);
        request.SetAuthentationType();

        request.Post<TrophiesResponse>(BASE_URL + METHOD_TROPHIES, (response) => Trophies(response), (req) => OnConnectionReceived(req));
    }

    void Trophies(TrophiesResponse response)
    {
        string cleanReason = string.Empty;
        switch (response.code)
        {

            case 200:
                {
                    // OnTrophies fires before the trophies are stored in UserController, so its
                    // listeners still see the previous list there; OnTrophiesLoaded fires after
                    // the store.
                    Messenger.Broadcast<TrophiesResponse>("OnTrophies", response);
                    UserController.Instance.userTrophies.trophies = response.Trophies;
                    Messenger.Broadcast("OnTrophiesLoaded");
                }
                break;

            default:
                cleanReason = response.Message;
                break;
        }

        UnblockUI(response.request, cleanReason,
            response.errorCode);

    }
    public void DailyQuests(int updatedAt, string reason, Callback success)
    {
        DailyQuests(updatedAt, reason, success, false);
    }
    public void DailyQuests(int updatedAt, string reason, Callback success, bool login)
    {
        Request request = CreateAuthenticatedRequest();
        request.SetField("updatedAt", updatedAt);
        BlockUI(request, reason);
        request.SetAuthentationType();
        // The login flag only picks which handler runs and thus which event is broadcast; the
        // request itself is identical.
        if (login)
        {
            request.Post<DailyQuestsResponse>(BASE_URL + METHOD_DEALYQUESTS, login_success => DailyQuestsLoginResponse(login_success), login_failed => OnConnectionReceived(login_failed));
        }
        else
        {
            request.Post<DailyQuestsResponse>(BASE_URL + METHOD_DEALYQUESTS, quests_success => DailyQuestsResponse(quests_success), fail => OnConnectionReceived(fail));
        }
    }

    void DailyQuestsResponse(DailyQuestsResponse dqq)
    {
        string cleanReason = string.Empty;
        switch (dqq.code)
        {

            // 304 is treated like 200, so listeners are notified even when nothing changed since
            // updatedAt.
            case 200:
            case 304:
                {
                    Messenger.Broadcast<DailyQuestsResponse>("OnDailyQuestsLoaded", dqq);
                }
                break;

            default:
                cleanReason = dqq.Message;
                break;
        }

        UnblockUI(dqq.request, cleanReason,
            dqq.errorCode);
    }
    void DailyQuestsLoginResponse(DailyQuestsResponse dqq)
    {
        string cleanReason = string.Empty;
        switch (dqq.code)
        {

            case 200:
            case 304:
                {
                    Messenger.Broadcast<DailyQuestsResponse>("OnDailyQuestsLoginLoaded", dqq);
                }
                break;

            default:
                cleanReason = dqq.Message;
                break;
        }

        UnblockUI(dqq.request, cleanReason,
            dqq.errorCode);
    }
}
