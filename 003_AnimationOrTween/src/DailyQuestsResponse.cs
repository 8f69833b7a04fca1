using System.Collections;

/// <summary>
/// Quest reward: "bc" is the coin balance and "ex" the experience points.
/// </summary>
public class DailyReward : JsonInterface {
	public int balance;
	public int points;

	public override void FromJson( Hashtable json ) {
		if ( json.Contains( "bc" ) ) {
			this.balance = (int)json["bc"];
		}

		if ( json.Contains( "ex" ) ) {
			this.points =(int)json["ex"];
		}
	}

	public override void ToJsonObject( Hashtable json ) { }
}

/// <summary>
/// Quest
/// </summary>
public class DailyQuest : JsonInterface {
    public int questId;
    public string title;
    public string description;
    public string image;
    public int progress;
    public int goal;
    public DailyReward Reward { get { return reward ?? new DailyReward(); } }
    /// <summary>
    /// Null when the quest JSON has no "rw" entry.
    /// </summary>
    public DailyReward reward;

	/// <summary>
	/// Questing deserialization
	/// </summary>
	/// <param name="json">Json.</param>
	public override void FromJson( Hashtable json ) {
		if ( json.Contains( "i" ) ) {
			this.questId =(int) json["i"];
		}

		if ( json.Contains( "tl" ) ) {
			this.title = (string) json["tl"];
		}

		if ( json.Contains( "ds" ) ) {
			this.description = ( string ) json["ds"];
		}


		if ( json.Contains( "im" ) ) {
			this.image = (string)json["im"];
		}

		if ( json.Contains( "pg" ) ) {
			this.progress = (int)json["pg"];
		}

		if ( json.Contains( "b" ) ) {
			// The goal is read from key "b".
			this.goal = (int)json["b"];
		}

		if ( json.Contains( "rw" ) ) {
			this.reward = MiniJsonExtensions.toObject<DailyReward>( (Hashtable) json["rw"] );
		}
	}

	public override void ToJsonObject(Hashtable json) { }
}

/// <summary>
/// Quests response
/// </summary>
public class DailyQuestsResponse : CommonResponse {
	/// <summary>
	/// The server's time of the list, kept as the quests' last update
	/// </summary>
	public int serverTime;

	/// <summary>
	/// Time to new update (seconds)
	/// </summary>
	public int timeToUpdate;
	
	/// <summary>
	/// The quests.
	/// </summary>
	public DailyQuest[] quests;

	// The quests ("dq"), never null.
	public DailyQuest[] dailyQuests { get { return quests ?? new DailyQuest[0]; } }

	/// <summary>
	/// Initializes a new instance of the <see cref="DailyQuestsResponse"/> class.
	/// </summary>
	public DailyQuestsResponse() { }


	/// <summary>
	/// Initializes a new instance of the <see cref="DailyQuestsResponse"/> class.
	/// </summary>
	/// <param name="data">Data.</param>
	public DailyQuestsResponse( Hashtable data ) : base( data ) { }

	/// <summary>
	/// Froms the json.
	/// </summary>
	/// <param name="json">Json.</param>
	public override void FromJson( Hashtable json ) {
		// The base class also reads "c", so this subclass uses "t" and "z" for its own fields to
		// avoid that clash.
		base.FromJson( json );

		// Seeds
		if ( json.Contains( "t" ) ) {
			this.serverTime = ( int ) json["t"];
		}

		// Time to update
		if ( json.Contains( "z" ) ) {
			this.timeToUpdate = ( int ) json["z"];
		}

		// Quests
		if ( json.Contains( "dq" ) ) {
			// quests stays null when "dq" is absent, so callers must check it before looping.
			this.quests = MiniJsonExtensions.toArray<DailyQuest>( ( ArrayList ) json["dq"] );
		}
	}
}
