using System;

/// <summary>
/// Texts and picture of a controls help page, read from XML (ControllInfo): localization keys of the
/// name and description, and the image path, where ##TEAM_PATH## stands for the team's folder.
/// </summary>
[Serializable]
public class InfoData
{
	public string NameKey;
	public string DescriptionKey;
	public string ImageConfig;
}
