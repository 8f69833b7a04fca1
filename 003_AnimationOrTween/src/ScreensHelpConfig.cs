/*
 * Help screen settings deserialized from XML. They are loaded once, on first use of Instance, from
 * the "Help/Screens/ScreensHelp" text resource whose root element is "Config". Screens can nest,
 * and lookups go by screen name.
 */
using System.Xml;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

/// <summary>
/// A missing Icon or Background element leaves its field null, and ScreenHelpPopup then shows a
/// text-only entry.
/// </summary>
public class Description
{
	[XmlElement("Background")]
	public string background;
	
	[XmlElement("Icon")]
	public string icon;
	
	[XmlElement("Text")]
	public string text;
}

public class ScreenConfig
{
	[XmlAttribute("Name")]
	public string name;
	
	[XmlArray("Descriptions")]
	[XmlArrayItem("Description")]
	public List<Description> descriptions = new List<Description>();

	[XmlArray("Screens")]
	[XmlArrayItem("Screen")]
	public List<ScreenConfig> screens = new List<ScreenConfig>();
}

/// <summary>
/// Конфигуратор для страниц хелпа приложения
/// </summary>
public class ScreensHelpConfig
{
	private static ScreensHelpConfig instance;

	[XmlArray("Screens")]
	[XmlArrayItem("Screen")]
	public List<ScreenConfig>  screens = new List<ScreenConfig>();
	
	public static ScreensHelpConfig Instance
	{
		get 
		{
			if(instance == null)	
			{
				// The empty instance is replaced by the deserialized one below.
				instance = new ScreensHelpConfig();
				
				TextAsset asset = ResourcesHelper.Load("Help/Screens/ScreensHelp", typeof(TextAsset)) as TextAsset;

				// The root attribute maps the XML root element "Config" onto this class.
				XmlSerializer serializer = new XmlSerializer(typeof(ScreensHelpConfig), new XmlRootAttribute("Config"));

				using (TextReader r = new StringReader(asset.text))
				{
					instance = serializer.Deserialize(r) as ScreensHelpConfig;
				}
			}
            
			return instance;
		}
	}

	/// <summary>
	/// Возвращает настройки экрана
	/// </summary>
	/// <param name="name"> имя экрана</param>
	public ScreenConfig GetConfig(string name)
	{
		// Each top-level screen is checked before its direct children, and the first name match
		// wins. Deeper levels are never searched: a name that matches only a grandchild returns
		// null.
		for (int i = 0; i < screens.Count; i++)
		{
			ScreenConfig c = screens[i];
			if (c.name == name)
			{
				return c;
			}

			for (int j = 0; j < c.screens.Count; j++)
			{
				if (c.screens[j].name == name)
				{
					return c.screens[j];
				}
			}
		}

		return null;
	}

	/// <summary>
	/// Проверяет есть ли элемент хелпа для прошедших уровней
	/// </summary>
	public bool IsEmptyHelpForCompletedLevels(string name)
	{
		// The result is true when no screen has this name, or when its description list is null or
		// empty.
		ScreenConfig c = GetConfig(name);

		if (c != null)
		{
			if (c.descriptions != null && c.descriptions.Count != 0)
			{
				return false;
			}
		}

		return true;
	}
}
