using System.Collections.Generic;
using System.Xml.Serialization;

/// <summary>
/// A pack of avatars sold in the shop (a product: sku from BaseProductConfig). Texts are
/// localization keys; icon and imageName read "atlas:sprite".
/// </summary>
public class AvatarPack : BaseProductConfig
{
	[XmlElement("UID")]
	public int uid;

	[XmlElement("ConfigId")]
	public string config_id = string.Empty;

	[XmlElement("Description")]
	public string description = string.Empty;

	[XmlElement("Icon")]
	public string icon = string.Empty;

	[XmlElement("Image")]
	public string imageName = string.Empty;

	[XmlArray("Avatars"), XmlArrayItem("Avatar")]
	public List<Avatar> avatars = new List<Avatar>();
}
