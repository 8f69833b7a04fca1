using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The teams of the game, read once from Resources/Store/Teams (XML root "Config", list "Teams" of
/// "Team" elements, each a TeamConfig). A team is found by its Id (UID) or by its ShortId (team id).
/// The first team in the file is the default team.
/// </summary>
public class TeamsConfig
{
	private static TeamsConfig _instance;

	[XmlArray("Teams"), XmlArrayItem("Team")]
	public List<TeamConfig> teams = new List<TeamConfig>();

	public static TeamsConfig Instance
	{
		get
		{
			if (_instance == null)
			{
				var textAsset = ResourcesHelper.Load("Store/Teams", typeof(TextAsset)) as TextAsset;
				var serializer = new XmlSerializer(typeof(TeamsConfig), new XmlRootAttribute("Config"));
				using (TextReader reader = new StringReader(textAsset.text))
				{
					_instance = serializer.Deserialize(reader) as TeamsConfig;
				}
				foreach (TeamConfig team in _instance.teams)
					BaseProductConfig._localizationKeyPool[team.sku] = team.localizationKey;
			}
			return _instance;
		}
	}

	public TeamConfig GetTeamByUID(int uid)
	{
		return teams.Find(team => team.Id == uid);
	}

	public TeamConfig GetTeamByTeamId(int teamId)
	{
		return teams.Find(team => team.ShortId == teamId);
	}

	public TeamConfig GetTeamConfigByName(string name)
	{
		return teams.Find(team => team.ShortName == name);
	}

	/// <summary>The config whose SKU is the given product id.</summary>
	public TeamConfig GetConfig(string productId)
	{
		return teams.Find(team => team.sku == productId);
	}

	/// <summary>Suffix of a team's resource names (e.g. deck sprites), from its short notation.</summary>
	public string getSuffixForTeam(string shortNotation)
	{
		return "_" + shortNotation;
	}

	public int Count() { return teams.Count; }
	public int TeamCount() { return teams.Count; }
	public int GetCountTeams() { return teams.Count; }
	public int GetProductsCount() { return teams.Count; }
	public List<TeamConfig> GetTeams() { return teams; }
	public List<TeamConfig> TeamList() { return teams; }

	/// <summary>Index of the default team in the list.</summary>
	public int GetNumberDefaultTeam()
	{
		return 0;
	}
}
