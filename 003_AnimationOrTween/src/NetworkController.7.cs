using UnityEngine;

public partial class NetworkController : MonoBehaviour {
    private sealed partial class gm {
        /// <summary>
        /// Shows the "friend request sent" notice only after the response has been handed on, with
        /// the localized text formatted using a single argument.
        /// </summary>
        internal void OnFriendRequestSent(PreferencesResponse response) {
            c2c7c2d8fd1920d3d3d30182deecf1ae1.c542b9357108ea8f6a2f202e34a56aa83(response);
            PopupStack.Instance.c7d63b84a0d4a66b224679fc594a7e194(string.Format(Localization.cb3fcfe2e9f80276dd525def8da485870("lbl_FriendRequestSent"), (object)cdcd906b5062ac5898e6646450781fa72.c059fc586a93445623241be9997284236));
        }
    }

    private sealed class FriendsRefreshClosure {
        internal Callback callback;
        internal NetworkController controller;
        public FriendsRefreshClosure() { }
        /// <summary>
        /// Clears the stored friends-leaderboard timestamp and saves the preferences before
        /// handling the response, so the next refresh is not skipped as recent.
        /// </summary>
        internal void OnFriendsUpdated(PreferencesResponse response) {
            PlayerPrefsExt.c6552cce332074f5408833e96559b6163("lastupdate_leaderboards_Friends");
            PlayerPrefsExt.c66a6fc997e422240fecc4dfc48c39355();
            controller.c542b9357108ea8f6a2f202e34a56aa83(response);
            // The callback is optional; a null callback just ends the handler.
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
            controller.c542b9357108ea8f6a2f202e34a56aa83(response);
            if (callback != null) {
                callback();
            }
        }
    }

    private sealed class CurrentGameCheckClosure {
        internal bool checkResult;
        internal NetworkController controller;
        public CurrentGameCheckClosure() { }
        /// <summary>
        /// Unblocks the UI before raising "CurrentGameCheckFailed", so listeners run with the UI
        /// already usable; the bool was captured when the closure was set up.
        /// </summary>
        internal void OnCurrentGameCheckFailed(Request request) {
            controller.UnblockUI(request);
            Messenger.cb2574bcef01566cfcae0e4ae2c2f332b<bool>("CurrentGameCheckFailed", checkResult);
        }
    }

    private sealed class RequestFinishedClosure {
        internal Callback onFinished;
        internal NetworkController controller;
        public RequestFinishedClosure() { }
        /// <summary>
        /// The request is passed on first and the finish callback runs afterwards.
        /// </summary>
        internal void OnRequestFinished(Request request) {
            controller.c8fc2785abeb3ec38ab7fcb246988efcd(request);
            if (onFinished != null) {
                onFinished();
            }
        }
    }

    /// <summary>
    /// All three handlers forward to the same method with the captured scoreboard type, so replies
    /// for the same type are handled the same way.
    /// </summary>
    private sealed class ScoreboardClosure {
        internal ScoreboardType scoreboardType;
        internal NetworkController controller;
        public ScoreboardClosure() { }
        internal void OnFirstScoreboardResponse(ScoreboardResponse response) {
            controller.cdc03d75de8d159d207b57361e7b9bea5(response, scoreboardType);
        }
        internal void OnSecondScoreboardResponse(ScoreboardResponse response) {
            controller.cdc03d75de8d159d207b57361e7b9bea5(response, scoreboardType);
        }
        internal void OnThirdScoreboardResponse(ScoreboardResponse response) {
            controller.cdc03d75de8d159d207b57361e7b9bea5(response, scoreboardType);
        }
    }

    private sealed class RequestCompletedClosure {
        internal Callback onFinished;
        internal NetworkController controller;
        public RequestCompletedClosure() { }
        /// <summary>
        /// Unlike RequestFinishedClosure, the callback runs before the request is passed on, on
        /// success and on failure alike.
        /// </summary>
        internal void OnRequestSucceeded(Request request) {
            if (onFinished != null) {
                onFinished();
            }
            controller.c8fc2785abeb3ec38ab7fcb246988efcd(request);
        }
        internal void OnRequestFailed(Request request) {
            if (onFinished != null) {
                onFinished();
            }
            controller.c8fc2785abeb3ec38ab7fcb246988efcd(request);
        }
    }

    /// <summary>
    /// Holds the callback in its own object so several closures can share it and see later changes.
    /// </summary>
    private sealed class RewardsCallbackHolder {
        internal Callback<ChallengesRewardsResponse> callback;
        public RewardsCallbackHolder() { }
    }

    private sealed class RewardsClosure {
        internal Request request;
        internal NetworkController.RewardsCallbackHolder callbackHolder;
        public RewardsClosure() { }
        /// <summary>
        /// The callback gets the response before the shared static object is destroyed and cleared,
        /// then the request's GameObject is destroyed.
        /// </summary>
        internal void OnRewardsLoaded(ChallengesRewardsResponse response) {
            callbackHolder.callback(response);
            UnityEngine.Object.DestroyImmediate(NetworkController.ce73f94744427d5c896984c8d4ade0bed.gameObject);
            NetworkController.ce73f94744427d5c896984c8d4ade0bed = null;
            UnityEngine.Object.DestroyImmediate(request.gameObject);
        }
        /// <summary>
        /// On failure no callback runs; the same cleanup takes place, so the static reference is
        /// always null afterwards.
        /// </summary>
        internal void OnRewardsFailed() {
            DebugUtils.cd7cce5a5505df5b31e5a6fcf4c814101("Rewards isn't loaded!");
            UnityEngine.Object.DestroyImmediate(NetworkController.ce73f94744427d5c896984c8d4ade0bed.gameObject);
            NetworkController.ce73f94744427d5c896984c8d4ade0bed = null;
            UnityEngine.Object.DestroyImmediate(request.gameObject);
        }
    }
}
