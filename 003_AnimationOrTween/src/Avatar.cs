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
	public int avatar_uid
	{
		get { return uid; }
	}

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

	// The names other parts of the game use for the avatar's picture, its icon and its UID.
	[XmlIgnore] public Texture picture { get { return SpriteLoader; } }
	[XmlIgnore] public Texture texture { get { return SpriteLoader; } }
	[XmlIgnore] public Texture sprite { get { return SpriteLoader; } }
	[XmlIgnore] public Texture avatarTexture { get { return SpriteLoader; } }
	[XmlIgnore] public Texture AvatarTexture { get { return SpriteLoader; } }
	[XmlIgnore] public Texture avatarTextureFullPower { get { return SpriteLoader; } }
	[XmlIgnore] public Texture avatarLarge { get { return SpriteLoader; } }
	[XmlIgnore] public Texture cardImage { get { return SpriteLoader; } }
	[XmlIgnore] public Texture spriteComponent { get { return SpriteLoader; } }
	[XmlIgnore] public Texture textureBlitzLobby { get { return SpriteLoader; } }
	[XmlIgnore] public Texture textureSmallAvatar { get { return icon; } }
	[XmlIgnore] public Texture thumbnail { get { return icon; } }
	[XmlIgnore] public Texture offline { get { return icon; } }
	[XmlIgnore] public Texture _icon { get { return icon; } }
	[XmlIgnore] public int unlockId { get { return uid; } }
	[XmlIgnore] public int Id { get { return uid; } }
}
