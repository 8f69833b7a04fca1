using System.Collections;
using System;

public class GameReference : JsonInterface, IComparable<GameReference> {
	public const int Waiting = 0;
	public const int Victory = 1;
	public const int Tie = 2;
	public const int Lose = 3;
	public const int ForfeitWin = 4;
	public const int ForfeitLoss = 5;
	public const int Tournament = 6;
	public const int Quickmatch = 7;
	public const int ChallengeRoom = 8;

	private int turn;
	private int stage;
	public int userId;
	public int challengeId;
	public DateTime lastGameTime;
	int sLastGameTime;
	public DateTime challengeStartTime;
	public string challengeWord;
	public int gameState;
	public GameDetails gameDetails;
	public int multiPlayer;
	public int opponentScore;
	private int player2Start;
	public bool facebookInvite;
	public BlitzTimers blitzTimers;
	public int prize;
	public int challengeType;
	public int playerScore;
	public string displayText;
	public bool isReady;
	public bool isQuickmatch;
	public bool isSelected;
	
	/// <summary>
	/// Two records are equal when challengeId1 and gameState both match. Otherwise they sort by
	/// sLastGameTime, then challengeId1, then gameState.
	/// </summary>
	public int CompareTo(GameReference other) {
		// A null argument sorts before this record.
		if (other == null)
			return 1;

		// A null value means that this object is greater.
		if (challengeId1 == other.challengeId1 && gameState == other.gameState) {
			return 0;
		} if (sLastGameTime != other.sLastGameTime) {
			return sLastGameTime.CompareTo(other.sLastGameTime);
		} else if (challengeId1 != other.challengeId1) {
			return challengeId1.CompareTo(other.challengeId1);
		} else {
			return gameState.CompareTo(other.gameState);
		}
	}
	
	/// <summary>
	/// Write-only. Sets lastGameTime only and leaves the sort key sLastGameTime unchanged.
	/// </summary>
	public int sLastGameTimer { set {
		lastGameTime = Utils.ConvertSecondsToDateTime(value);
	} }

    public int sLastCurrentTime
    {
        set
        {
            // The sort key comes from "z", not "ca". The same value also sets challengeStartTime.
            sLastGameTime	= value;
            challengeStartTime = Utils.ConvertSecondsToDateTime(value);
        }
    }

	public int challengeId1 {
		get { return turn; }
		set { turn = value; }
	}
	public int challengeId2
	{
		// Returns 0 whenever challengeId1 is not positive, whatever value was stored.
		get { return turn > 0 ? stage : 0; }
		set { stage = value; }
	}
	public bool canBePlayer2
	{
		get { return player2Start>0; }
	}
	public int serverLevel
	{
		// These accessors throw if gameDetails or its setup or opponent was never received.
		get { return gameDetails.opponent.buildLevel; }
	}
	// game details
	public int d_SET_GameWaitTime
	{
		get { return gameDetails.setup.timePregame; }
	}
	public int d_SET_QuickmatchGameTime
	{
		get { return gameDetails.setup.timePerRound; }
	}
	public string d_OPP_FirstName
	{
		get { return gameDetails.opponent.first; }
	}
	public int d_OPP_Picture
	{
		get { return gameDetails.opponent.pictureId; }
	}
	public int d_OPP_UserID
	{
		get { return gameDetails.opponent.userId; }
	}
	
	public GameReference() { }
	public GameReference(Hashtable json) : base(json) { }
	/// <summary>
	/// Keys that are absent leave earlier values alone. Flags are true only when the value is
	/// exactly 1.
	/// </summary>
	public override void FromJson (Hashtable json) {
		if (json.Contains("u")) userId = (int)json["u"];
		if (json.Contains("ci")) challengeId = (int)json["ci"];
		if (json.Contains("ca")) sLastGameTimer	= (int)json["ca"];
		if (json.Contains("z")) sLastCurrentTime = (int)json["z"];
		if (json.Contains("sv")) challengeWord = (string)json["sv"];
		if (json.Contains("si")) gameState = (int)json["si"];
		if (json.Contains("d")) gameDetails = ((Hashtable)json["d"]).toObject<GameDetails>();
		if (json.Contains("mp")) multiPlayer = (int)json["mp"];
		if (json.Contains("ih")) opponentScore = (int)json["ih"];
		if (json.Contains("i")) challengeId1 = (int)json["i"];
		if (json.Contains("st")) challengeId2 = (int)json["st"];
		if (json.Contains("un")) player2Start = (int)json["un"];
		if (json.Contains("bm")) facebookInvite = (int)json["bm"] == 1;
		if (json.Contains("wt")) blitzTimers = ((Hashtable)json["wt"]).toObject<BlitzTimers>();
		if (json.Contains("ct")) prize = (int)json["ct"];
		if (json.Contains("t")) challengeType = (int)json["t"];
		if (json.Contains("rd")) isReady = (int)json["rd"] == 1;
		if (json.Contains("qm")) isQuickmatch = (int)json["qm"] == 1;
	}
}
