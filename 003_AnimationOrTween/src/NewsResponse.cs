using System.Collections;
using GardenoNetworkingTools;
/// <summary>
/// ms stays null when the reply has no "ms" key.
/// </summary>
public class NewsResponse : CommonResponse
{
    public NewsItem[] ms;

    public NewsResponse ()
	{
	}
	
    public override void FromJson (Hashtable json)
	{
        base.FromJson(json);

        if (json.Contains("ms"))
            this.ms = ((ArrayList) json["ms"]).toArray<NewsItem>();
	}
}
