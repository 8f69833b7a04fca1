/*
 * Holds the challenge packs loaded from the "ChallengesCache" resource and the player's stars per
 * challenge, and answers progress questions by joining the two. Init creates the one shared
 * instance and loads the packs, but passedChallenges stays empty until ReadPassedChallengesJson
 * (or CheckChallenges) reads the stored JSON, so star queries return saved progress only after
 * that call. SaveChallengeProgress records a new result: it keeps the best star count, persists
 * the whole map as JSON, grants rewards and sends analytics events. Reward amounts on the cached
 * challenges can be overwritten in place from a server response. Some queries pick a pack's first
 * or last challenge by its Number field, others by list position or by uid, and these can differ.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ChallengesConfigCacheManager
{
    /// <summary>
    /// Packs in load order; list position drives pack indexes, previous/next lookups and the
    /// difficulty name. GetPackList hands out this same list object.
    /// </summary>
    List<ChallengePack> iconCache = new List<ChallengePack>();
    /// <summary>
    /// Challenge uid as a decimal string mapped to its star count as a string, e.g. "42" -&gt; "3".
    /// A missing key means no result was ever stored; a stored "0" is a recorded failure.
    /// </summary>
    Dictionary<string, string> passedChallenges = new Dictionary<string, string>();
    internal static ChallengesConfigCacheManager instance;

    public ChallengesConfigCacheManager()
    {
    }

    /// <summary>
    /// Returns null until Init has run.
    /// </summary>
    public static ChallengesConfigCacheManager Instance
    {
        get { return instance; }
    }

    /// <summary>
    /// Later calls keep the first instance and do not reload packs. Stars are not loaded here.
    /// </summary>
    public static void Init()
    {
        if (instance == null)
        {            
            instance = new ChallengesConfigCacheManager();
            instance.Restore();
        }
    }

    public void Clear()
    {
        iconCache.Clear();
    }

    public void Restore()
    {
        // Clearing before reassigning empties the list that earlier GetPackList callers still
        // hold; the loaded list then replaces it rather than being appended to.
        iconCache.Clear();
        ResourcesHelper.UnloadUnused();
        iconCache = ResourcesHelper.LoadCachedModel<ChallengePack>("ChallengesCache");
    }

    public void RegisterNewPack(ChallengePack pack)
    {
        // Appended at the end, so it becomes the last pack for next/previous and index lookups;
        // duplicates are not checked.
        iconCache.Add(pack);
    }

    public int GetPackCount()
    {
        return iconCache.Count;
    }

    public List<ChallengePack> GetPackList()
    {
        return iconCache;
    }

    public Challenge GetChallengeByUID(int uid)
    {
        // Linear search in pack order, then list order; the first match wins and null means no
        // pack has the uid.
        for (int i = 0; i < iconCache.Count; i++)
        {
            ChallengePack pack = iconCache[i];
            for (int j = 0; j < pack.challenges.Count; j++)
            {
                if (pack.challenges[j].uid == uid)
                {
                    return pack.challenges[j];
                }
            }
        }
        return null;
    }

    public Challenge[] GetChallenges()
    {
        return GetAllChallenges().ToArray();
    }

    public List<Challenge> GetAllChallenges()
    {
        // A new list on every call, but it holds the same Challenge objects as the packs, so
        // changes to those objects are seen by the cache.
        List<Challenge> allChallenges = new List<Challenge>();
        for (int i = 0; i < iconCache.Count; i++)
        {
            ChallengePack pack = iconCache[i];
            allChallenges.AddRange(pack.challenges);
        }
        return allChallenges;
    }


    public ChallengePack GetChallengePackByUID(int uid)
    {
        for (int i = 0; i < iconCache.Count; i++)
        {
            ChallengePack pack = iconCache[i];
            if (pack.uid == uid)
            {
                return pack;
            }
        }
        return null;
    }


    /// <summary>
    /// Compares against the uid of the pack's last listed challenge: with last uid 110, uid 105
    /// gives false and 110 gives true. packUid must name a loaded pack with at least one challenge.
    /// </summary>
    public bool IsPackResponsibleForEventAlert(int uid, int packUid)
    {
        ChallengePack pack = GetChallengePackByUID(packUid);

        if (uid < pack.challenges[pack.challenges.Count - 1].uid)
        {
            return false;
        }
        return true;
    }
    public bool IsPackResponsibleForEventAlert(int uid)
    {
        // Uses the form's current pack; the highest Number wins and ties keep the first seen, so
        // true only for that one uid.
        ChallengePack pack = ChallengesForm.currentChallengePack;
        int maxChallenge = -1;
        int biggestChallengeUId = -1;
        foreach (Challenge challenge in pack.challenges)
        {
            if (challenge.Number > maxChallenge)
            {
                maxChallenge = challenge.Number;
                biggestChallengeUId = challenge.uid;                
            }
        }        
        return uid == biggestChallengeUId;
    }

    public ChallengePack GetPrevPackByUId(ChallengePack currentPack)
    {
        // IndexOf gives -1 for a pack not in the cache, so both that and the first pack (index 0)
        // return null.
        int currentPackIndex = iconCache.IndexOf(currentPack);

        if (currentPackIndex <= 0) return null;

        return iconCache[currentPackIndex - 1];
    }

    public ChallengePack GetNextPackByUId(ChallengePack currentPack)
    {
        int currentPackIndex = iconCache.IndexOf(currentPack);

        // Returns null when currentPack is the last pack.
        if (currentPackIndex + 1 >= iconCache.Count) return null;

        return iconCache[currentPackIndex + 1];
    }

    /// <summary>
    /// Goes by list position, not by Number, and needs the matching challenge to have a successor
    /// in its own pack; -1 when no pack holds the uid.
    /// </summary>
    public int ReturnNextChallengeUID(int currentChallenge)
    {
        foreach (ChallengePack pack in iconCache)
        {
            for (int i = 0; i < pack.challenges.Count; i++)
            {
                if (pack.challenges[i].uid == currentChallenge)
                {
                    return pack.challenges[i + 1].uid;
                }
            }
        }
        return -1;
    }

    public int ReturnNextChallengeUIDNode(int currentChallenge)
    {
        int requestedChallengePackUid = -1;

        // The loop does not stop at a match, so if a uid sits in several packs the last of them is
        // used.
        foreach (ChallengePack pack in iconCache)
        {
            for (int i = 0; i < pack.challenges.Count; i++)
            {
                if (pack.challenges[i].uid == currentChallenge)
                {
                    requestedChallengePackUid = pack.uid;
                }
            }
        }        
        return ReturnNextChallengeUIDNodeByPackUID(requestedChallengePackUid);
    }

    /// <summary>
    /// Picks the highest-Number challenge that IsChallengeAvailable allows: with Numbers 1, 2, 3
    /// and only 3 locked, the uid of Number 2 is returned; -1 if none is available.
    /// </summary>
    public int ReturnNextChallengeUIDNodeByPackUID(int packUid)
    {
        int nextChallengeUid = -1;
        int maxChallenge = -1;

        foreach (Challenge challenge in GetChallengePackByUID(packUid).challenges)
        {
            if (IsChallengeAvailable(challenge.uid) && challenge.Number > maxChallenge)
            {
                maxChallenge = challenge.Number;
                nextChallengeUid = challenge.uid;
            }
        }

        return nextChallengeUid;
    }

    /// <summary>
    /// One requirement with stars is enough, not all: requirements {3, 4} with challenge 4 at 1
    /// star gives true. No requirements at all also gives true.
    /// </summary>
    public bool IsChallengeAvailable(int challengeUId)
    {

        int[] requirements = GetChallengeByUID(challengeUId).requirements;
        if (requirements == null || requirements.Length == 0)
        {
            return true;
        }

        foreach (int challenge in GetChallengeByUID(challengeUId).requirements)
        {
            if (GetStarsForTicket(challenge) > 0)
            {
                return true;
            }
        }
        return false;

    }



    public void SaveChallengeProgress(int challengeId, int stars)
    {
        // The start event fires only when no result has been stored yet; the pack index passed is
        // 1-based.
        if (!passedChallenges.ContainsKey(challengeId.ToString()))
        {
            GameSettings.instance.TrackLevelStarted(Localization.Get(GetChallengeByUID(challengeId).name), FindPackIndexByChallengeUID(challengeId));
        }

        ChallengePack pack = FindPackByChallengeUID(challengeId);
        // Read before the map changes, so the count can be compared with packUnlockedChallenges
        // computed after the save.
        int currentPackUnlockedChallenges = GetUnlockedChallengesCountByPackUID(pack.uid);
        int previousChallengeStars = GetStarsForTicket(challengeId);
        // An existing entry keeps the better result (stored 2, new 1 stays "2"); a first result is
        // stored as given, including 0.
        passedChallenges[challengeId.ToString()] = passedChallenges.ContainsKey(challengeId.ToString()) ? Mathf.Max(previousChallengeStars, stars).ToString() : stars.ToString();

        PlayerPrefsExt.SetString("Passed Challenges", MiniJSON.jsonEncode(passedChallenges));
        PlayerPrefsExt.Save();

        // previousChallengeStars was read before the update, so this passes the old best and this
        // run's stars rather than the new best.
        GetChallengeByUID(challengeId).challengeReward.AcceptChallengeRewards(previousChallengeStars, stars);

        if (NetworkController.IsAuthenticated)
        {
            NetworkController.IsProfileDirty = true;
        }

        int packUid = ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challengeId).uid;
        // With both flags true every challenge in the pack, including the highest-Number one,
        // needs 3 stars.
        if (ChallengesConfigCacheManager.Instance.IsChallengePackCompleted(packUid, true, true))
        {
            KontagentEventTracker.Instance.SendEvent("MissionsCompleteOn3Stars", new object[] { ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(challengeId).uid });
        }

        if (GameController.gameMode == GameMode.Tutorial && stars == 3)
        {
            KontagentEventTracker.Instance.SendEvent("TutorialComplete", new object[] { challengeId, Localization.Get(ChallengesForm.currentChallengePack.name) });

            TapjoyPlugin.ActionComplete(GameSettings.tapjoyTutorialNodeSuccessfullyCompletedEvent);
            if (NetworkController.IsComplete)
            {
                TapjoyPlugin.ActionComplete(GameSettings.tapjoyMagnolotStoryCompletedEvent);
            }
        }

        int packUnlockedChallenges = GetUnlockedChallengesCountByPackUID(pack.uid);
        if (challengeId == 100 && stars == 3 && !UserController.Instance.HasAchievment("succes.tutorials"))
        {
            AchievementsController.Instance.succesTutorials = 1;
            SendEvents();
        }

        // Fires when this save crosses the half mark: 7 challenges give halfCount 4, so going from
        // 3 to 4 unlocked sends the event if a next pack exists.
        int halfCount = (int)Math.Ceiling(pack.challenges.Count / 2.0);
        ChallengePack next = GetNextPackByUId(pack);
        if (currentPackUnlockedChallenges < halfCount && packUnlockedChallenges >= halfCount && next != null)
        {
            // The next pack's list index is turned into a Difficulty name, e.g. index 1 gives
            // "medium".
            KontagentEventTracker.Instance.SendEvent("ChallengePackUnlocked", new object[] { Platform.GetDeviceName(), Enum.GetName(typeof(Difficulty), iconCache.IndexOf(next)) }); 
        }
    }

    public void SendEvents()
    {
        // Sends the registered achievement counters as one JSON field.
        Request request = NetworkController.Instance.CreateRequest();
        request.SetField("playerCounters", MiniJSON.jsonEncode(AchievementsController.registeredEvents));
        NetworkController.Instance.UpdateAchievments(request);
    }

    /// <summary>
    /// Parses the stored string with Convert.ToInt32; 0 when no entry exists.
    /// </summary>
    public int GetStarsForTicket(int challengeUID)
    {
        int numStarsForTicket = 0;
        if (passedChallenges.ContainsKey(challengeUID.ToString()))
        {
            numStarsForTicket = Convert.ToInt32(passedChallenges[challengeUID.ToString()]);
        }
        return numStarsForTicket;
    }

    public bool IsChallengePassed(int challengeUId)
    {
        // A stored 0 counts as not passed, the same as no entry.
        return GetChallengeStars(challengeUId) > 0;
    }

    /// <summary>
    /// Same lookup as GetStarsForTicket.
    /// </summary>
    public int GetChallengeStars(int challengeUID)
    {
        int numStarsForTicket = 0;
        if (passedChallenges.ContainsKey(challengeUID.ToString()))
        {
            numStarsForTicket = Convert.ToInt32(passedChallenges[challengeUID.ToString()]);
        }
        return numStarsForTicket;
    }

    public bool IsChallengePackPassed(int id)
    {
        // Every challenge, the last one included, needs at least 1 star; an empty pack gives true
        // and the pack must exist.
        ChallengePack pack = GetChallengePackByUID(id);
        foreach (Challenge challenge in pack.challenges)
        {
            int numStars = GetStarsForTicket(challenge.uid);
            if (numStars < 1)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Exempt challenge is the highest-Number one. With factorUnlockableChallenge false it may have
    /// no stars and must have none: Numbers 1, 2, 3 with stars 1, 2, none give true, but any star
    /// on Number 3 gives false. With it true every challenge must meet the bar;
    /// celebrateCurrentCompleted raises the bar from 1 to 3 stars.
    /// </summary>
    public bool IsChallengePackCompleted(int packUID, bool factorUnlockableChallenge, bool celebrateCurrentCompleted)
    {
        ChallengePack pack = GetChallengePackByUID(packUID);
        int maxChallenge = -1;
        int maxChallengeUId = -1;

        foreach (Challenge challenge in pack.challenges)
        {
            if (challenge.Number > maxChallenge)
            {
                maxChallenge = challenge.Number;
                maxChallengeUId = challenge.uid;
            }
        }

        foreach (Challenge challenge2 in pack.challenges)
        {
            if (!factorUnlockableChallenge && challenge2.uid == maxChallengeUId && GetStarsForTicket(challenge2.uid) > 0)
            {
                return false;
            }

            // The bar is the same for every challenge, so it could sit outside the loop without
            // changing the result.
            int minStarsRequired = celebrateCurrentCompleted ? 3 : 1;
            if (GetStarsForTicket(challenge2.uid) < minStarsRequired)
            {
                if (challenge2.uid != maxChallengeUId && !factorUnlockableChallenge)
                {
                    return false;
                }
                if (factorUnlockableChallenge)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public bool hasPassedChallengePack()
    {
        int maxChallenge = -1;

        // The current pack is looked up again by uid, so the cached object is the one read.
        ChallengePack pack = GetChallengePackByUID(ChallengesForm.currentChallengePack.uid);
        int maxChallengeUId = -1;
        foreach (Challenge challenge in pack.challenges)
        {
            if (challenge.Number > maxChallenge)
            {
                maxChallengeUId = challenge.uid;
                maxChallenge = challenge.Number;
            }
        }
        return GetStarsForTicket(maxChallengeUId) > 0;
    }

    /// <summary>
    /// An unknown pack uid gives 0 rather than failing.
    /// </summary>
    public int GetUnlockedChallengesCountByPackUID(int id)
    {
        int unlockedChallengesCount = 0;
        ChallengePack pack = GetChallengePackByUID(id);
        if (pack != null)
        {
            foreach (Challenge challenge in pack.challenges)
            {
                if (GetStarsForTicket(challenge.uid) > 0)
                {
                    unlockedChallengesCount++;
                }
            }
        }
        return unlockedChallengesCount;
    }

    public List<Challenge> CurrentCompletedChallenges(int packUID)
    {
        ChallengePack pack = GetChallengePackByUID(packUID);
        // Keeps the pack's list order; DidUnlockChallenge is the stars-above-zero test.
        return pack.challenges.FindAll(new Predicate<Challenge>(DidUnlockChallenge));        
    }

    bool DidUnlockChallenge(Challenge challenge)
    {
        return GetStarsForTicket(challenge.uid) > 0;                
    }

    /// <summary>
    /// Two stored formats are read: a JSON object of uid to stars, or, when that fails to parse, a
    /// JSON array of uids.
    /// </summary>
    public void ReadPassedChallengesJson()
    {
        if (!string.IsNullOrEmpty(PlayerPrefsExt.GetString("Passed Challenges")))
        {
            string storedPassedChallenges = PlayerPrefsExt.GetString("Passed Challenges");
            if (!string.IsNullOrEmpty(storedPassedChallenges))
            {
                try
                {
                    var hash = MiniJsonExtensions.hashtableFromJson(storedPassedChallenges);
                    passedChallenges = MiniJsonExtensions.HashtableToDictionary<string, string>(hash);
                }
                catch
                {
                    // Array format: each listed uid gets 3 stars, merged into the map already held
                    // rather than replacing it.
                    List<int> challengesList = MiniJsonExtensions.asList<int>(
                            MiniJsonExtensions.arrayListFromJson(storedPassedChallenges));
                    foreach (int challengeUID in challengesList)
                    {
                        passedChallenges[challengeUID.ToString()] = "3";
                    }
                }
            }
        }
        else
        {
            // Nothing stored resets progress to an empty map.
            passedChallenges = new Dictionary<string, string>();
        }
    }

    public int FindPackIndexByChallengeUID(int uid)
    {
        // 1-based: a uid in the third pack returns 3, and -1 means no pack holds it.
        int packIndex = 1;
        foreach (ChallengePack packModel in iconCache)
        {
            for (int j = 0; j < packModel.challenges.Count; j++)
            {
                if (packModel.challenges[j].uid == uid)
                {
                    return packIndex;
                }
            }
            packIndex++;
        }
        return -1;
    }

    public ChallengePack FindPackByChallengeUID(int uid)
    {
        foreach (ChallengePack packModel in iconCache)
        {
            for (int j = 0; j < packModel.challenges.Count; j++)
            {
                if (packModel.challenges[j].uid == uid)
                {
                    return packModel;
                }
            }
        }
        return null;
    }

    public void DispatchDownloadChallengeRewardRequest(bool saveConfig)
    {
        // Same request with no callback.
        DispatchDownloadChallengeRewardRequest(null, saveConfig);
    }

    public void DispatchDownloadChallengeRewardRequest(Callback callback, bool saveConfig)
    {
        // The callback runs only after the response has been written into the cache; saveConfig is
        // passed on unchanged.
        NetworkController.Instance.GetChallengesRewards(delegate (ChallengesRewardsResponse response)
        {
            StoreChallengesRewardsToCache(response);
            if (callback != null)
            {
                callback();
            }
        }, saveConfig);
    }



    /// <summary>
    /// Null responses or reward lists are ignored. On success each reward slot of each cached
    /// challenge is overwritten in place, so later lookups see the server values.
    /// </summary>
    void StoreChallengesRewardsToCache(ChallengesRewardsResponse response)
    {
        if (response == null || response.rewards == null)
        {
            return;
        }

        if (response.Code == 200 && response.errorCode == 0)
        {
            foreach (Challenge challenge in GetAllChallenges())
            {
                for (int i = 0; i < challenge.challengeReward.rewards.Length; i++)
                {
                    // The entry is matched by id equal to the challenge uid and slot i is copied
                    // from its slot i, so that entry needs at least as many slots as the
                    // challenge.
                    ChallengeRewards reward = response.rewards.rewards.Find(cr => cr.id == challenge.uid);
                    if(reward != null)
                        challenge.challengeReward.rewards[i] = reward.rewards[i];
                }
            }
        }
        else
        {
            // A non-200 code or a non-zero error code only logs; cached rewards stay as they were.
            Debug.LogError(response.Message);
        }
    }
    
    public Challenge GetFirstQuestForPath()
    {
        // Needs at least one pack with at least one challenge.
        return iconCache[0].challenges[0];
    }

    public bool hasPassedChallengePack(int challengePackUID)
    {
        ChallengePack pack = GetChallengePackByUID(challengePackUID);
        // Starts at 1000, so only Numbers below 1000 can become the lowest; otherwise uid 1000 is
        // the one checked.
        int minChallenge = 1000;
        int minChallengeUId = 1000;
        foreach (Challenge challenge in pack.challenges)
        {
            if (challenge.Number < minChallenge)
            {
                minChallengeUId = challenge.uid;
                minChallenge = challenge.Number;
            }
        }

        return GetStarsForTicket(minChallengeUId) > 0;
    }

    public bool hasPassedAny()
    {
        // Checks every pack without stopping early; true if any pack's lowest-Number challenge has
        // stars.
        bool passedAny = false;
        foreach (ChallengePack pack in iconCache)
        {
            int challengePackUID = pack.uid;
            if (hasPassedChallengePack(challengePackUID))
            {
                passedAny = true;
            }
        }
        return passedAny;
    }

    public bool hasPassedFirstOrNotFirstChallenge(int challengePackUID)
    {
        ChallengePack pack = GetChallengePackByUID(challengePackUID);
        int minChallenge = 1000;
        int minChallengeUId = 1000;
        foreach (Challenge challenge in pack.challenges)
        {
            if (challenge.Number < minChallenge)
            {
                minChallengeUId = challenge.uid;
                minChallenge = challenge.Number;
            }
        }
        // True only when some challenge other than the lowest-Number one has stars.
        foreach (Challenge challenge2 in pack.challenges)
        {
            if (GetStarsForTicket(challenge2.uid) > 0 && challenge2.uid != minChallengeUId)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Despite the name, returns the highest-Number challenge of the current pack whether or not it
    /// has stars.
    /// </summary>
    public Challenge GetLastPassedChallenge()
    {
        int biggestChallengeNumber = -1;
        int biggestChallengeUId = -1;
        foreach (Challenge challenge in ChallengesForm.currentChallengePack.challenges)
        {
            if (challenge.Number > biggestChallengeNumber)
            {
                biggestChallengeUId = challenge.uid;
                biggestChallengeNumber = challenge.Number;
            }
        }
        return GetChallengeByUID(biggestChallengeUId);
    }

    public Challenge GetPreLastPassedChallenge()
    {
        int preBiggestChallengeNumber = -1;
        int preBiggestChallengeUId = -1;
        // This local holds a uid; the loop skips that challenge and returns the next-highest
        // Number, again without checking stars.
        int biggestChallengeNumber = GetLastPassedChallenge().uid;
        foreach (Challenge challenge in ChallengesForm.currentChallengePack.challenges)
        {
            if (challenge.Number > preBiggestChallengeNumber && challenge.uid != biggestChallengeNumber)
            {
                preBiggestChallengeUId = challenge.uid;
                preBiggestChallengeNumber = challenge.Number;
            }
        }
        return GetChallengeByUID(preBiggestChallengeUId);
    }

    public int CalculateNumberOfPossibleStarsInPack(int challengePackUID)
    {
        // The last listed challenge earns no stars: 7 challenges give 6 * 3 = 18.
        return (GetChallengePackByUID(challengePackUID).challenges.Count - 1) * 3;
    }

    public int CalculateCollectedStarsForPack(int challengePackUID)
    {
        ChallengePack pack = GetChallengePackByUID(challengePackUID);
        int starsCount = 0;

        foreach (Challenge challenge in pack.challenges)
        {
            // Only challenges whose uid is below the last listed uid are summed: uids 10, 11, 12
            // with stars 3, 2, 1 give 5.
            if (!IsPackResponsibleForEventAlert(challenge.uid, challengePackUID))
            {
                starsCount += GetStarsForTicket(challenge.uid);
            }
        }

        return starsCount;
    }

    /// <summary>
    /// Named by pack list index in SaveChallengeProgress; only indexes 0 to 2 have names.
    /// </summary>
    public enum Difficulty
    {
        easy = 0,
        medium = 1,
        hard = 2,
    }

    /// <summary>
    /// Rereads stored stars, replacing or merging the map as ReadPassedChallengesJson does.
    /// </summary>
    public void CheckChallenges(bool notify) { ReadPassedChallengesJson(); }
    /// <summary>
    /// Returns the cached pack with the same uid, which may be a different object from the
    /// argument.
    /// </summary>
    public ChallengePack GetOriginalChallengeByUID(ChallengePack pack) { return GetChallengePackByUID(pack.uid); }
    public int GetNumChallenges(int packUid) { return GetChallengePackByUID(packUid).challenges.Count; }
    /// <summary>
    /// Last challenge of the last pack in list order, or null when no challenges are loaded.
    /// </summary>
    public Challenge GetLastChallenge() { List<Challenge> all = GetAllChallenges(); return all.Count > 0 ? all[all.Count - 1] : null; }
    // A challenge counts as challenged once a result (or a claim, status 0) is stored for it; its
    // stars tell new (none stored), failed (0), in progress (1-2) and done (3).
    public Challenge GetNextChallegeNotChallenged() { return GetAllChallenges().Find(challenge => !passedChallenges.ContainsKey(challenge.uid.ToString())); }
    /// <summary>
    /// Needs both an available challenge and no stored entry, so a stored 0 is not new.
    /// </summary>
    public bool IsNewChallenge(int challengeUid) { return IsChallengeAvailable(challengeUid) && !passedChallenges.ContainsKey(challengeUid.ToString()); }
    /// <summary>
    /// A stored entry with 0 stars counts as failed, while a missing entry counts as new.
    /// </summary>
    public bool IsFailedChallenge(int challengeUid) { return passedChallenges.ContainsKey(challengeUid.ToString()) && GetChallengeStars(challengeUid) == 0; }
    /// <summary>
    /// 1 or 2 stars; 3 counts as done.
    /// </summary>
    public bool IsInProgressChallenge(int challengeUid) { int stars = GetChallengeStars(challengeUid); return stars > 0 && stars < 3; }
    // The last challenge of a pack is its treasure mission (it earns no stars); its chest opens once
    // the pack is completed.
    public bool IsTreasureMission(int challengeUid) { ChallengePack pack = FindPackByChallengeUID(challengeUid); return pack != null && pack.challenges[pack.challenges.Count - 1].uid == challengeUid; }
    // The pack's chest can be claimed: the missions before it are completed and the chest is not claimed yet.
    public bool IsComebackComping(int packUid) { return IsComebackComping(packUid, false); }
    /// <summary>
    /// Completion is judged with the highest-Number challenge exempt and starless, while the claim
    /// check looks for an entry for the last listed challenge; passing true raises the bar to 3
    /// stars per challenge.
    /// </summary>
    public bool IsComebackComping(int packUid, bool celebrateCurrentCompleted) { ChallengePack pack = GetChallengePackByUID(packUid); return IsChallengePackCompleted(packUid, false, celebrateCurrentCompleted) && !passedChallenges.ContainsKey(pack.challenges[pack.challenges.Count - 1].uid.ToString()); }
    /// <summary>
    /// Positions 0 and 1 are list positions in the pack holding challengeUid, not Numbers.
    /// </summary>
    public bool HasFirstChallengesBeenCompleted(int challengeUid) { return HasPackChallengeBeenCompleted(challengeUid, 0); }
    public bool HasSecondChallengesBeenCompleted(int challengeUid) { return HasPackChallengeBeenCompleted(challengeUid, 1); }
    /// <summary>
    /// The last challenge across all packs, as GetLastChallenge picks it.
    /// </summary>
    public bool HasLastChallengesBeenCompleted() { Challenge last = GetLastChallenge(); return last != null && IsChallengePassed(last.uid); }

    bool HasPackChallengeBeenCompleted(int challengeUid, int index)
    {
        // False when no pack holds the uid or the pack has no challenge at that position.
        ChallengePack pack = FindPackByChallengeUID(challengeUid);
        return pack != null && pack.challenges.Count > index && IsChallengePassed(pack.challenges[index].uid);
    }
}
