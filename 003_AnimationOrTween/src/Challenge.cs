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
	/// <summary>Order of the challenge inside its pack (1 is first).</summary>
	public int Number;
	/// <summary>UIDs of the challenges that must be passed before this one opens.</summary>
	public int[] requirements = new int[0];
	/// <summary>The challenge stops the map until it is passed (a mission blocker).</summary>
	public bool IsBlocker;
	/// <summary>Set while the next map must be opened after this challenge.</summary>
	public bool needBreakpoint;
	public string mentorName = string.Empty;
	/// <summary>Loading screen title key, tutorial picture, teacher picture (resource paths).</summary>
	public string mode = string.Empty;
	public string image = string.Empty;
	public string imageTeacher = string.Empty;

	/// <summary>The challenger of a teacher challenge: its speech (localization key) and icon.</summary>
	public class Challenger : JsonInterface
	{
		public string message = string.Empty;
		public string icon = string.Empty;

		public override void FromJson(Hashtable json)
		{
			if (json.Contains("message")) message = (string) json["message"];
			if (json.Contains("icon")) icon = (string) json["icon"];
		}

		public override void ToJsonObject(Hashtable json)
		{
			json["message"] = message;
			json["icon"] = icon;
		}
	}
	public Challenger challengerData = new Challenger();

	/// <summary>The first challenge of its pack, or a later one.</summary>
	public enum ChallengeTypeKind
	{
		First,
		Other
	}
	public ChallengeTypeKind ChallengeType { get { return Number == 1 ? ChallengeTypeKind.First : ChallengeTypeKind.Other; } }

	/// <summary>Teacher challenges are played with the mentor's team and always give 3 stars.</summary>
	public enum Type
	{
		Normal,
		Teacher
	}
	public Type type = Type.Normal;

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
		if (json.Contains("Number")) Number = (int) json["Number"];
		if (json.Contains("requirements")) requirements = ((ArrayList) json["requirements"]).asArray<int>();
		if (json.Contains("IsBlocker")) IsBlocker = (bool) json["IsBlocker"];
		if (json.Contains("mentorName")) mentorName = (string) json["mentorName"];
		if (json.Contains("type")) type = (Type) (int) json["type"];
		if (json.Contains("mode")) mode = (string) json["mode"];
		if (json.Contains("image")) image = (string) json["image"];
		if (json.Contains("imageTeacher")) imageTeacher = (string) json["imageTeacher"];
		if (json.Contains("challengerData")) challengerData = ((Hashtable) json["challengerData"]).toObject<Challenger>();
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
		json["Number"] = Number;
		json["requirements"] = requirements;
		json["IsBlocker"] = IsBlocker;
		json["mentorName"] = mentorName;
		json["type"] = (int) type;
		json["mode"] = mode;
		json["image"] = image;
		json["imageTeacher"] = imageTeacher;
		json["challengerData"] = challengerData;
    }
}
