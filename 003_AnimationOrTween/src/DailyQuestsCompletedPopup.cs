/*
 * Shows completed daily quests one after another in a single popup, then fades out and destroys
 * it. Init(list) keeps the quests whose progress equals the goal and starts the coroutine. For
 * each quest, the coroutine fades the popup out, swaps in that quest and fades back in. It then
 * waits up to three seconds or until a click sets _isClosed. Each shown quest is removed from the
 * shared completed-quests container.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class DailyQuestsCompletedPopup : MonoBehaviour
{
    public UITexture questIcon;
    public UILabel titleQuest;
    public UILabel eloLable;
    public UILabel coinsLabel;

    private bool _isClosed;
    private BetterList<DailyQuest> _quests = new BetterList<DailyQuest>();

    private void Init(DailyQuest quest)
    {
        if (quest == null)
            return;

        titleQuest.text = quest.title;
        eloLable.text = quest.reward.points.ToString();
        coinsLabel.text = quest.reward.balance.ToString();

        //Icon
        ResourcesHelper.LoadTexture(questIcon, quest.image);
    }

    public void Init(List<DailyQuest> compleatedQuests)
    {
        _quests.Clear();
        
        // Stops a sequence already running before the list is rebuilt; this works by name because
        // the coroutine is started by name below.
        StopCoroutine("SC_ShowingQuests");

        foreach (DailyQuest item in compleatedQuests)
        {
            // Only quests whose progress equals the goal exactly are shown.
            if (item.progress == item.goal)
                _quests.Add(item);
        }

        if(_quests != null && _quests.size > 0)
            StartCoroutine("SC_ShowingQuests");
    }

    IEnumerator SC_ShowingQuests()
    {
            // Waits one frame before the first fade.
            yield return null;

            float t0 = Time.realtimeSinceStartup;
            float elapsed = 0.0f;
            _isClosed = false;

        for (int i = 0; i < _quests.size; i++)
        {
            // The callback runs after the fade-out, when i may have moved on, so it keeps this
            // iteration's quest.
            DailyQuest quest = _quests[i];
            // The callback is one-shot, so the onFinished list of this fade does not keep it for
            // later tweens.
            EventDelegate.Add(TweenAlpha.Begin(gameObject, 0.3f, 0f).onFinished, () =>
            {
                Init(quest);
                CompleatedDailyQuestsContainer.Shared.quests.Remove(quest);

                TweenAlpha.Begin(gameObject, 0.3f, 1f);
            }, true);

            t0 = Time.realtimeSinceStartup;
            elapsed = 0.0f;
            _isClosed = false;
            // Uses real time, so the wait runs even with Time.timeScale at 0. The 3 s count
            // includes the 0.3 s fade, and a click ends it early. For example, three quests take
            // at most about 9 s before the final fade.
            while (elapsed < 3.0f && !_isClosed)
            {
                elapsed = Time.realtimeSinceStartup - t0;
                yield return null;
            }     
        }

        EventDelegate.Add(TweenAlpha.Begin(gameObject, 0.3f, 0f).onFinished, () =>
        {
            Destroy(gameObject);
        }, true);      
    }

    public void SM_OnClick()
    {
        // Skips only the current quest's wait; the coroutine goes on to the next quest.
        _isClosed = true;
    }
}
