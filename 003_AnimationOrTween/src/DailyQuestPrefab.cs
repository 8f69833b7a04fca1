/*
 * Fills one daily-quest row from a DailyQuest: its texts and rewards, progress or a completed
 * marker, and its icon.
 */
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

        title.text = quest.title;
        description.text = quest.description;

        // Any step count at or past goal counts as completed.
        if (quest.progress < quest.goal)
        {
            progress.gameObject.SetActive(true);
            isCompleated.SetActive(false);
            background.color = new Color32(255, 255, 255, 255);
            // Shows progress as "progress/goal", for example "3/5"; the label is hidden once the
            // goal is reached.
            progress.text = quest.progress.ToString() + "/" + quest.goal.ToString();
        }
        else
        {
            progress.gameObject.SetActive(false);
            isCompleated.SetActive(true);
            // A warm tint marks completed rows; unfinished rows reset to white, so a reused row
            // loses the tint.
            background.color = new Color32(255,248,220,255);
        }
            

        elo.text = quest.Reward.points.ToString();
        coins.text = quest.Reward.balance.ToString();

        //Icon
        ResourcesHelper.LoadTexture(icon, quest.image);
    }
}
