/*
 * Maps the "ms" list of a news reply to NewsItem objects; news returns an empty array instead of
 * null.
 */
using System.Collections;
public class NewsResponse : CommonResponse
{
    public NewsItem[] ms;

    public NewsItem[] news { get { return ms ?? new NewsItem[0]; } }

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
