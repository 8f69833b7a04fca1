/*
 * Shows the daily quests that are not yet finished, one at a time. OnDataSetuped filters the
 * response, resets the shared index to the first quest and shows it. The left and right click
 * handlers move that index and redraw through SetupQuest, which also sets the arrow buttons and
 * places the text.
 */
using JetBrains.Annotations;
using UnityEngine;

public class DailyQuestsPopup : MonoBehaviour 
{
	public UITexture questIcon;
	public UILabel titleQuest;
	public UILabel descriptionQuest;
	public UILabel progress;
	public UILabel eloLable;
	public UILabel coinsLabel;
	public UILabel numberCurrentQuest;
	public UILabel title;
	public GameObject textObject;
	public GameObject leftButton;
	public GameObject rightButton;

	private int currentQuestIndex = 0;
	private BetterList<DailyQuest> currentQuests = new BetterList<DailyQuest>();

	void SetupQuest(DailyQuest quest)
	{
		titleQuest.text = quest.title;
		descriptionQuest.text = quest.description;
		progress.text = quest.progress.ToString() + "/" + quest.goal.ToString();
		eloLable.text = quest.reward.points.ToString();
		coinsLabel.text = quest.reward.balance.ToString();
		ResourcesHelper.LoadTexture(questIcon,quest.image);		
		// The counter is one-based, so index 1 of 3 quests shows "(2/3)".
		numberCurrentQuest.text = "("+(currentQuestIndex+1).ToString()+"/" + currentQuests.size + ")";
		title.text = Localization.Localize("lbl_DailyQuests");
		// The left arrow is hidden on the first quest and the right arrow on the last, so with a
		// single quest both are hidden.
		if (currentQuestIndex == 0)
			leftButton.SetActive(false);
		if (currentQuestIndex > 0)
			leftButton.SetActive(true);
		if (currentQuestIndex == currentQuests.size - 1)
			rightButton.SetActive(false);
		if (currentQuestIndex < currentQuests.size - 1)
			rightButton.SetActive(true);

		// The offset is half the text block's width, minus the counter's width, minus 20 units.
		// Only x changes, and y and z are kept.
		float offset = NGUIMath.CalculateAbsoluteWidgetBounds(textObject.transform).size.x / 2f - NGUIMath.CalculateAbsoluteWidgetBounds(numberCurrentQuest.transform).size.x - 20f;
		textObject.transform.localPosition = new Vector3(offset, textObject.transform.localPosition.y, textObject.transform.localPosition.z);
	}

	public void OnDataSetuped(DailyQuestsResponse news)
	{
		currentQuests.Clear();
		foreach (var quest in news.dailyQuests)
		{
			// Quests whose progress equals or exceeds the goal are left out.
			if (quest.progress < quest.goal)
				currentQuests.Add(quest);
		}

		currentQuestIndex = 0;

		// When no quest remains, nothing is redrawn and the labels keep their earlier text.
		if (currentQuests != null && currentQuests.size > 0)
			SetupQuest(currentQuests[currentQuestIndex]);
	}

	[UsedImplicitly]
	public void SM_LeftClick()
	{
		if (currentQuests == null || currentQuests.size < 1)
			return;

		// This steps back without wrapping. SetupQuest hides the left button at index 0.
		currentQuestIndex--;

		SetupQuest(currentQuests[currentQuestIndex]);
	}

	[UsedImplicitly]
	public void SM_RightClick()
	{
		if (currentQuests == null || currentQuests.size < 1)
			return;

		// This wraps from the last quest to the first, so with 3 quests index 2 goes to 0.
		currentQuestIndex = currentQuestIndex + 1 >= currentQuests.size ? 0 : currentQuestIndex + 1;

		SetupQuest(currentQuests[currentQuestIndex]);
	}
}
