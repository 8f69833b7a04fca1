/*
 * Server calls for a game session in this partial NetworkController: entering and checking a game,
 * setting up, challenging, cancelling and accepting lobby and blitz games, pinging a blitz
 * challenge, submitting turns and fetching the friends list. Most calls add a fresh Request
 * component to this GameObject, fill its fields, often block the UI under a text key, and post to
 * an endpoint with a result handler plus OnConnectionReceived (OnSubmitTurn for turns). Most
 * handlers switch on the response code, end the UI block through UnblockUI with or without an
 * error text, and report outcomes through Messenger broadcasts. Shared state includes currentGame,
 * _gameCurrent, readyGames and unseenGames, and the _requestGame, _requestCancelGame and
 * _requestFriendsList slots holding the latest request of each kind.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class NetworkController : MonoBehaviour
{
    /// <summary>
    /// Result of entering a game. A 200 makes the pending reference the current game and returns
    /// early, so the shared UnblockUI at the end never runs a second time. Every other code falls
    /// through to that UnblockUI and clears IsEnteringGame.
    /// </summary>
    private void GameBecameReady(GameResponse response)
    {
        // Stays empty for 304 and 406, so UnblockUI then gets no error text.
        var error = string.Empty;
        switch (response.Code)
        {
            case 200: // Game is ready
                currentGame = response;
                _gameCurrent = _PendingGameReference;
                // Stores this player's own user id as the last mover on the newly entered game.
                _gameCurrent.opponent_last_moved_by = PlayerPrefsExt.GetString("user_id");

                // The entered game no longer counts as unseen.
                unseenGames.Remove(_gameCurrent);
                UnblockUI(response.request);
                Messenger.Broadcast("OnEnterGame");
                IsEnteringGame = false;
                return;

            case 404: // Wrong game
                Messenger.Broadcast("OnError", response.Message);
                error = response.Message;

                Messenger.Broadcast("OnEnterGameFail");
                break;

            case 406: // Game in wrong state
                // Only asks listeners to reload. No error text is set and OnEnterGameFail is not
                // sent.
                Messenger.Broadcast("ReloadGame");
                break;

            case 304: // game not ready
                break;
            case 500: // Internal server error
            default:
                // The broadcast carries a fixed text key, while UnblockUI below receives the
                // server's own message.
                Messenger.Broadcast("OnError", "error_InternalServerError");
                error = response.Message;

                Messenger.Broadcast("OnEnterGameFail");
                break;
        }

        UnblockUI(response.request, error, response.errorCode);
        IsEnteringGame = false;
    }

    private void OnEnterInCurrentGame(GameResponse response)
    {
        // Ignore the response when no game is open, when a 200 carries the same world and
        // i already held (nothing new to show), or when a 200 belongs to a different
        // team than the open game. Only changed or non-200 results reach GameBecameReady.
        if (currentGame == null ||
            (response.Code == 200 && response.ct == currentGame.ct && response.i == currentGame.i) ||
            (response.Code == 200 && currentGame.myTeamId != response.myTeamId))
            return;

        // Listeners get the response before GameBecameReady replaces currentGame, so they can
        // still compare against the old state.
        Messenger.Broadcast("CurrentGameChecked", response);
        GameBecameReady(response);
    }

    /// <summary>
    /// Forwards the blitz check to listeners only. Unlike OnEnterInCurrentGame it neither filters
    /// the response nor calls GameBecameReady.
    /// </summary>
    private void OnEnterInCurrentBlitzGame(GameResponse response)
    {
        Messenger.Broadcast("OnBlitzChecked", response);
    }

    /// <summary>
    /// Matches on both gameId and serverId, so the same gameId on another server is not current.
    /// Dereferences _gameCurrent, so a game must have been entered first.
    /// </summary>
    public bool IsTargetCurrent(GameReference targetRef)
    {
        return _gameCurrent.gameId == targetRef.gameId && _gameCurrent.serverId == targetRef.serverId;
    }

    #region CLEANUP

    /// <summary>
    /// Posts without blocking the UI, but still takes over the _requestGame slot.
    /// </summary>
    public void CleanUpUnseenGame(GameReference targetRef)
    {
        var req = this.gameObject.AddComponent<Request>();

        _requestGame = req;
        req.Clear();
        req.SetField("userId", PlayerPrefsExt.GetString("user_id"));
        req.SetField("gameId", targetRef.gameId);

        req.Post<GameResponse>(
            BASE_URL + METHOD_CLEANUP_UNSEEN,
            CleanUpUnseenSuccess,
            OnConnectionReceived
        );
    }

    /// <summary>
    /// A 200 returns without calling UnblockUI. A 304 calls it with no error text, and any other
    /// code broadcasts the internal-error key and passes the server message.
    /// </summary>
    public void CleanUpUnseenSuccess(GameResponse response)
    {
        var error = string.Empty;
        switch (response.Code)
        {
            case 200: // cleaned-up
                return;

            case 304: // game not found
                break;

            case 500: // Internal server error
            default:
                Messenger.Broadcast("OnError", "error_InternalServerError");
                error = response.Message;
                break;
        }

        UnblockUI(response.request, error, response.errorCode);
    }

    #endregion

    #region ENTER GAME

    /// <summary>
    /// Blocks the UI while the request runs and always returns true. The outcome arrives only
    /// through ChallengeFriendSuccess.
    /// </summary>
    public bool ChallengeFriend(string username)
    {
        Request req = this.gameObject.AddComponent<Request>();
        BlockUI(req, "const_Searching");

        _requestGame = req;
        req.Clear();
        req.SetField("username", username);

        req.Post<LobbyResponse>(
            BASE_URL + METHOD_CHALLENGE,
            ChallengeFriendSuccess,
            OnConnectionReceived
        );
        return true;
    }

    private void ChallengeFriendSuccess(LobbyResponse response)
    {
        var error = string.Empty;
        // Every branch ends in UnblockUI. Only 200 broadcasts OnChallenge, a 500 ends the block
        // with no error text, and other codes are logged and show the server message.
        switch (response.Code)
        {
            case 200: // Normal
                Messenger.Broadcast("OnChallenge");
                break;

            case 500: // Internal server error
                break;

            default:
                DebugUtils.Log(response.Code);
                error = response.Message;
                break;
        }

        UnblockUI(response.request, error, response.errorCode);
    }

    /// <summary>
    /// Same as the full overload with shouldBlock true, so the UI is blocked while the setup runs.
    /// </summary>
    public bool MakeSetupCall(
        int teamId,
        List<Card> gameData,
        GameReference matchRef,
        PreferencesResponse request,
        OnlineGameMode mode,
        bool shouldRemoveAddedGamesFromList,
        int ranked,
        int quickDuel)
    {
        return MakeSetupCall(teamId, gameData, matchRef, request, mode, shouldRemoveAddedGamesFromList, ranked, quickDuel, true);
    }

    /// <summary>
    /// Sends the chosen team and cards to set up a lobby game. Always returns true, and the result
    /// is handled by SetupLobbyGameSuccess.
    /// </summary>
    public bool MakeSetupCall(
        int teamId,
        List<Card> gameData,
        GameReference matchRef,
        PreferencesResponse request,
        OnlineGameMode mode,
        bool shouldRemoveAddedGamesFromList,
        int ranked,
        int quickDuel,
        bool shouldBlock)
    {
        TeamConfig fromTeam = TeamsConfig.Instance.GetTeamByUID(teamId);

        // Fill in team slots
        ArrayList slotListToSend = new ArrayList();
        foreach (Card card in gameData)
        {
            // Each card is sent as the SKU looked up from its UID, in the order of gameData.
            slotListToSend.Add(ExtraCardsConfig.Instance.GetSKUByUID(card.GetUID()));
        }
        // With two cards the list becomes [sku1, sku2, leader_slot], and the leader entry is
        // appended after all the cards.
        slotListToSend.Add(fromTeam.leader_slot); // Leader must be last entry in the array.

        Request req = this.gameObject.AddComponent<Request>();
        if (shouldBlock)
            BlockUI(req, "const_SettingUpTheGame");

        _requestGame = req;
        req.Clear();

        req.SetField("gameId", matchRef.gameId);
        req.SetField("serverId", matchRef.serverId);
        // For a quick duel (quickDuel == 1) the map string comes from the team's source team
        // (srcTeamID) rather than the chosen team itself.
        req.SetField("gameData", MapHelper.GetDefaultMapString(quickDuel == 1 ? TeamsConfig.Instance.GetTeamByUID(fromTeam.srcTeamID) : fromTeam));
        req.SetField("teamId", teamId);
        req.SetField("teamSetup", slotListToSend.toJson());
        req.SetField("turnData", GameController.CreateHandStringFromServerResponse(teamId, gameData, quickDuel == 1));
        req.SetField("ranked", ranked);
        req.SetField("quick", quickDuel);

        // Only when a PreferencesResponse is given are the challenged id and addToList flag sent.
        if (request != null)
        {
            req.SetField("challengedId", request.Id);
            req.SetField("addToList", shouldRemoveAddedGamesFromList);
        }
        if (mode == OnlineGameMode.Blitz)
        {
            req.SetField("is_blitz", 1);
        }
        // Only the whole-hour part of the local UTC offset is sent. An offset of +05:30 gives 5
        // and −03:30 gives −3.
        req.SetField("timezone", DateTimeOffset.Now.Offset.Hours);

        req.Post<LobbyResponse>(
            BASE_URL + METHOD_SETUP,
            SetupLobbyGameSuccess,
            OnConnectionReceived);
        return true;
    }

    /// <summary>
    /// On 200, turns the lobby response into a GameReference and broadcasts OnSetup with it. Other
    /// codes only end the UI block with the server message.
    /// </summary>
    private void SetupLobbyGameSuccess(LobbyResponse response)
    {
        switch (response.Code)
        {
            case 200:
                GameReference matchReference = new GameReference();
                matchReference.gameId = response.g;
                matchReference.name = response.defender;
                // The opponent's id, as the lobby's references carry it (the chat tells the authors apart by it).
                if (response.d != null && response.d.opponent != null) matchReference.userId = response.d.opponent.Id;
                matchReference.gameDetails = response.d;
                matchReference.isChallenge = response.isChallenge;
                matchReference.gameState = response.state;
                matchReference.serverId = response.serverId;
                matchReference.grf = response.grf;
                matchReference.queued = response.queued;
                matchReference.team = response.team;
                matchReference.message = response.message;
                // Fields are copied as they stand: displayMessage takes the response's errorCode
                // and worldUpdateMessage takes its Message.
                matchReference.displayMessage = response.errorCode;
                matchReference.worldUpdateMessage = response.Message;
                matchReference.background_asset = response.background_asset;
                matchReference.profile_asset = response.profile_asset;
                matchReference.overlay_asset = response.overlay_asset;

                // The setup request slot is cleared only on success. Failures leave _requestGame
                // pointing at the finished request.
                _requestGame = null;

                UnblockUI(response.request);
                Messenger.Broadcast("OnSetup", matchReference);
                break;

            case 406:
                // errorCode 10369 unblocks with OnSetupRejected as an extra callback. Any
                // other 406 shows the server message only.
                if (response.errorCode == 10369)
                    UnblockUI(response.request, response.Message, OnSetupRejected, response.errorCode);
                else
                    UnblockUI(response.request, response.Message, response.errorCode);
                break;

            case 500: // Internal server error
            default:
                DebugUtils.Log(response.Code);
                UnblockUI(response.request, response.Message, response.errorCode);
                break;
        }
    }

    #endregion

    #region CANCEL GAME

    /// <summary>
    /// The response goes to OnGamesList rather than a dedicated handler, and the request is tracked
    /// in _requestCancelGame, not _requestGame.
    /// </summary>
    public bool CancelLobbyGame(GameReference targetRef)
    {
        Request req = this.gameObject.AddComponent<Request>();
        BlockUI(req, "const_CancellingTheGame");

        _requestCancelGame = req;
        req.Clear();

        req.SetField("gameId", targetRef.gameId);
        req.SetField("serverId", targetRef.serverId);

        req.Post<LobbyResponse>(
            BASE_URL + METHOD_REJECT,
            OnGamesList,
            OnConnectionReceived);
        return true;
    }

    #endregion

    #region CANCEL BLITZ GAME

    /// <summary>
    /// Cancels with no follow-up callback.
    /// </summary>
    public bool CancelLobbyBlitzGame(GameReference targetRef)
    {
        return CancelLobbyBlitzGame(targetRef, null);
    }

    /// <summary>
    /// Unlike the lobby cancel, only gameId is sent, and the result goes to
    /// CancelLobbyBlitzGameSuccess.
    /// </summary>
    public bool CancelLobbyBlitzGame(GameReference targetRef, Callback onComplete)
    {
        Request req = this.gameObject.AddComponent<Request>();
        BlockUI(req, "const_CancellingTheGame");

        _requestCancelGame = req;
        req.Clear();

        req.SetField("gameId", targetRef.gameId);

        req.Post<CommonResponse>(
            BASE_URL + METHOD_BLITZ_REJECT,
            response =>
            {
                CancelLobbyBlitzGameSuccess(response);
                // onComplete runs after the result has been handled, whatever its code, and is
                // skipped when null.
                if (onComplete != null)
                {
                    onComplete();
                }
            },
            OnConnectionReceived);
        return true;
    }

    public void CancelLobbyBlitzGameSuccess(CommonResponse response)
    {
        switch (response.Code)
        {
            case 200:
                UnblockUI(response.request);
                Messenger.Broadcast("OnBlitzCanceled");
                break;
            case 500: // Internal server error
            default:
                DebugUtils.Log(response.Code);
                UnblockUI(response.request, response.Message, response.errorCode);
                break;
        }
    }

    #endregion

    #region BLITZ ACCEPT

    /// <summary>
    /// Posts without calling BlockUI and stores the request in no slot, yet the handler still
    /// passes response.request to UnblockUI.
    /// </summary>
    public bool AcceptBlitzGame(GameReference targetRef)
    {
        Request req = this.gameObject.AddComponent<Request>();

        req.Clear();
        req.SetField("gameId", targetRef.gameId);

        req.Post<BlitzPingResponse>(
            BASE_URL + METHOD_BLITZ_ACCEPT,
            AcceptBlitzGameSuccess,
            OnConnectionReceived
        );
        return true;
    }

    public void AcceptBlitzGameSuccess(BlitzPingResponse response)
    {
        switch (response.Code)
        {
            case 200:
                UnblockUI(response.request);
                // The broadcast name is spelled as listeners must subscribe to it.
                Messenger.Broadcast("OnBlitzAcceppted");
                break;
            case 500: // Internal server error
            default:
                DebugUtils.Log(response.Code);
                UnblockUI(response.request, response.Message, response.errorCode);
                break;
        }
    }

    #endregion

    #region BLITZ PINGER

    /// <summary>
    /// Posts without blocking the UI. The result is spread to listeners by OnBlitzChallengePing.
    /// </summary>
    public bool PingBlitzGame(GameReference targetRef)
    {
        Request req = this.gameObject.AddComponent<Request>();

        req.Clear();
        req.SetField("gameId", targetRef.gameId);

        req.Post<BlitzIndexResponse>(
            BASE_URL + METHOD_BLITZ_PING,
            OnBlitzChallengePing,
            OnConnectionReceived);
        return true;
    }

    /// <summary>
    /// Only 200 hands over the game for entering. 304, 206 and 406 all send OnBlitzPingWait, with
    /// blitzTimeLimit, 0 and −1 respectively, and only other codes call UnblockUI.
    /// </summary>
    public void OnBlitzChallengePing(BlitzIndexResponse response)
    {
        switch (response.Code)
        {
            case 200:
                Messenger.Broadcast("OnBlitzPingEnterGame", response.game);
                break;
            case 304:
                // Reads response.game, so a 304 is expected to include the game.
                Messenger.Broadcast("OnBlitzPingWait", response.game.blitzTimeLimit);
                break;
            case 206:
                Messenger.Broadcast("OnBlitzPingWait", 0);
                break;
            case 406:
                Messenger.Broadcast("OnBlitzPingWait", -1);
                break;
            case 500: // Internal server error
            default:
                DebugUtils.Log(response.Code);
                UnblockUI(response.request, response.Message, response.errorCode);
                break;
        }
    }

    #endregion

    #region GAME TURN

    /// <summary>
    /// Uses the Request passed in rather than adding one, and posts to _BATTLE_COMMIT_PATH as it
    /// stands, without BASE_URL. Needs currentGame to be set, since its per-game and per-turn
    /// counters are sent.
    /// </summary>
    public bool SubmitTurn(Request req)
    {
        // The blocking text depends on whether the local game is already in the Won state.
        if (GameController.Instance.CurrentGameState == GameState.Won)
            BlockUI(req, "const_SubmittingVictory");
        else
            BlockUI(req, "const_SubmittingTurn");

        _requestGame = req;
        req.Clear();
        req.SetField("userId", PlayerPrefsExt.GetString("user_id"));
        // Uses currentID for the game, not _gameCurrent.
        req.SetField("gameId", currentID);
        req.SetField("playerPerGame", currentGame.playerPerGame);
        req.SetField("playerPerTurn", currentGame.playerPerTurn);
        req.SetField("opponentPerGame", currentGame.opponentPerGame);
        req.SetField("opponentPerTurn", currentGame.opponentPerTurn);
        req.Post<GameResponse>(
            _BATTLE_COMMIT_PATH,
            SubmitTurnSuccess,
            OnSubmitTurn
        );
        return true;
    }

    /// <summary>
    /// On 200, drops the submitted game from readyGames and sets _readyGameIndex to the next ready
    /// game. With [A, B, C] and C submitted, the index is 2, the list becomes [A, B], and 2 equals
    /// Count, so it wraps to 0 (A). With B submitted it stays 1, now C. An empty list gives −1.
    /// </summary>
    private void SubmitTurnSuccess(GameResponse response)
    {
        switch (response.Code)
        {
            case 200: // Success
                UnblockUI(response.request);
                _readyGameIndex = readyGames.IndexOf(_gameCurrent);
                readyGames.Remove(_gameCurrent);
                if (readyGames.Count == 0)
                    _readyGameIndex = -1;
                if (_readyGameIndex == readyGames.Count)
                    _readyGameIndex = 0;
                // Only ct, effects and i are updated. These are the values OnEnterInCurrentGame
                // compares, so a later check that returns the same ct and i is ignored.
                currentGame.ct = response.ct;
                currentGame.effects = response.effects;
                currentGame.i = response.i;
                SubmittedTurnSuccessfull();
                Messenger.Broadcast("OnTurnSubmitSuccess");
                break;

            case 206:
                //Success but game is over
                UnblockUI(response.request);
                // Game over: the whole response replaces currentGame instead of the three fields
                // copied on 200.
                currentGame = response;
                Messenger.Broadcast("OnTurnSubmitedForGameFinished");
                break;

            case 406:
                UnblockUI(response.request);
                Messenger.Broadcast("OnTurnSubmitedNotAcceptable");
                // The server refused the turn, so the current game is entered again to reload its
                // state.
                EnterGame(Current);
                break;

            case 401: // Invalid session?
            case 500: // Internal server error
            default:
                UnblockUI(response.request, response.Message, response.errorCode);
                Messenger.Broadcast("OnTurnSubmitFail");
                break;
        }
    }

    #endregion

    #region FRIENDS

    /// <summary>
    /// Same as passing an empty blocking tag, so the authentication check applies.
    /// </summary>
    public bool MakeFriendsCall()
    {
        return MakeFriendsCall(string.Empty);
    }

    /// <summary>
    /// Without a blocking tag the call needs an authenticated session. With a tag the
    /// authentication check is skipped. Returns false without sending while a friends request is
    /// still held, and true once one is posted.
    /// </summary>
    public bool MakeFriendsCall(string blockingTag)
    {
        if (string.IsNullOrEmpty(blockingTag))
        {
            if (!_IsAuthenticated)
                return false;

            //We found an ongoing request for the friends list, don't do anything
            if (_requestFriendsList)
                return false;
        }

        //We found an ongoing request for the friends list, don't do anything
        if (_requestFriendsList)
            return false;

        Request req = this.gameObject.AddComponent<Request>();
        // The tag is passed even when empty.
        BlockUI(req, blockingTag);

        _requestFriendsList = req;
        req.Clear();
        // Sends the stored _friendsUpdated value so the server can tell what changed since the
        // last list.
        req.SetField("updatedAt", _friendsUpdated);

        req.Post<PreferencesResponse>(
            BASE_URL + METHOD_FRIENDS,
            OnUpdateFriendsList,
            OnConnectionReceived);
        return true;
    }
    #endregion
}
