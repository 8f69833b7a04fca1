/*
 * On first access to Instance, deserializes the product config from the Resources XML
 * "Store/Spyglass" with root element "Config" and caches it. It then appends the shop's SKU suffix
 * and records the localization key under that suffixed SKU in the shared pool. Later accesses
 * return the cached object unchanged.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.IO;

public class SpyglassConfig : BaseProductConfig
{
	static SpyglassConfig ConfigInstance = null;

	[XmlElement("Icon")]
	public string icon = string.Empty;

	// Product instance
	public static SpyglassConfig Instance 
	{
		get
		{
			if(ConfigInstance == null)
			{
				ConfigInstance = new SpyglassConfig();
				var productData = ResourcesHelper.Load( "Store/Spyglass", typeof(TextAsset)) as TextAsset;
				var serializer = new XmlSerializer( typeof(SpyglassConfig), new XmlRootAttribute( "Config" ) );
				using ( TextReader reader = new StringReader( productData.text ) )
				{
					ConfigInstance = serializer.Deserialize( reader ) as SpyglassConfig;
				}

				ConfigInstance.sku = ConfigInstance.sku + ShopController.skuSuffix;
				
				_localizationKeyPool[ConfigInstance.sku] = ConfigInstance.localizationKey;
			}
			return ConfigInstance;
		}
	}
}
