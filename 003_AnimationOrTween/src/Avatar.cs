using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// One avatar picture, read from the avatars config (Resources/Store/Avatars): its UID, the pack it
/// belongs to, and the resource paths of its icon and picture. SpriteLoader loads the picture on
/// first use; DownloadAvatar asks for it to be fetched again.
/// </summary>
public class Avatar
{
	[XmlElement("UID")]
	public int uid;

	[XmlElement("Pack")]
	public int pack;

	[XmlElement("SKU")]
	public string sku = string.Empty;

	[XmlElement("Name")]
	public string name = string.Empty;

	[XmlElement("Icon")]
	public string iconPath = string.Empty;

	[XmlElement("Picture")]
	public string picturePath = string.Empty;

	[XmlIgnore]
	public bool DownloadAvatar;

	private Texture _texture;
	private Texture iconTexture;

	[XmlIgnore]
	public Texture SpriteLoader
	{
		get
		{
			if (_texture == null || DownloadAvatar)
			{
				_texture = ResourcesHelper.Load(picturePath, typeof(Texture2D)) as Texture;
				DownloadAvatar = false;
			}
			return _texture;
		}
	}

	/// <summary>The small picture (icon) of the avatar.</summary>
	[XmlIgnore]
	public Texture icon
	{
		get
		{
			if (iconTexture == null)
				iconTexture = ResourcesHelper.Load(iconPath, typeof(Texture2D)) as Texture;
			return iconTexture;
		}
	}
}
