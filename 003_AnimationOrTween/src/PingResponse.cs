/*
 * Maps a ping reply whose "j" list becomes masPing entries, exposed through ping as an array that
 * is never null.
 */
using System.Collections;

public class PingResponse : CommonResponse
{
    public class masPing : JsonInterface
    {
        public string b;
        public string g;
        public int n;

        public masPing()
        {}

        public masPing(Hashtable ht) : base(ht)
        {    
        }

        /// <summary>
        /// Does not call the base mapping; key "s" fills b, "g" fills g and "cn" fills n.
        /// </summary>
        public override void FromJson(Hashtable json)
        {
            if (json.Contains("s"))
                b = (string)json["s"];
            if (json.Contains("g"))
                g = (string)json["g"];
            if (json.Contains("cn"))
                n = (int)json["cn"];
        }

        public override void ToJsonObject(Hashtable json)
        {
        }
    }

    public masPing[] j;

    public masPing[] ping { get { return j ?? new masPing[0]; } }

    public PingResponse()
    {
    }

    public PingResponse (Hashtable ht) : base(ht)
	{
	}

	public override void FromJson (Hashtable json)
	{
        base.FromJson(json);

        if (json.Contains ("j"))
            j = ((ArrayList) json ["j"]).toArray<masPing>();
	}
}
