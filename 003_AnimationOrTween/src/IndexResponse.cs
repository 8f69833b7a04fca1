/*
 * Maps an index reply: an optional "ms" list of mas entries plus the numbers t and g. messages
 * gives a view of that list that is never null.
 */
using System;
using System.Collections;
using UnityEngine;

public class IndexResponse : CommonResponse
{
    public class mas : JsonInterface
    {
        public int uid;
        public DateTime expires;
        public int rc;
        public string l;

        /// <summary>
        /// Write-only: a timestamp from key "ca" is converted to local time and stored in expires,
        /// and the raw number is not kept.
        /// </summary>
        public int ca
        {
            set
            {
                expires = Utils.UtcTimestampToLocalTime(value);
            }
        }

        public mas()
        {
        }

        public mas(Hashtable ht) : base(ht)
        {
        }

        /// <summary>
        /// Does not call the base mapping; key "i" fills uid and key "m" fills l.
        /// </summary>
        public override void FromJson(Hashtable json)
        {
            if (json.Contains("i"))
                uid = (int)json["i"];

            if (json.Contains("ca"))
                ca = (int)json["ca"];

            if (json.Contains("rc"))
                rc = (int)json["rc"];

            if (json.Contains("m"))
                l = (string)json["m"];
        }

        public override void ToJsonObject(Hashtable json)
        {
        }
    }
    public mas[] ms = null;

    public int t;
    public int g;

    /// <summary>
    /// Returns a new empty array when ms is null.
    /// </summary>
    public mas[] messages { get { return ms ?? new mas[0]; } }

    public IndexResponse()
	{
    }

	public IndexResponse(Hashtable ht) : base(ht)
	{
	}

	public override void FromJson (Hashtable json)
	{
        base.FromJson(json);

        if (json.Contains("ms"))
            ms = ((ArrayList)json["ms"]).toArray<mas>();

        if (json.Contains("t"))
            t = (int)json["t"];

        if (json.Contains("g"))
            g = (int)json["g"];
	}
}
