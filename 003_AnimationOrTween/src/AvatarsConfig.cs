using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// The avatars and avatar packs, read once from Resources/Store/Avatars (XML root "Config":
/// DefaultAvatarUID, "Avatars" of "Avatar", "AvatarPacks" of "AvatarPack"). The player's avatar is
/// the UID stored under PlayerPrefs "avatar_id"; an unknown UID gives the default avatar.
/// </summary>
public class AvatarsConfig
{
	public static AvatarsConfig instance
	{
		get
		{
			if (_instance == null)
			{
				var textAsset = ResourcesHelper.Load("Store/Avatars", typeof(TextAsset)) as TextAsset;
				var serializer = new XmlSerializer(typeof(AvatarsConfig), new XmlRootAttribute("Config"));
				using (TextReader reader = new StringReader(textAsset.text))
				{
					_instance = serializer.Deserialize(reader) as AvatarsConfig;
				}
				foreach (AvatarPack pack in _instance.avatarList)
					BaseProductConfig._localizationKeyPool[pack.sku] = pack.localizationKey;
			}
			return _instance;
		}
	}

	private static AvatarsConfig _instance;

	[XmlElement("DefaultAvatarUID")]
	public int defaultAvatarUID;

	[XmlArray("Avatars"), XmlArrayItem("Avatar")]
	public List<Avatar> avatars = new List<Avatar>();

	[XmlArray("AvatarPacks"), XmlArrayItem("AvatarPack")]
	public List<AvatarPack> avatarList = new List<AvatarPack>();

	public Avatar GetAvatarByUID(int uid)
	{
		Avatar avatar = avatars.Find(item => item.uid == uid);
		return avatar ?? GetDefaultAvatar();
	}

	public int GetDefaultAvatarUID() { return defaultAvatarUID; }

	public Avatar GetDefaultAvatar()
	{
		return avatars.Find(item => item.uid == defaultAvatarUID);
	}

	public Avatar GetCurrentAvatar()
	{
		return GetAvatarByUID(PlayerPrefsExt.GetInt("avatar_id", defaultAvatarUID));
	}

	/// <summary>UID of the pack holding the player's avatar.</summary>
	public int GetCurrentAvatarPack()
	{
		return GetCurrentAvatar().pack;
	}

	/// <summary>The avatar pack with the given UID.</summary>
	public AvatarPack GetAvatarById(int id)
	{
		return avatarList.Find(pack => pack.uid == id);
	}

	/// <summary>The avatar packs, each with its avatars.</summary>
	public List<AvatarPack> GetUserAvatarsByUID()
	{
		return avatarList;
	}

	public int GetProductsCount()
	{
		return avatarList.Count;
	}

	public Avatar GetRandomUserAvatar()
	{
		return avatars[Random.Range(0, avatars.Count)];
	}

	/// <summary>Stores the player's avatar choice.</summary>
	public void SaveUserAvatars()
	{
		PlayerPrefsExt.Save();
	}

	/// <summary>Frees the loaded avatar pictures (the menu scene is going away).</summary>
	public void OnAvatarDestroy()
	{
		foreach (Avatar avatar in avatars)
			avatar.DownloadAvatar = true;
	}
}
