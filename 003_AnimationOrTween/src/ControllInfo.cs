/*
 * Holds the name key, description key and image path of a control's info, for display elsewhere.
 * Awake creates the empty InfoData that every Init overload fills, so Init must run after Awake.
 * The no-argument Init uses the asset set in the inspector. The TextAsset overload parses XML into
 * InfoData. The InfoData overload copies the fields.
 */
using System.IO;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using UnityEngine;

public class ControllInfo : MonoBehaviour
{
    public TextAsset controlConfig;

    public InfoData controllInfoData;

    void Awake()
    {
        controllInfoData = new InfoData();
    }

    public void Init()
    {
        Init(controlConfig);
    }

    public void Init(TextAsset textAsset)
    {
        // A null asset leaves the held data as it was.
        if (textAsset != null)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(InfoData));
            using (TextReader reader = new StringReader(textAsset.text))
            {
                InfoData resultConfig =  serializer.Deserialize(reader) as InfoData;
                Init(resultConfig);
            }
        }
    }

    public void Init(InfoData data)
    {
        // The team Path fills the "##TEAM_PATH##" placeholder below, so one config serves every
        // team. For example, "Controls/##TEAM_PATH##/jump" becomes "Controls/<path>/jump".
        string teamName = TeamsConfig.Instance.GetTeamConfigByName(TeamHelper.TeamToShortStringNotation(GameController.Instance.OwnTeam)).Path;

        controllInfoData.NameKey = data.NameKey;
        controllInfoData.DescriptionKey = data.DescriptionKey;
        controllInfoData.ImageConfig = Regex.Replace(data.ImageConfig, "##TEAM_PATH##", teamName);
    }
}
