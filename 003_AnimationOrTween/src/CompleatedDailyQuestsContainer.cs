using System.Collections.Generic;

/// <summary>
/// Daily quests the server reported as completed ("dn" in any response), kept until the completed
/// quests popup has shown them (it removes the quests it showed).
/// </summary>
public class CompleatedDailyQuestsContainer
{
	public static readonly CompleatedDailyQuestsContainer Shared = new CompleatedDailyQuestsContainer();

	public List<DailyQuest> quests = new List<DailyQuest>();
}
