/*
 * Loads the team colour palette from the Store/TeamColors XML asset, whose root element is Config,
 * and caches it in a lazily created singleton. Colours are looked up either by UID or by team. For
 * a team, the entry flagged Main is the default and the non-main entries are the alternatives. On
 * first load the shop sku suffix is appended and the localization key is registered under the new
 * sku.
 */
using System.Xml.Serialization;
using System.IO;
using System.Collections.Generic;

using UnityEngine;

public class TeamColor {
	[XmlElement("UID")]
	public int UID;

	[XmlElement("Main")]
	public bool Main;
	
	[XmlElement("Team")]
	public Team Team = Team.NONE;

	[XmlElement("Color")]
	public Color32 Color = UnityEngine.Color.white;

	/// <summary>The UID as text (how "color_host"/"color_guest" may be stored).</summary>
	[XmlIgnore] public string teamColorCode { get { return UID.ToString(); } }
	/// <summary>
	/// Every one of these aliases returns the same stored Color, converted to Color.
	/// </summary>
	[XmlIgnore] public Color color { get { return Color; } }
	[XmlIgnore] public Color teamColor { get { return Color; } }
	[XmlIgnore] public Color team2Color { get { return Color; } }
	[XmlIgnore] public Color BottomGradientTeam { get { return Color; } }
}

public class TeamColorsConfig : BaseProductConfig {
	private static TeamColorsConfig _instance = null;

	[XmlElement("Icon")]
	public string Icon = string.Empty;

	[XmlArray("TeamColors"), XmlArrayItem("TeamColor")]
	public List<TeamColor> TeamColors = new List<TeamColor>();

  public static TeamColorsConfig Instance
	{
	    get
	    {
	        if (_instance == null)
	        {
	            _instance = new TeamColorsConfig();

	            var textAsset = ResourcesHelper.Load("Store/TeamColors", typeof(TextAsset)) as TextAsset;
	            var serializer = new XmlSerializer(typeof(TeamColorsConfig), new XmlRootAttribute("Config"));

	            using(TextReader reader = new StringReader(textAsset.text))
	            {
	                _instance = serializer.Deserialize(reader) as TeamColorsConfig;
	            }

				// This runs only on the first access, so the suffix is appended once per process.
				_instance.sku = _instance.sku+ShopController.skuSuffix;
			BaseProductConfig._localizationKeyPool[_instance.sku] = _instance.localizationKey;
	        }

	        return _instance;
	    }
	}

	/// <summary>
	/// Linear search that returns the first entry with this UID, or white when none matches.
	/// </summary>
	public Color GetTeamColorByUID(int uid)
	{
		for(int i=0; i<TeamColors.Count; ++i)
		{
			if(TeamColors[i].UID == uid)
			{
				return TeamColors[i].Color;
			}
		}
		
		return Color.white;
	}

  /// <summary>
  /// Lists the non-main colours of a team; the list is empty when the team has none.
  /// </summary>
  public List<TeamColor> GetTeamColors(Team team)
  {
    return TeamColors.FindAll(delegate(TeamColor i) { return i.Team == team && !i.Main; });
  }

  /// <summary>
  /// Returns the first Main entry for the team, or null when there is none.
  /// </summary>
  public TeamColor GetTeamColor(Team team)
  {
    return TeamColors.Find(delegate(TeamColor i) { return i.Team == team && i.Main == true; });
  }
}
