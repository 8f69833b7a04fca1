/*
 * Maps one news entry onto fields: the base fields, then an id, text, name and image strings,
 * three flags and a creation time. The string fields start empty, so absent keys leave them as
 * empty strings rather than null.
 */
using System;
using System.Collections;
using UnityEngine;

public class NewsItem : CommonResponse
{
    public int uid;
    public string message = string.Empty;
    public bool br = false;
    public bool ag = false;
    public bool un = false;
    public string addvantureName = string.Empty;
    public string imagename = string.Empty;

    private int _expires;

    /// <summary>
    /// Write-only: stores the raw timestamp in _expires and its local-time conversion in
    /// createDate.
    /// </summary>
    public int z
    {
        set
        {
            _expires = value;
            createDate = Utils.UtcTimestampToLocalTime(value);
        }
    }

    public DateTime createDate;

    public NewsItem()
	{
	}

    public override void FromJson (Hashtable json)
	{
        base.FromJson(json);
		if (json.Contains("i"))
            uid = (int)json["i"];

        if (json.Contains("m"))
            message = (string)json["m"];

        // Any positive number counts as true here and for ag and un, so 2 gives true while 0 or a
        // negative gives false.
        if (json.Contains("br"))
            br = (int)json["br"] > 0;

        if (json.Contains("ag"))
            ag = (int)json["ag"] > 0;
			
        if (json.Contains("un"))
        	un = (int)json["un"] > 0;

        if (json.Contains("an"))
            addvantureName = (string)json["an"];

        if (json.Contains("im"))
            imagename = (string)json["im"];

        if (json.Contains("z"))
            z = (int)json["z"];         
	}
}
