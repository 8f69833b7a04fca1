/*
 * Describes one game entry from the server. FromJson copies each short key that is present into a
 * field and leaves the fields of absent keys as they were; the rest of the class derives views
 * from those fields. Getter properties read the nested GameDetails or build new small objects on
 * each access (toPlayer's fallback, opponent, DeckConfig, cameraPosition), so changing a returned
 * object changes nothing stored. CompareTo lets lists of entries be sorted by the "z" time, game
 * id and state.
 */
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

	/// <summary>
	/// Back gameId and currentTurn; the turn getter checks the id at read time, so FromJson may set
	/// them in either order.
	/// </summary>
	private int storedGameId;
	private int storedTurn;
	public int userId;
	public int challengeId;
	public DateTime lastGameTime;
	/// <summary>
	/// Sort key for CompareTo, set only by sLastCurrentTime (key "z"), not by sLastGameTimer.
	/// </summary>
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
	/// Two records are equal when gameId and gameState both match. Otherwise they sort by
	/// sLastGameTime, then gameId, then gameState.
	/// </summary>
	public int CompareTo(GameReference other) {
		if (other == null)
			return 1;

		// A null value means that this object is greater.
		if (gameId == other.gameId && gameState == other.gameState) {
			// Example: two entries with equal id and state compare as 0 even when their "z" times
			// differ; with ids 5 and 7 and equal times, 5 sorts first.
			return 0;
		} if (sLastGameTime != other.sLastGameTime) {
			return sLastGameTime.CompareTo(other.sLastGameTime);
		} else if (gameId != other.gameId) {
			return gameId.CompareTo(other.gameId);
		} else {
			return gameState.CompareTo(other.gameState);
		}
	}
	
	/// <summary>
	/// Sets only lastGameTime from seconds and leaves the sort key untouched.
	/// </summary>
	public int sLastGameTimer { set {
		lastGameTime = Utils.ConvertSecondsToDateTime(value);
	} }

    public int sLastCurrentTime
    {
        set
        {
            // One value feeds both the sort key and challengeStartTime, so the two stay in step
            // when set from "z".
            sLastGameTime	= value;
            challengeStartTime = Utils.ConvertSecondsToDateTime(value);
        }
    }

	public int gameId {
		get { return storedGameId; }
		set { storedGameId = value; }
	}
	public int currentTurn
	{
		// Returns 0 whenever gameId is not positive, whatever value was stored.
		get { return storedGameId > 0 ? storedTurn : 0; }
		set { storedTurn = value; }
	}
	public bool canBePlayer2
	{
		// True only for a positive "un" value; zero, a negative value or a missing key means
		// false.
		get { return player2Start>0; }
	}
	public int serverLevel
	{
		// These getters read gameDetails directly, so gameDetails and its setup or opponent must
		// be set before use; only toPlayer falls back to an empty profile.
		get { return gameDetails.opponent.level; }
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
		get { return gameDetails.opponent.Name; }
	}
	public int d_OPP_Picture
	{
		get { return gameDetails.opponent.avatarId; }
	}
	public int d_OPP_UserID
	{
		get { return gameDetails.opponent.Id; }
	}
	
	// Read by their long names: the lobby status (Constants.GameStatus), the server, the match flags.
	public int status;
	public int serverId;
	public bool hasLogs;
	public bool opponentAccepted;
	public string name;
	public int blitzTimeLimit;
	public int gameCallback;
	public int waitingGA;
	public int waitingForOpponentTeam;
	// Set by the client: the setup reply's extras and who moved last.
	public int grf;
	public int queued;
	public string message;
	public int displayMessage;
	public string worldUpdateMessage;
	public string background_asset;
	public string profile_asset;
	public string overlay_asset;
	public string opponent_last_moved_by;
	// Read by their long names as well: the ranked and challenge flags, this player's and the
	// opponent's teams, whether this player created the game, who moved last.
	public bool isRanked;
	public bool isChallenge;
	public int team;
	public int opponentTeam;
	public bool iAmCreator;
	public int LastPlayer;
	// Sent by no reply of this server: they keep their defaults.
	public int AccessType;
	public int DeckUID;
	public int challenge;
	public bool MaxAchivedRank;
	public bool battleRecordingModeActive;
	public bool useTeamsConfig;
	public string whiteUserUID;
	public ChallengeState challengeState;
	public DisposeSettings disposeSettings;
	public GamePreferences preferences = new GamePreferences();

	/// <summary>
	/// Never null: a missing gameDetails or opponent yields a new empty profile, built again on
	/// each call.
	/// </summary>
	public PreferencesResponse toPlayer { get { return gameDetails != null && gameDetails.opponent != null ? gameDetails.opponent : new PreferencesResponse(); } }
	/// <summary>
	/// All three timings take blitzTimeLimit, e.g. a limit of 30 gives 30 for turn, first-priority
	/// and fallback time.
	/// </summary>
	public TurnSettings DeckConfig { get { return new TurnSettings { TurnTime = blitzTimeLimit, FirstPriorityTime = blitzTimeLimit, FallbackTime = blitzTimeLimit }; } }
	public CameraPosition cameraPosition { get { return new CameraPosition { playerData = new WaitingState { waitingForOpponentTeam = waitingForOpponentTeam } }; } }
	public Opponent opponent {
		get {
			PreferencesResponse profile = toPlayer;
			// Rank figures come from toPlayer, while the player id and social uid both come from
			// userId, e.g. 42 and "42".
			return new Opponent {
				player = new OpponentPlayer { id = userId },
				rank = new OpponentRank { name = profile.rank.ToString(), elo = profile.elo, level = profile.level, wins = profile.wins, losses = profile.losses },
				socialUser = new OpponentSocialUser { uid = userId.ToString() },
			};
		}
	}

	public class TurnSettings { public int TurnTime; public int FirstPriorityTime; public int FallbackTime; }
	public class WaitingState { public int waitingForOpponentTeam; }
	public class CameraPosition { public WaitingState playerData; }
	public class OpponentPlayer { public int id; }
	public class OpponentRank { public string name; public int elo; public int level; public int wins; public int losses; }
	public class OpponentSocialUser { public string uid; }
	public class Opponent { public OpponentPlayer player; public OpponentRank rank; public OpponentSocialUser socialUser; }
	public class ChallengeState { public int lifetime; }
	public class DisposeSettings { public int challengeHasBeenMadeScreenLifetimeSecs; }
	public class GamePreferences { public GamePreferencesData data = new GamePreferencesData(); }
	public class GamePreferencesData { public string appUpdateUrl = string.Empty; }
	public class OpponentAvatar { public string Name; public int UID; }
	public class OpponentRecord { public OpponentAvatar Avatar; }
	public class OpponentProfile { public string name; public int avatarImage; public int avatarId; }
	public class OpponentAccount { public OpponentProfile Profile; }
	public class BlitzPing { public PreferencesResponse preferencesResponse; }

	/// <summary>
	/// Compares the numeric enum value, so every GameStatus value at or after PLAYER1WON counts as
	/// finished.
	/// </summary>
	public bool isFinished { get { return status >= (int)Constants.GameStatus.PLAYER1WON; } }
	/// <summary>
	/// Only challengeType 1 counts as blitz.
	/// </summary>
	public bool isBlitz { get { return challengeType == 1; } }
	// 1 when this player created the game (and sits on the host side), else 2.
	public int User { get { return iAmCreator ? 1 : 2; } }
	/// <summary>
	/// Gives the same 1 or 2 as User for the same iAmCreator.
	/// </summary>
	public int opponentId { get { return iAmCreator ? 1 : 2; } }
	// The opponent: id "u", name "name", profile "d"/"o" (avatar, colour).
	public string opponentName { get { return name ?? string.Empty; } }
	public OpponentRecord MyOpponent { get { return new OpponentRecord { Avatar = new OpponentAvatar { Name = name, UID = toPlayer.avatarId } }; } }
	/// <summary>
	/// avatarId here takes the profile's colorHost, not its avatarId, which goes to avatarImage.
	/// </summary>
	public OpponentAccount OpponentUser { get { return new OpponentAccount { Profile = new OpponentProfile { name = name, avatarImage = toPlayer.avatarId, avatarId = toPlayer.colorHost } }; } }
	public BlitzPing pingResponce { get { return new BlitzPing { preferencesResponse = toPlayer }; } }

	public GameReference() { }
	public GameReference(Hashtable json) : base(json) { }
	/// <summary>
	/// Each (int) or (bool) cast unboxes, so it succeeds only when the parsed table holds exactly
	/// that type; absent keys leave fields untouched, so calling FromJson again merges into the
	/// current values.
	/// </summary>
	public override void FromJson (Hashtable json) {
		if (json.Contains("u")) userId = (int)json["u"];
		if (json.Contains("ci")) challengeId = (int)json["ci"];
		if (json.Contains("ca")) sLastGameTimer	= (int)json["ca"];
		if (json.Contains("z")) sLastCurrentTime = (int)json["z"];
		if (json.Contains("sv")) challengeWord = (string)json["sv"];
		if (json.Contains("si")) gameState = (int)json["si"];
		// The nested "d" table carries the setup and opponent that the d_ getters, serverLevel and
		// toPlayer read.
		if (json.Contains("d")) gameDetails = ((Hashtable)json["d"]).toObject<GameDetails>();
		if (json.Contains("mp")) multiPlayer = (int)json["mp"];
		if (json.Contains("ih")) opponentScore = (int)json["ih"];
		if (json.Contains("i")) gameId = (int)json["i"];
		if (json.Contains("st")) currentTurn = (int)json["st"];
		if (json.Contains("un")) player2Start = (int)json["un"];
		// These flags are true only for the exact value 1; 0 or any other number reads as false.
		if (json.Contains("bm")) facebookInvite = (int)json["bm"] == 1;
		if (json.Contains("wt")) blitzTimers = ((Hashtable)json["wt"]).toObject<BlitzTimers>();
		if (json.Contains("ct")) prize = (int)json["ct"];
		if (json.Contains("t")) challengeType = (int)json["t"];
		if (json.Contains("rd")) isReady = (int)json["rd"] == 1;
		if (json.Contains("qm")) isQuickmatch = (int)json["qm"] == 1;
		if (json.Contains("status")) status = (int)json["status"];
		if (json.Contains("serverId")) serverId = (int)json["serverId"];
		if (json.Contains("hasLogs")) hasLogs = (bool)json["hasLogs"];
		if (json.Contains("opponentAccepted")) opponentAccepted = (bool)json["opponentAccepted"];
		if (json.Contains("name")) name = (string)json["name"];
		if (json.Contains("blitzTimeLimit")) blitzTimeLimit = (int)json["blitzTimeLimit"];
		if (json.Contains("gameCallback")) gameCallback = (int)json["gameCallback"];
		if (json.Contains("waitingGA")) waitingGA = (int)json["waitingGA"];
		if (json.Contains("waitingForOpponentTeam")) waitingForOpponentTeam = (int)json["waitingForOpponentTeam"];
		if (json.Contains("isRanked")) isRanked = (bool)json["isRanked"];
		if (json.Contains("isChallenge")) isChallenge = (bool)json["isChallenge"];
		if (json.Contains("team")) team = (int)json["team"];
		if (json.Contains("opponentTeam")) opponentTeam = (int)json["opponentTeam"];
		if (json.Contains("iAmCreator")) iAmCreator = (bool)json["iAmCreator"];
		if (json.Contains("LastPlayer")) LastPlayer = (int)json["LastPlayer"];
	}
}
