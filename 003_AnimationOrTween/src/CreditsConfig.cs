/*
 * Loads credits text blocks, each a title and a body, from a per-language XML resource. Instance
 * creates an empty config. GetBlocks reads the file for the current language and replaces the
 * singleton with the parsed result. GetBlockCount counts whatever GetBlocks last loaded, so before
 * that first load it returns 0.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

public class Block
{
    [XmlElement("Title")]
    public string Title;
    [XmlElement("Text")]
    public string Text;
}

public class CreditsConfig
{
    private static CreditsConfig instance;

    [XmlArray("Blocks")]
    [XmlArrayItem("Block")]
    public List<Block> Blocks = new List<Block>();

    public static CreditsConfig Instance
    {
        get 
        {
            if (instance == null)
            {
                instance = new CreditsConfig();
            }
            return instance;
        }
    }

    public int GetBlockCount()
    {
        return instance.Blocks.Count;
    }
    

    public List<Block> GetBlocks()
    {
        // The resource path is built from the language. For example, a Language() of "en" reads
        // "Credits/enCredits".
        TextAsset textAsset = ResourcesHelper.Load(string.Format("Credits/{0}Credits", GameSettings.instance.Language()), typeof(TextAsset)) as TextAsset;
        XmlSerializer serializer = new XmlSerializer(typeof(CreditsConfig), new XmlRootAttribute("Config"));
        using (TextReader reader = new StringReader(textAsset.text))
        {
            // Replaces the shared instance on every call. The object GetBlocks was called on stops
            // being the singleton, and each call rereads the file.
            instance = serializer.Deserialize(reader) as CreditsConfig;
        }
        return instance.Blocks;
    }

}
