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

	// The names the colour screens use for the fields above.
	[XmlIgnore] public int id { get { return UID; } }
	[XmlIgnore] public int colorIndex { get { return UID; } }
	/// <summary>The UID as text (how "color_host"/"color_guest" may be stored).</summary>
	[XmlIgnore] public string teamColorCode { get { return UID.ToString(); } }
	[XmlIgnore] public Team team { get { return Team; } }
	[XmlIgnore] public Team teamColor_team { get { return Team; } }
	[XmlIgnore] public Color color { get { return Color; } }
	[XmlIgnore] public Color teamColor { get { return Color; } }
	[XmlIgnore] public Color team2Color { get { return Color; } }
	[XmlIgnore] public Color BottomGradientTeam { get { return Color; } }
}

/// <summary>
/// Loaded lazily from Resources/Store/TeamColors with the XML root "Config". A missing asset throws
/// on first access.
/// </summary>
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

				// The shop suffix is added to the SKU before it is registered in the shared config
				// map.
				_instance.SKU = _instance.SKU+ShopController.skuSuffix;
			BaseProductConfig.configs[_instance.SKU] = _instance.Name;
	        }

	        return _instance;
	    }
	}

	/// <summary>
	/// An unknown UID falls back to white instead of failing.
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

  public List<TeamColor> GetTeamColors(Team team)
  {
    // Returns the optional colours for a team; the main entry is left out.
    return TeamColors.FindAll(delegate(TeamColor i) { return i.Team == team && !i.Main; });
  }

  // The names other screens use for the config's SKU, name, icon and colour lookups.
  [XmlIgnore] public string SKU { get { return sku; } set { sku = value; } }
  [XmlIgnore] public string skuItem { get { return sku; } }
  [XmlIgnore] public string buyInventoryResource { get { return sku; } }
  [XmlIgnore] public string Name { get { return localizationKey; } }
  [XmlIgnore] public string nameKey { get { return localizationKey; } }
  [XmlIgnore] public string icon { get { return Icon; } }
  [XmlIgnore] public string imageName { get { return Icon; } }

  public List<TeamColor> GetTeamColorsList(Team team) { return GetTeamColors(team); }
  public List<TeamColor> GetPallete(Team team) { return GetTeamColors(team); }
  public TeamColor GetDefaultColor(Team team) { return GetTeamColor(team); }
  public TeamColor GetSimpleColor(Team team) { return GetTeamColor(team); }
  public TeamColor GetBase(Team team) { return GetTeamColor(team); }
  public TeamColor GetItem(Team team) { return GetTeamColor(team); }
  public TeamColor GetTeamByUID(Team team) { return GetTeamColor(team); }
  public TeamColor GetTeamColorByTeam(Team team) { return GetTeamColor(team); }
  public TeamColor GetTeamColorByTeamId(Team team) { return GetTeamColor(team); }
  public TeamColor GetTeamColorVSByTeam(Team team) { return GetTeamColor(team); }
  public TeamColor GetTeamColorScheme(Team team) { return GetTeamColor(team); }
  public TeamColor GetTeamColorColorByConfigType(Team team) { return GetTeamColor(team); }

  public TeamColor GetTeamColor(Team team)
  {
    // Returns null if no main entry exists for the team.
    return TeamColors.Find(delegate(TeamColor i) { return i.Team == team && i.Main == true; });
  }
}
