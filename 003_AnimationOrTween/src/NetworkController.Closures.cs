/*
 * Small classes capture a controller, an optional callback, a scoreboard type or a request, so
 * that asynchronous network responses can be routed back into NetworkController methods. Most
 * handlers pass the response to the controller first and then run their optional callback. None of
 * these classes sets its own fields, so the creator must assign them before a handler fires. The
 * rewards classes deliver the result and then destroy the shared NetworkController instance and
 * the request's GameObject.
 */
using UnityEngine;

public partial class NetworkController : MonoBehaviour {
    private sealed partial class FriendRequestClosure {
        internal void OnFriendRequestSent(PreferencesResponse response) {
            controller.OnUpdateFriendsList(response);
            PopupStack.Instance.OnShowMessage(string.Format(Localization.Localize("lbl_FriendRequestSent"), player.Name));
        }
    }

    private sealed class FriendsRefreshClosure {
        internal Callback callback;
        internal NetworkController controller;
        public FriendsRefreshClosure() { }
        internal void OnFriendsUpdated(PreferencesResponse response) {
            // The key is removed and saved before the list update and callback run, so the
            // deletion is persisted even if either of those throws.
            PlayerPrefsExt.DeleteKey("lastupdate_leaderboards_Friends");
            PlayerPrefsExt.Save();
            controller.OnUpdateFriendsList(response);
            // The callback is optional; when it is null, only the controller update happens.
            if (callback != null) {
                callback();
            }
        }
    }

    private sealed class PreferencesClosure {
        internal Callback callback;
        internal NetworkController controller;
        public PreferencesClosure() { }
        internal void OnPreferencesReceived(PreferencesResponse response) {
            controller.OnUpdateFriendsList(response);
            if (callback != null) {
                callback();
            }
        }
    }

    private sealed class CurrentGameCheckClosure {
        internal bool checkResult;
        internal NetworkController controller;
        public CurrentGameCheckClosure() { }
        internal void OnCurrentGameCheckFailed(Request request) {
            // The UI is unblocked before the broadcast, so listeners of the event already see an
            // unblocked UI; the captured checkResult becomes the event's bool argument.
            controller.UnblockUI(request);
            Messenger.Broadcast<bool>("CurrentGameCheckFailed", checkResult);
        }
    }

    private sealed class RequestFinishedClosure {
        internal Callback onFinished;
        internal NetworkController controller;
        public RequestFinishedClosure() { }
        internal void OnRequestFinished(Request request) {
            controller.OnConnectionReceived(request);
            if (onFinished != null) {
                onFinished();
            }
        }
    }

    private sealed class ScoreboardClosure {
        internal ScoreboardType scoreboardType;
        internal NetworkController controller;
        public ScoreboardClosure() { }
        /// <summary>
        /// All three handlers forward identically with the same captured scoreboardType, so three
        /// separate responses land under one board type.
        /// </summary>
        internal void OnFirstScoreboardResponse(ScoreboardResponse response) {
            controller.ScoreboardResponse(response, scoreboardType);
        }
        internal void OnSecondScoreboardResponse(ScoreboardResponse response) {
            controller.ScoreboardResponse(response, scoreboardType);
        }
        internal void OnThirdScoreboardResponse(ScoreboardResponse response) {
            controller.ScoreboardResponse(response, scoreboardType);
        }
    }

    private sealed class RequestCompletedClosure {
        internal Callback onFinished;
        internal NetworkController controller;
        public RequestCompletedClosure() { }
        internal void OnRequestSucceeded(Request request) {
            // Unlike RequestFinishedClosure, this runs the callback before OnConnectionReceived,
            // and success and failure take the same path.
            if (onFinished != null) {
                onFinished();
            }
            controller.OnConnectionReceived(request);
        }
        internal void OnRequestFailed(Request request) {
            if (onFinished != null) {
                onFinished();
            }
            controller.OnConnectionReceived(request);
        }
    }

    private sealed class RewardsCallbackHolder {
        /// <summary>
        /// The callback is read only when the rewards arrive, so a value assigned after the closure
        /// is created still takes effect.
        /// </summary>
        internal Callback<ChallengesRewardsResponse> callback;
        public RewardsCallbackHolder() { }
    }

    private sealed class RewardsClosure {
        internal Request request;
        internal NetworkController.RewardsCallbackHolder callbackHolder;
        public RewardsClosure() { }
        internal void OnRewardsLoaded(ChallengesRewardsResponse response) {
            // The callback must be set; it runs before teardown, so the controller and the request
            // still exist while it executes.
            callbackHolder.callback(response);
            UnityEngine.Object.DestroyImmediate(NetworkController.instance.gameObject);
            // The static reference is cleared right after destruction, so later checks see null
            // instead of a destroyed object.
            NetworkController.instance = null;
            UnityEngine.Object.DestroyImmediate(request.gameObject);
        }
        /// <summary>
        /// Failure logs a warning and does the same teardown, without calling the callback.
        /// </summary>
        internal void OnRewardsFailed() {
            DebugUtils.LogWarning("Rewards isn't loaded!");
            UnityEngine.Object.DestroyImmediate(NetworkController.instance.gameObject);
            NetworkController.instance = null;
            UnityEngine.Object.DestroyImmediate(request.gameObject);
        }
    }
}
