using System.Collections;

public class Challenge : JsonInterface
{
    public int uid;
    public string name;   //name
    public GameData2 config; //config
    public int[] progressCounters;    //progress counters for bosses
    public int bossCount;     //number of bosses
    public TypeOfMission missionType = TypeOfMission.Challenge;
    public ChallengeReward challengeReward = new ChallengeReward();
    public Point point;
	public bool flag;
	/// <summary>
	/// A non-empty override from the record wins; otherwise the value comes from the pack that
	/// holds this challenge uid.
	/// </summary>
	public string builtInMusic
	{
		get
		{
			// An empty override string counts as unset, so it falls back to the pack.
			if(!string.IsNullOrEmpty(builtInMusicOverriden)) return builtInMusicOverriden;
			return ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(uid).musicBuiltin;
		}
	}
	private string builtInMusicOverriden;
	
	public string musicUrl
	{
		get
		{
			if(!string.IsNullOrEmpty(musicUrlOverriden)) return musicUrlOverriden;
			return ChallengesConfigCacheManager.Instance.FindPackByChallengeUID(uid).musicURL;
		}
	}
	
	private string musicUrlOverriden;
	
    /// <summary>
    /// Each field is set only when its key is present, so missing keys keep their current values.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("u"))
        {
            uid = (int) json["u"];
        }

        if (json.Contains("n"))
        {
            name = (string) json["n"];
        }

        if (json.Contains("c"))
        {
            config = ((Hashtable) json["c"]).toObject<GameData2>();
        }

        if (json.Contains("pc"))
        {
        	progressCounters = ((ArrayList) json["pc"]).asArray<int>();
        }

        if (json.Contains("no"))
        {
            bossCount = (int) json["no"];
        }

        if (json.Contains("t"))
        {
            missionType = (TypeOfMission) (int) json["t"];
        }

        if (json.Contains("cr"))
        {
            challengeReward = ((Hashtable) json["cr"]).toObject<ChallengeReward>();
        }

        if (json.Contains("p"))
        {
            point = ((Hashtable) json["p"]).toObject<Point>();
        }
		
		// The overrides are read only from the record and written back as they are, including
		// null.
		if(json.Contains("ms"))
		{
			musicUrlOverriden = (string) json["ms"];
		}

		if(json.Contains("mb"))
		{
			builtInMusicOverriden = (string) json["mb"];
		}
		
		if(json.Contains("b"))
		{
			flag = (bool) json["b"];
		}
    }

    public override void ToJsonObject(Hashtable json)
    {
        json["u"] = uid;
        json["n"] = name;
        json["c"] = config;
        json["pc"] = progressCounters;
        json["no"] = bossCount;
        // Enum values are read back as int by the cast in FromJson.
        json["t"] = missionType;
        json["p"] = point;
        json["cr"] = challengeReward;
		json["ms"] = musicUrlOverriden;
		json["mb"] = builtInMusicOverriden;
		json["b"] = flag;
    }
}
