/*
 * Shows one challenge as a mission row: its earned stars, plus flag and star-back sprites taken
 * from ChallengesForm.currentChallengePack, which must be set before Init runs. Clicks broadcast
 * messenger events that carry the challenge.
 */
using UnityEngine;

public class MissionPassedPrefab : MonoBehaviour
{
    private Challenge challenge;

    public UISprite[] stars;

    public UISprite[] starBacks;

    public UISprite flag;

    public Challenge Challenge
    {
        get { return challenge; }
    }

    public void Init(Challenge item)
    {
        challenge = item;
        Init();
    }

    public void Init()
    {
        // Stars at indexes below the earned count are opaque and the rest fade to alpha 0.1. With
        // 2 earned and 3 sprites, the alphas are 1, 1 and 0.1.
        int starCount = ChallengesConfigCacheManager.Instance.GetChallengeStars(challenge.uid);
        int counter = 0;
        foreach(UISprite star in stars)
        {
            Color tempColorStar = star.color;
            tempColorStar.a = (counter<starCount)?1f:0.1f;
            star.color = tempColorStar;
            counter++;
        }

        if (flag != null)
        {
            flag.spriteName = ChallengesForm.currentChallengePack._BigImageName;
            flag.MakePixelPerfect();
        }

        foreach(UISprite starBack in starBacks)
        {
            starBack.spriteName = ChallengesForm.currentChallengePack._SmallImageName;
        }
    }

    public void SM_EnterChallenge()
    {
        // Only new, in-progress or failed challenges broadcast ShowTeacherChallenges; any other
        // state ignores the click.
        if (ChallengesConfigCacheManager.Instance.IsNewChallenge(challenge.uid) 
            || ChallengesConfigCacheManager.Instance.IsInProgressChallenge(challenge.uid)
            || ChallengesConfigCacheManager.Instance.IsFailedChallenge(challenge.uid))
        {
            Messenger.Broadcast<Challenge>("ShowTeacherChallenges", challenge);
        }
    }

    public void SM_ShowMissionBlocker()
    {
        Messenger.Broadcast<Challenge>("ShowTeacherBlockerMission", challenge);
    }

    public void SM_ClaimRewardClick()
    {
        Messenger.Broadcast("OnClaimRewardClick");
    }
}
