/*
 * Holds the tutorial configs loaded from the "TutorialsCache" resource in one shared instance,
 * together with the UIDs of passed tutorials kept in player prefs. Instance returns null until
 * CheckAndCreateInstance has run. Next and last tutorial depend on position in the cache, not on
 * UID value. Marking a tutorial as passed saves the list again and can report an achievement to
 * the server.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;

public class TutorialsConfigCacheManager
{
    internal static TutorialsConfigCacheManager instance;
    public List<TutorialConfig> cache = new List<TutorialConfig>();
    /// <summary>
    /// UIDs of passed tutorials in the order they were last marked; LoadPassedTutorialsFromDB fills
    /// the list and AddTutorialToPassed writes it back.
    /// </summary>
    private List<int> passedTutorialsTmp = new List<int>();
    public static TutorialsConfigCacheManager Instance
    {
        get
        {
            return instance;
        }
    }
    public static void CheckAndCreateInstance()
    {
        if (instance == null)
        {
            instance = new TutorialsConfigCacheManager();
            instance.Begin();
        }

    }

    public void Clear()
    {
        cache.Clear();
    }
    public void Begin()
    {
        cache.Clear();
        ResourcesHelper.UnloadUnused();
        // The loaded list replaces the current one, so entries added earlier through StoreTutorial
        // are dropped.
        cache = ResourcesHelper.LoadCachedModel<TutorialConfig>("TutorialsCache");
    }
    public void StoreTutorial(TutorialConfig tutorial)
    {
        // Negative UIDs are rejected. Duplicates are not checked, and GetTutorialByUID returns the
        // first match.
        if (tutorial.uid >= 0)
            cache.Add(tutorial);
        else
            DebugUtils.LogError("Trying to cache Tutorial without UID");

    }

    public int GetTutorialsCount()
    {
        return cache.Count;
    }

    public List<TutorialConfig> getCache()
    {
        return cache;
    }
    public TutorialConfig GetTutorialByUID(int uid)
    {
        for (int i = 0; i < cache.Count; i++)
        {
            if (cache[i].uid == uid)
            {
                return cache[i];
            }
        }
        return null;
    }
    public void LoadPassedTutorialsFromDB()
    {

        if (!string.IsNullOrEmpty(PlayerPrefsExt.GetString("Passed Tutorials")))
        {
            passedTutorialsTmp = PlayerPrefsExt.GetString("Passed Tutorials").arrayListFromJson().asList<int>();
        }
        else
        {
            passedTutorialsTmp = new List<int>();
        }
    }
    public int GetPassedTutorialsCount()
    {
        return passedTutorialsTmp.Count;
    }
    public int GetNextTutorialsUID(int uid)
    {
        // The loop stops one entry before the end, so the last tutorial or an unknown UID gives
        // -1. Example: with UIDs [4, 7, 9], uid 7 gives 9 and uid 9 gives -1.
        for (int i = 0; i < cache.Count - 1; i++)
        {
            if (cache[i].uid == uid)
            {
                return cache[i + 1].uid;
            }
        }
        return -1;
    }
    public bool IsLastTutorial(int uid)
    {

        // Only the final cache entry is compared, and the cache must not be empty at this point.
        if (cache[cache.Count - 1].uid == uid)
        {
            return true;
        }
        return false;
    }
    public void AddTutorialToPassed(int uid)
    {
        int passedTutorialsCountBefore = passedTutorialsTmp.Count;
        // Removing before adding keeps each UID once and moves a repeated UID to the end, so the
        // count grows only for new UIDs.
        passedTutorialsTmp.Remove(uid);
        passedTutorialsTmp.Add(uid);
        int passedTutorialsCountAfter = passedTutorialsTmp.Count;
        PlayerPrefsExt.SetString("Passed Tutorials", MiniJSON.jsonEncode(passedTutorialsTmp));
        PlayerPrefsExt.Save();
        // Because of the equality test, only the pass that brings the count to exactly 10 can
        // grant the achievement, and only for an authenticated player who does not already have
        // it.
        if (NetworkController.IsAuthenticated && passedTutorialsCountAfter == 10 && !UserController.Instance.HasAchievment("succes.tutorials"))
        {
            AchievementsController.Instance.succesTutorials = 1;
            AchievementsStore();
        }
        
    }

    private void AchievementsStore()
    {
        var rq = NetworkController.Instance.CreateRequest();
        rq.SetField("playerCounters", MiniJSON.jsonEncode(AchievementsController.registeredEvents));
        NetworkController.Instance.UpdateAchievments(rq);

        NetworkController.IsProfileDirty = true;
    }

    public bool IsTutorialPassed(int uid)
    {
        for (int i = 0; i < passedTutorialsTmp.Count; i++)
        {
            if (passedTutorialsTmp[i] == uid)
            {
                return true;
            }
        }
        return false;
    }
}
