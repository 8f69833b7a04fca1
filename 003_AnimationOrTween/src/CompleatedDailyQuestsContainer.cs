using System.Collections.Generic;

/// <summary>
/// Daily quests the server reported as completed ("dn" in any response), kept until the completed
/// quests popup has shown them (it removes the quests it showed).
/// </summary>
public class CompleatedDailyQuestsContainer
{
	public static readonly CompleatedDailyQuestsContainer Shared = new CompleatedDailyQuestsContainer();

	public static CompleatedDailyQuestsContainer Instance
	{
		get { return Shared; }
	}

	public static CompleatedDailyQuestsContainer instance
	{
		get { return Shared; }
	}

	public List<DailyQuest> quests = new List<DailyQuest>();

	public List<DailyQuest> completedQuests
	{
		get { return quests; }
	}

	public List<DailyQuest> CompletedDailyQuests
	{
		get { return quests; }
	}

	public List<DailyQuest> currentUserCompleatedQuests
	{
		get { return quests; }
	}
}
