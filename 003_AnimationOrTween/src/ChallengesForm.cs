/*
 * Draws one challenge pack's mission map and opens the mentor popups that go with it. While the
 * component is enabled it listens on Messenger for challenge events, and disabling it removes
 * those listeners again. A refresh reads the passed-challenge data, loads the pack's background
 * textures and rebuilds the mission markers from the static currentChallengePack. It then updates
 * the next-mission label and chooses which mentor popup, if any, to open. Teacher popups go
 * through PopupStack, and the map's back and next buttons stay hidden until CloseTeacherChallenge
 * restores them. Static fields keep the current pack, the entered challenge uid and the scroll
 * position across disable/enable cycles and scene loads.
 */
using UnityEngine;


public partial class ChallengesForm : MonoBehaviour {

    public bool isMain = false;

    /// <summary>
    /// Shared pack that every drawing method reads; it must be set before OnEnable runs, because
    /// DrawBG, the grid and the label all dereference it.
    /// </summary>
    public static ChallengePack currentChallengePack = null;
    public UIGrid challengesGrid;
    public UITablePositioned newPacksChallengesGrid;
    public UILabel completed;
    public UITexture iconTexture;

    public GameObject challengePackPrefab;
    public GameObject challengePrefab;

    public GameObject missionPassedPrefab;
    public GameObject missionOpenedPrefab;
    public GameObject missionBlocker;
    public GameObject missionTreasureOpenPrefab;
    public GameObject missionTreasureClosePrefab;

    public GameObject missionsContainer;
    public UIPanel missionsContainerPanel;

    public GUIController guiController;

    public UITexture[] backgrounds;

    public UILabel NextMissionLable;

    private GameObject currentGOPopup;

    /// <summary>
    /// Markers created by the last grid build, kept so that ClearGrid can destroy exactly them
    /// before the next build.
    /// </summary>
    private BetterList<GameObject> allMissions = new BetterList<GameObject>();

    public GameObject teacherPopup;
    public GameObject teacherButtons;
    public GameObject teacherChallengeRewardOffline;
    public GameObject teacherChallengeRewardOnline;
    public GameObject teacherChallengeRewardPreview;
    public GameObject teacherChallengeRewardComeback;
    public GameObject teacherBlockerPopup;
    public GameObject tutorialComplete;
    public GameObject missionMapComplete;

    public GameObject missionRewardCard;
    public GameObject missionRewardCoins;

    private GameObject teacherButtonsPopupInstance;

    public GameObject buttonBack;
    public GameObject buttonNextMission;

    public UIPanel dragablePanel;
    /// <summary>
    /// Set when a challenge is entered and kept across the scene load, so that on return
    /// RefreshChallengesGrid can tell that the last challenge was just played; it is reset to 0
    /// once that popup is shown.
    /// </summary>
    public static int enteredChallengeUID = 0;
    public static bool tutorialComplitedPopupShowed;
    /// <summary>
    /// Scroll position saved in OnDisable and given back to the panel by
    /// ScrollViewChangedLocationByBack.
    /// </summary>
    private static Vector3 dragablePanelPosistion;
    private UIScrollView scrollView;
    public static bool teacherShowedAfterBlocker;

    /// <summary>
    /// Registers the handlers first, so that events broadcast during the refresh below, or by the
    /// later CheckChallenges call, reach this form.
    /// </summary>
    void OnEnable()
    {
        Messenger.AddListener<Challenge>("EnterChallenge", OnEnterChallenge);
        Messenger.AddListener<ChallengePack>("ShowSubChallenges", OnShowSubChallenges);
        Messenger.AddListener<Challenge>("ShowTeacherChallenges", OnShowTeacherChallenges);
        Messenger.AddListener<Challenge>("ShowTeacherBlockerMission", OnShowTeacherBlockerMission);

        Messenger.AddListener<MissionsCompletedResponse>("OnMissionsComplited", OnMissionsComplited);
        Messenger.AddListener("OnClaimRewardClick", OnClaimRewardClick);
        Messenger.AddListener("OnSubChallengesLoaded", OnSubChallengesLoaded);
        RefreshChallengesGrid();

        ChallengesConfigCacheManager.instance.CheckChallenges(false);
    }

    void OnDisable()
    {
        Messenger.RemoveListener<Challenge>("EnterChallenge", OnEnterChallenge);
        Messenger.RemoveListener<ChallengePack>("ShowSubChallenges", OnShowSubChallenges);
        Messenger.RemoveListener<Challenge>("ShowTeacherChallenges", OnShowTeacherChallenges);
        Messenger.RemoveListener<Challenge>("ShowTeacherBlockerMission", OnShowTeacherBlockerMission);
        Messenger.RemoveListener<MissionsCompletedResponse>("OnMissionsComplited", OnMissionsComplited);
        Messenger.RemoveListener("OnClaimRewardClick", OnClaimRewardClick);
        Messenger.RemoveListener("OnSubChallengesLoaded", OnSubChallengesLoaded);

        // Releases the pack's background textures loaded by DrawBG; the next DrawBG call loads
        // them again by name.
        foreach (var item in backgrounds)
        {
            ResourcesHelper.UnloadTexture(item.mainTexture);
            item.mainTexture = null;
        }

        // Saved into a static so that it outlives this instance.
        dragablePanelPosistion = dragablePanel.cachedTransform.localPosition;

        Destroy(teacherButtonsPopupInstance);

        // Closes a teacher popup still open while the form is going away.
        if (currentGOPopup != null)
        {
            currentGOPopup.SendMessage("SM_ClosePopup");
        }
    }

    void Awake()
    {
        // Overwrites any value set in the inspector; Awake runs before OnEnable, so the panel and
        // scroll view are cached before the first refresh uses them.
        missionsContainerPanel = missionsContainer.GetComponent<UIPanel>();
        scrollView = dragablePanel.GetComponent<UIScrollView>();
    }

    public void ClearGrid()
    {
        // Each marker is detached before Destroy because Unity destroys objects only at the end of
        // the frame; detaching removes it from missionsContainer at once, so the rebuild that
        // follows in the same frame does not share the container with dying markers.
        for (int i = 0; i < allMissions.size; ++i)
        {
            allMissions[i].transform.parent = null;
            Destroy(allMissions[i]);
        }
        allMissions = new BetterList<GameObject>();
    }

    public void OnEnterChallenge(Challenge challenge)
    {
        // Stored before the scene switch, since this instance does not survive the load and
        // RefreshChallengesGrid compares against this value later.
        enteredChallengeUID = challenge.uid;
        SceneLoader.LoadChallenge(challenge);
    }

    public void OnShowSubChallenges(ChallengePack challengePack)
    {
        currentChallengePack = challengePack;
        // If the sub-challenges view is already on top of the view path, the grid is rebuilt in
        // place; otherwise guiController is asked to show that form.
        if (guiController.viewPath.Peek().type != ViewType.SubChallenges)
        {
            guiController.SM_ShowSubChallengesForm();
        }
        else
        {
            RefreshChallengesGrid();
        }
    }

    public void DrawBG()
    {
        // Texture names are the pack's IconName followed by the array index, so with three
        // backgrounds it loads IconName+"0", IconName+"1" and IconName+"2".
        int i = 0;
        foreach (var back in backgrounds)
        {
            back.mainTexture = (Texture2D)ResourcesHelper.Load(currentChallengePack.IconName + i.ToString(), typeof(Texture2D));
            i++;
        }
    }

    public void FillGrid()
    {
        ClearGrid();
        DrawGridWithPassedChallenges();
    }

    public void DrawGridWithPassedChallenges()
    {
        var challenges = currentChallengePack.challenges;

        GameObject challenge = null;

        // Chooses one marker per challenge: passed ones (stars above 0) get the passed or
        // open-treasure prefab, available ones get an opened, treasure or blocker marker,
        // unavailable treasures get a closed treasure, and other unavailable challenges get no
        // marker at all; every marker is placed at the challenge's point with z 0.
        for (int i = 0; i < challenges.Count; i++)
        {
            // Миссии пройденные
            if (ChallengesConfigCacheManager.instance.GetChallengeStars(challenges[i].uid) > 0)
            {
                // Open-treasure prefab for a passed treasure mission, the passed prefab for any
                // other passed mission.
                challenge = NGUITools.AddChild(missionsContainer, ChallengesConfigCacheManager.instance.IsTreasureMission(challenges[i].uid) == true ? missionTreasureOpenPrefab : missionPassedPrefab);
                challenge.transform.localPosition = new Vector3(challenges[i].point.X, challenges[i].point.Y, 0);
                challenge.GetComponent<MissionPassedPrefab>().Init(challenges[i]);
                allMissions.Add(challenge);
            }
            else if (ChallengesConfigCacheManager.instance.IsChallengeAvailable(challenges[i].uid))
            {
                // An available blocker is drawn as a normal mission when it is not a blocker, when
                // offline, or when games_started has reached count_games_breakpoint. With the
                // defaults 0 and 1 the check is 0 >= 1, false, so an online blocker is drawn as a
                // blocker; OnShowTeacherChallenges applies the same test.
                if (challenges[i].IsBlocker == false || NetworkController.IsConnected == false || PlayerPrefsExt.GetInt("games_started", 0) >= PlayerPrefsExt.GetInt("count_games_breakpoint", 1))
                {
                    GameObject prefab;
                    if (ChallengesConfigCacheManager.instance.IsTreasureMission(challenges[i].uid) == true)
                    {
                        // An available treasure looks open only while IsComebackComping is true
                        // for this pack.
                        prefab = ChallengesConfigCacheManager.instance.IsComebackComping(currentChallengePack.uid) == true ? missionTreasureOpenPrefab : missionTreasureClosePrefab;
                    }
                    else
                    {
                        prefab = missionOpenedPrefab;
                    }
                    challenge = NGUITools.AddChild(missionsContainer, prefab);
                    challenge.transform.localPosition = new Vector3(challenges[i].point.X, challenges[i].point.Y, 0);
                    challenge.GetComponent<MissionPassedPrefab>().Init(currentChallengePack.challenges[i]);
                    allMissions.Add(challenge);
                }
                else
                {
                    challenge = NGUITools.AddChild(missionsContainer, missionBlocker);
                    challenge.transform.localPosition = new Vector3(challenges[i].point.X, challenges[i].point.Y, 0);
                    challenge.GetComponent<MissionPassedPrefab>().Init(currentChallengePack.challenges[i]);
                    allMissions.Add(challenge);
                    // The ReachBlocker preference makes the tracking event fire only the first
                    // time any blocker is drawn; the flag is set on every pass after that.
                    if (PlayerPrefsExt.GetInt("ReachBlocker", 0) == 0)
                    {
                        KontagentEventTracker.Instance.SendEvent("MissionBlocker", new object[] { "01_A_ReachBlocker", (currentChallengePack.uid - 10000).ToString() });
                    }
                    PlayerPrefsExt.SetInt("ReachBlocker", 1);
                }
            }
            else if (ChallengesConfigCacheManager.instance.IsTreasureMission(challenges[i].uid))
            {
                challenge = NGUITools.AddChild(missionsContainer, missionTreasureClosePrefab);
                challenge.transform.localPosition = new Vector3(challenges[i].point.X, challenges[i].point.Y, 0);
                challenge.GetComponent<MissionPassedPrefab>().Init(currentChallengePack.challenges[i]);
                allMissions.Add(challenge);
            }
        }
    }

    void SetNextMissionLabel()
    {
        // Three outcomes: the next challenge's localized name wrapped in an NGUI colour tag, a
        // claim-reward text when there is no separate next challenge and the last passed one has
        // zero stars, or the label's parent hidden.
        int nextChallengeUID = ChallengesConfigCacheManager.instance.ReturnNextChallengeUIDNodeByPackUID(currentChallengePack.uid);

        int lastProcessedChallengeUID = ChallengesConfigCacheManager.instance.GetLastPassedChallenge().uid;

        Challenge nextChallengeUIDByOrder = ChallengesConfigCacheManager.instance.GetChallengeByUID(nextChallengeUID);

        // A next uid equal to the last passed uid is treated as having no next mission.
        if (nextChallengeUIDByOrder != null && nextChallengeUID != lastProcessedChallengeUID)
        {
            string nextChallengeText = Localization.Localize("const_NextChallenge") + " [FFEEBC]" + Localization.Localize(nextChallengeUIDByOrder.name) + "[-]";
            NextMissionLable.transform.parent.gameObject.SetActive(true);
            NextMissionLable.text = nextChallengeText;
        }
        else if (ChallengesConfigCacheManager.instance.GetChallengeStars(lastProcessedChallengeUID) == 0)
        {
            NextMissionLable.transform.parent.gameObject.SetActive(true);
            NextMissionLable.text = Localization.Localize("btn_ClaimReward");
        }
        else
        {
            NextMissionLable.transform.parent.gameObject.SetActive(false);
        }
    }

    private void SM_LoadNextMission()
    {
        int nextChallengeUID = ChallengesConfigCacheManager.instance.ReturnNextChallengeUIDNodeByPackUID(currentChallengePack.uid);

        Challenge nextChallengeUIDByOrder = ChallengesConfigCacheManager.instance.GetChallengeByUID(nextChallengeUID);

        // When the pack has no next challenge, this falls back to the last passed one and only
        // goes to Blitz if that also resolves to null.
        if (nextChallengeUIDByOrder == null)
        {
            nextChallengeUID = ChallengesConfigCacheManager.instance.GetLastPassedChallenge().uid;
            nextChallengeUIDByOrder = ChallengesConfigCacheManager.instance.GetChallengeByUID(nextChallengeUID);
        }

        if (nextChallengeUIDByOrder != null)
        {
            // Goes through Messenger, so it only reaches OnShowTeacherChallenges while this form
            // is enabled and listening.
            Messenger.Broadcast<Challenge>("ShowTeacherChallenges", nextChallengeUIDByOrder);
        }
        else
        {
            guiController.SM_ShowBlitz();
        }
    }

    private void OnShowTeacherChallenges(Challenge challenge)
    {
        // Ignores the request while a teacher-challenges popup is already on top, so a repeated
        // broadcast opens no second copy.
        if (PopupStack.CurrentPopupType == PopupIdentifier.PopupType.TeacherChallenges)
        {
            return;
        }

        if (ChallengesConfigCacheManager.instance.IsTreasureMission(challenge.uid))
        {
            // Passing false makes the refresh open the comeback or preview reward popup instead of
            // a challenge popup.
            RefreshChallengesGrid(false);
        }
        else
        {
            if (ChallengesConfigCacheManager.instance.GetChallengeStars(challenge.uid) == 0 && challenge.IsBlocker == true && NetworkController.IsConnected == true
                && PlayerPrefsExt.GetInt("games_started", 0) < PlayerPrefsExt.GetInt("count_games_breakpoint", 1))
            {
                OnShowTeacherBlockerMission(challenge);

            }
            else
            {
                // The popup and a separate buttons overlay are built; the overlay takes the
                // popup's panel depth so that its buttons render at the same layer.
                currentGOPopup = (GameObject)Instantiate(teacherPopup);

                currentGOPopup.GetComponent<TeacherChallenges>().ChangeTeacherChallenges(challenge);
                // Cancelling the popup and the overlay's back button both end in
                // CloseTeacherChallenge, which undoes the button hiding below.
                currentGOPopup.GetComponent<Popup>().onCancel = CloseTeacherChallenge;
                PopupStack.Instance.OpenPopup(currentGOPopup);

                teacherButtonsPopupInstance = (GameObject)Instantiate(teacherButtons);
                teacherButtonsPopupInstance.GetComponent<UIPanel>().depth = currentGOPopup.GetComponent<UIPanel>().depth;

                EventDelegate.Add(teacherButtonsPopupInstance.transform.Find("Left/ButtonBack").GetComponent<UIEventTrigger>().onClick, CloseTeacherChallenge);

                // The next button is added as a one-shot delegate: it enters the challenge and
                // then closes the popup, so a second click cannot broadcast EnterChallenge again.
                EventDelegate.Add(teacherButtonsPopupInstance.transform.Find("Right/ButtonNext").GetComponent<UIEventTrigger>().onClick, () =>
                {
                    Messenger.Broadcast<Challenge>("EnterChallenge", challenge);
                    PopupStack.Instance.OnClose();
                }, true);

                // The map's own navigation is hidden while the popup is open.
                buttonBack.SetActive(false);
                buttonNextMission.SetActive(false);
                NextMissionLable.transform.parent.gameObject.SetActive(false);
            }
        }
    }

    private void OnShowTeacherBlockerMission(Challenge challenge)
    {
        // Unlike the normal teacher popup there is no buttons overlay, and the back button stays
        // visible.
        currentGOPopup = (GameObject)Instantiate(teacherBlockerPopup);

        currentGOPopup.GetComponent<MissionBlockerController>().SetSettings(challenge);
        currentGOPopup.GetComponent<Popup>().onCancel = CloseTeacherChallenge;
        PopupStack.Instance.OpenPopup(currentGOPopup);

        buttonNextMission.SetActive(false);
        NextMissionLable.transform.parent.gameObject.SetActive(false);
    }

    private void CloseTeacherChallenge()
    {
        // Shared close path for cancel and back: it pops the top popup, destroys the buttons
        // overlay, shows the map buttons again and recomputes the label, which the open path had
        // hidden.
        PopupStack.Instance.OnClose();

        Destroy(teacherButtonsPopupInstance);

        buttonBack.SetActive(true);
        buttonNextMission.SetActive(true);

        SetNextMissionLabel();
        teacherShowedAfterBlocker = false;
    }

    private void ShowTeacherChallengeReward()
    {
        // The online popup needs all three network flags; any one false picks the offline variant.
        if (NetworkController.IsConnected && NetworkController.IsAuthenticated && NetworkController.IsComplete)
        {
            var teacher = ((GameObject)Instantiate(teacherChallengeRewardOnline)).GetComponent<MissionMapMentorPopup>();

            teacher.SetMentorPhoto(currentChallengePack.mentorTexture);
            PopupStack.Instance.OpenPopup(teacher.gameObject);
        }
        else
        {
            var teacher = ((GameObject)Instantiate(teacherChallengeRewardOffline)).GetComponent<MissionMapMentorPopup>();

            teacher.SetMentorPhoto(currentChallengePack.mentorTexture);
            PopupStack.Instance.OpenPopup(teacher.gameObject);
        }
    }

    private void ShowTutorialComplitePopup()
    {
        // The static flag limits this to once per session, and the TutorialComplited preference
        // records it persistently.
        if (tutorialComplitedPopupShowed == true)
        {
            return;
        }
        if (NetworkController.IsConnected)
        {
            // Shown only when connected but not yet authenticated or complete; fully online or
            // offline players get nothing.
            if (!NetworkController.IsAuthenticated || !NetworkController.IsComplete)
            {
                var teacher = ((GameObject)Instantiate(tutorialComplete)).GetComponent<MissionMapMentorPopup>();

                teacher.SetMentorPhoto(currentChallengePack.mentorTexture);

                PopupStack.Instance.OpenPopup(teacher.gameObject);

                KontagentEventTracker.Instance.SendEvent("InitialUX", new object[] { "03_B_ShowChoice" });

                tutorialComplitedPopupShowed = true;
                PlayerPrefsExt.SetInt("TutorialComplited", 1);
                PlayerPrefsExt.Save();
            }
        }
    }

    private void ShowMissionComplitePopup()
    {
        // Same network condition as the tutorial popup but with no once-only guard, so each call
        // can open it again.
        if (NetworkController.IsConnected)
        {
            if (!NetworkController.IsAuthenticated || !NetworkController.IsComplete)
            {
                var teacher = ((GameObject)Instantiate(missionMapComplete)).GetComponent<MissionMapMentorPopup>();

                teacher.SetMentorPhoto(currentChallengePack.mentorTexture);
                PopupStack.Instance.OpenPopup(teacher.gameObject);
            }
        }
    }

    private void RefreshChallengesGrid()
    {
        FillChallengesGrid();
        if (missionsContainerPanel != null)
        {
            // Reassigned on every refresh, which keeps one onChange handler rather than stacking
            // several.
            missionsContainerPanel.onChange = OnPanelPositionChanged;
            missionsContainerPanel.Refresh();
        }
    }

    private void FillChallengesGrid()
    {
        // Reloads passed-challenge data first, because the star and availability queries in the
        // grid and label depend on it.
        ChallengesConfigCacheManager.instance.ReadPassedChallengesJson();
        DrawBG();
        FillGrid();
        SetNextMissionLabel();
        // Passes true, so the preview and comeback-reveal popups are skipped on a plain refresh.
        RefreshChallengesGrid(true);
    }

    private void AdjustPosition(Transform target, Vector3 initialDragWorldPos)
    {
        if (target != null && scrollView != null && scrollView.panel != null)
        {
            Transform trans = scrollView.panel.cachedTransform;
            // Both points are converted into the panel's local space; their difference is how far
            // the target sits from the initial drag position.
            var worldTowards = trans.InverseTransformPoint(target.position);
            var destTowards = trans.InverseTransformPoint(initialDragWorldPos);

            Vector3 currentlyLocalOffset = worldTowards - destTowards;

            // Axes the scroll view cannot move along are zeroed, so a horizontal-only view is
            // shifted only in x.
            if (!scrollView.canMoveHorizontally)
            {
                currentlyLocalOffset.x = 0;
            }

            if (!scrollView.canMoveVertically)
            {
                currentlyLocalOffset.y = 0;
            }
            currentlyLocalOffset.z = 0;
            Vector3 worldOffset = -currentlyLocalOffset;

            Vector2 clipOffset = scrollView.panel.clipOffset;

            // The panel is moved by minus the offset and the clip offset by plus it, so the
            // visible region follows the content. Example: a target 50 units to the right of the
            // drag point gives offset x 50, clipOffset.x grows by 50 and the panel's local x drops
            // by 50.
            clipOffset.x -= worldOffset.x;
            clipOffset.y -= worldOffset.y;
            scrollView.panel.clipOffset = clipOffset;
            scrollView.panel.cachedGameObject.transform.localPosition = trans.localPosition - currentlyLocalOffset;

            // The true argument clamps to the content bounds at once, without spring animation.
            scrollView.RestrictWithinBounds(true);
        }
    }



    private void OnSubChallengesLoaded()
    {
        RefreshChallengesGrid(true);
    }

    void RefreshChallengesGrid(bool tutorComplitedPopupIsShowed)
    {
        // Nothing runs while the sub-challenges are still loading; OnSubChallengesLoaded runs this
        // again afterwards.
        if (guiController.IsSubChallengesloading == true)
            return;
        //компентер пока не преодолен и не показавался для данного пака, то показываем эту миссию, лочим остальные
        if (ChallengesConfigCacheManager.instance.IsComebackComping(currentChallengePack.uid) == true)
        {
            // The comeback-coming check wins regardless of the argument and shows the reward popup
            // matching the network state.
            ShowTeacherChallengeReward();
        }
        else if(ChallengesConfigCacheManager.instance.IsComebackComping(currentChallengePack.uid, true) == true && tutorComplitedPopupIsShowed == false)
        {
            // With false and no pending comeback, this reveal popup opens when the second form of
            // the comeback check holds; otherwise the preview popup below opens, so a false
            // argument always opens a popup.
            GameObject teacher = (GameObject)Instantiate(teacherChallengeRewardComeback);

            teacher.GetComponent<MissionMapMentorPopup>().SetMentorPhoto(currentChallengePack.mentorTexture);
            PopupStack.Instance.OpenPopup(teacher.gameObject);
        }
        else if (tutorComplitedPopupIsShowed == false)
        {
            GameObject teacher = (GameObject)Instantiate(teacherChallengeRewardPreview);

            teacher.GetComponent<MissionMapMentorPopup>().SetMentorPhoto(currentChallengePack.mentorTexture);
            PopupStack.Instance.OpenPopup(teacher.gameObject);
        }
        else if (ChallengesConfigCacheManager.instance.HasFirstChallengesBeenCompleted(currentChallengePack.uid) == true
            && ChallengesConfigCacheManager.instance.HasSecondChallengesBeenCompleted(currentChallengePack.uid) == false)
        {
            //компентер уже преодолен и показавался для данного пака, то показываем туториал о стирании, если не показана
            if (PlayerPrefsExt.GetInt("ShowTutorialPopup", 1) > 0)
            {
                // The gate here reads ShowTutorialPopup, a key separate from the TutorialComplited
                // key that ShowTutorialComplitePopup writes.
                ShowTutorialComplitePopup();
            }
        }
        else if (ChallengesConfigCacheManager.instance.GetChallengeStars(ChallengesConfigCacheManager.instance.GetLastChallenge().uid) > 0 &&
            ChallengesConfigCacheManager.instance.HasLastChallengesBeenCompleted() == false && enteredChallengeUID == ChallengesConfigCacheManager.instance.GetLastChallenge().uid)
        {
            //финальная миссия пройденная и туториал о строчности не показана, то показываем туториал о строчности
            enteredChallengeUID = 0;
            // Only reached when the last challenge was the one just entered, and
            // enteredChallengeUID was cleared just before, so returning again opens no second
            // popup.
            ShowMissionComplitePopup();
        }
    }

    private void OnClaimRewardClick()
    {
        // Opens the same preview popup that RefreshChallengesGrid(false) opens when no comeback
        // applies.
        var teacher = ((GameObject)Instantiate(teacherChallengeRewardPreview)).GetComponent<MissionMapMentorPopup>();

        teacher.SetMentorPhoto(currentChallengePack.mentorTexture);
        PopupStack.Instance.OpenPopup(teacher.gameObject);
    }

    #region Mission complite

    private void OnMissionsComplited(MissionsCompletedResponse data)
    {
        // The response's rw and bc values are handed to the DoComplited coroutine, which runs over
        // several frames on this component.
        StartCoroutine(DoComplited(data.rw, data.bc));
    }

    private GameObject ShowCoinsReward(int value, Callback Close)
    {
        var rewardPopup = ((GameObject)Instantiate(missionRewardCoins)).GetComponent<RewardPopupController>();
        // Only the text is set, from the coin value, for example 250 becomes "250"; the popup is
        // opened with false and Vector3.zero, and the instance is returned to the caller.
        rewardPopup.InitPopup(null, value.ToString());

        PopupStack.Instance.OpenPopup(rewardPopup.gameObject, false, Vector3.zero);
        return rewardPopup.gameObject;
    }

    #endregion

    public void ScrollViewChangedLocationByBack()
    {
        // Added only if missing, so repeated back navigations reuse one SetPanelPosition and
        // simply overwrite its target with the position saved in OnDisable.
        SetPanelPosition instance = NGUITools.AddMissingComponent<SetPanelPosition>(dragablePanel.gameObject);
        instance.position = dragablePanelPosistion;
        ResetPosition resetPosition = dragablePanel.GetComponent<ResetPosition>();
        if (resetPosition != null)
        {
            // Set only when the panel has a ResetPosition component; skipOnce then applies to that
            // component's next run.
            resetPosition.skipOnce = true;
        }
    }
}
