using UnityEngine;

public class DailyQuestPrefab : MonoBehaviour 
{
    public UILabel title;
    public UILabel description;
    public UILabel progress;
    public GameObject isCompleated;
    public UILabel elo;
    public UILabel coins;
    public UITexture icon;
    public UISprite background;

    public void Init(DailyQuest quest)
    {

        title.text = quest.Title;
        description.text = quest.Description;

        // Any step count at or past RequireStep counts as completed.
        if (quest.CurrentStep < quest.RequireStep)
        {
            progress.gameObject.SetActive(true);
            isCompleated.SetActive(false);
            background.color = new Color32(255, 255, 255, 255);
            progress.text = quest.CurrentStep.ToString() + "/" + quest.RequireStep.ToString();
        }
        else
        {
            progress.gameObject.SetActive(false);
            isCompleated.SetActive(true);
            // Completed quests get a warm tinted background; incomplete ones reset to white, since
            // pooled items may be reused.
            background.color = new Color32(255,248,220,255);
        }
            

        elo.text = quest.Reward.Elo.ToString();
        coins.text = quest.Reward.Coins.ToString();

        //Icon
        ResourcesHelper.LoadTexture(icon, quest.icon);
    }
}
