// Stand-in for the game's server (its replies): the JSON objects the client's parsers and handlers read.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using Json = System.Collections.Generic.Dictionary<string, object>;

namespace StandInServer
{
	/// <summary>
	/// Each reply carries the short keys the FromJson parsers read ("c" status, "e" error number,
	/// "m" message, ...) and the long names the handlers read (status, result, code, error, ...),
	/// with the same values.
	/// </summary>
	public static class View
	{
		// Constants.GameStatus (the client's lobby status) as the lobby lists a game for one player.
		public const int WAITING_FOR_OPPONENT = 0, INVITED_BY_OPPONENT = 1, PLAYER1_INVITED = 2, STORED = 3, PLAYER1WON = 4, PLAYER2WON = 5, DECLINED = 6, REVOKED = 7;

		/// <summary>A running game where it is the viewer's turn (GameReference "rd").</summary>
		public static bool MyTurn(Game g, int viewer)
		{
			return g.Phase == Phase.Active && g.Mover == viewer;
		}

		public static Json Status(int status, int error = 0, string message = "")
		{
			return new Json
			{
				["c"] = status, ["status"] = status, ["result"] = status, ["code"] = status, ["serverResponse"] = status,
				["e"] = error, ["error_code"] = error, ["errorCode"] = error, ["errorId"] = error, ["displayMessage"] = error, ["contents"] = error,
				["m"] = message, ["error"] = message, ["message"] = message, ["serverStatus"] = message, ["worldUpdateMessage"] = message, ["data"] = message,
				["v"] = State.AppVersion,
			};
		}

		public static Json With(this Json json, Json more)
		{
			foreach (KeyValuePair<string, object> pair in more)
				json[pair.Key] = pair.Value;
			return json;
		}

		public static object Parse(string json, object fallback)
		{
			try { return string.IsNullOrEmpty(json) ? fallback : JsonNode.Parse(json) ?? fallback; }
			catch (JsonException) { return fallback; }
		}

		/// <summary>A player as PreferencesResponse reads one (friend rows, search, profile, opponent).</summary>
		public static Json User(Account a, int viewer)
		{
			int level = State.Level(a), rank = State.Rank(a);
			Friendship relation = State.Relation(a.Id, viewer);
			int accept = relation != null && relation.Accepted ? 1 : 0;
			int requested = relation == null || relation.Accepted ? 0 : relation.To == viewer ? 2 : 1;
			return new Json
			{
				["ui"] = a.Id, ["n"] = a.Username, ["pn"] = a.Username, ["rk"] = rank, ["w"] = a.Wins, ["l"] = a.Losses,
				["ai"] = a.AvatarId, ["ch"] = a.ColorHost, ["cg"] = a.ColorGuest, ["eo"] = a.Elo, ["ul"] = level,
				["id"] = a.Id, ["Id"] = a.Id, ["uid"] = a.Id, ["userId"] = a.Id, ["playerId"] = a.Id, ["targetId"] = a.Id,
				["username"] = a.Username, ["nickname"] = a.Username, ["nickName"] = a.Username, ["NickName"] = a.Username, ["first_name"] = a.Username,
				["avatarId"] = a.AvatarId, ["avatarid"] = a.AvatarId, ["avatar_id"] = a.AvatarId, ["colorHost"] = a.ColorHost, ["colorGuest"] = a.ColorGuest,
				["level"] = level, ["elo"] = a.Elo, ["rank"] = rank, ["score_ranked"] = a.Elo, ["score_ranked_rank"] = rank,
				["wins"] = a.Wins, ["losses"] = a.Losses, ["gamesWon"] = a.Wins, ["gamesLost"] = a.Losses, ["total_wins"] = a.Wins, ["total_loses"] = a.Losses,
				["accept"] = accept, ["requested"] = requested, ["isFriend"] = accept == 1, ["friendRequest"] = requested,
			};
		}

		/// <summary>The experience in all, the experience of the next level and the experience within the current level.</summary>
		public static Json Progress(Account a)
		{
			int level = State.Level(a);
			return new Json { ["currentLevel"] = a.Experience, ["nextLevel"] = level * 100, ["cl2"] = a.Experience - (level - 1) * 100 };
		}

		/// <summary>The player's own preferences (user/preferences, user/update, and inside the auth replies).</summary>
		public static Json Preferences(Account a, int status = 200)
		{
			return Status(status).With(User(a, 0)).With(Progress(a)).With(new Json
			{
				["compaign"] = a.Campaign, ["tutorialProgress"] = a.TutorialProgress, ["updateAt"] = a.Version, ["updatedAt"] = a.Version, ["z"] = a.Version,
				["gold"] = a.Balance, ["balance"] = a.Balance, ["bc"] = a.Balance, ["email"] = a.Email,
				["gamesStarted"] = a.GamesStarted, ["adFree"] = 0, ["adsDisabled"] = 0, ["cardsPerGame"] = State.Catalogue.AllowedExtraCards,
			});
		}

		/// <summary>The AuthResponse of sign-up, login, relogin, name and merge; code is the error number there.</summary>
		public static Json Auth(Account a, string token)
		{
			return Preferences(a).With(new Json
			{
				["code"] = 0, ["token"] = token, ["authToken"] = token, ["authtoken"] = token, ["suggestName"] = a.Username,
			});
		}

		public static Json AuthError(int status, int error, string message)
		{
			Json reply = Status(status, error, message);
			reply["code"] = error;
			// Only an ended session (401) tells the client to drop its stored token: a refused sign-in,
			// a wrong password or a taken name leaves a signed-in player signed in.
			if (status == 401)
				reply["authToken"] = "";
			return reply;
		}

		public static int StatusOf(Game g, int viewer)
		{
			switch (g.Phase)
			{
				case Phase.Queued: return WAITING_FOR_OPPONENT;
				case Phase.Invited: return g.Host == viewer ? PLAYER1_INVITED : INVITED_BY_OPPONENT;
				case Phase.Active: return STORED;
				case Phase.Finished: return g.Winner == viewer ? PLAYER1WON : PLAYER2WON;
				case Phase.Declined: return DECLINED;
				default: return REVOKED;
			}
		}

		/// <summary>GUIController.EnterGame's state: 1 waiting, 2 invited, 3 my turn, 4 theirs, 5 won, 6 lost or draw, 7 canceled, 8 declined.</summary>
		public static int StateOf(Game g, int viewer)
		{
			switch (g.Phase)
			{
				case Phase.Queued: return 1;
				case Phase.Invited: return g.Host == viewer ? 1 : 2;
				case Phase.Active: return g.Mover == viewer ? 3 : 4;
				case Phase.Finished: return g.Winner == viewer ? 5 : 6;
				case Phase.Canceled: return 7;
				default: return 8;
			}
		}

		/// <summary>A GameReference: a lobby row, a blitz match, the blitz index.</summary>
		public static Json Reference(Game g, int viewer)
		{
			Account opponent = State.Find(g.Other(viewer));
			Json toPlayer = opponent != null ? User(opponent, viewer) : new Json { ["playerId"] = 0, ["id"] = 0, ["userId"] = 0 };
			int status = StatusOf(g, viewer), state = StateOf(g, viewer), turnTime = g.Blitz ? State.Rewards.BlitzTurnTime : State.Rewards.TurnTime;
			// The opponent's team once it is in (0 while waiting for it), as the blitz screens read it.
			int opponentTeam = g.Guest != 0 ? g.SideOf(g.Other(viewer)).TeamId : 0;
			return new Json
			{
				["i"] = g.Id, ["u"] = opponent != null ? opponent.Id : 0, ["ca"] = g.Created, ["z"] = g.Updated, ["si"] = state, ["st"] = g.Turn,
				["t"] = g.Blitz ? 1 : 0, ["bm"] = g.Blitz ? 1 : 0, ["rd"] = MyTurn(g, viewer) ? 1 : 0, ["qm"] = g.Quick ? 1 : 0,
				["id"] = g.Id, ["gameId"] = g.Id, ["GameID"] = g.Id, ["gameReferenceUID"] = g.Id, ["serverId"] = 1,
				["status"] = status, ["GameStatus"] = status, ["state"] = state, ["hasLogs"] = g.Unseen.Contains(viewer),
				["gameType"] = g.Blitz ? 1 : 0, ["GameType"] = g.Blitz ? 1 : 0, ["isBlitz"] = g.Blitz, ["quick"] = g.Quick ? 1 : 0,
				["ranked"] = g.Ranked ? 1 : 0, ["isRanked"] = g.Ranked, ["IsRanked"] = g.Ranked,
				["isChallenge"] = g.Blitz && (g.Phase == Phase.Invited || g.Phase == Phase.Queued), ["queued"] = g.Phase == Phase.Queued ? 1 : 0,
				["opponentAccepted"] = g.GuestAccepted, ["turnNumber"] = g.Turn, ["turn"] = g.Turn, ["winner"] = g.Phase != Phase.Finished ? 0 : g.Winner == viewer ? 1 : -1, ["LastPlayer"] = g.Phase == Phase.Active && g.Mover != viewer ? 1 : 0,
				["team"] = g.SideOf(viewer).TeamId, ["name"] = opponent != null ? opponent.Username : "", ["MyOpponent"] = opponent != null ? opponent.Username : "",
				["toPlayer"] = toPlayer, ["opponent"] = toPlayer,
				["blitzTimeLimit"] = turnTime, ["DeckConfig"] = new Json { ["TurnTime"] = turnTime },
				["cameraPosition"] = new Json { ["playerData"] = new Json { ["waitingForOpponentTeam"] = opponentTeam } },
				["waitingForOpponentTeam"] = opponentTeam, ["d"] = new Json { ["o"] = toPlayer },
				["opponentTeam"] = opponentTeam, ["iAmCreator"] = viewer == g.Host,
				["gameCallback"] = 0, ["waitingGA"] = 0,
			};
		}

		// The match protocol's version (GameResponse.version): the client turns the extra cards on from 5233.
		public const int GameVersion = 5233;

		/// <summary>A GameResponse for one player: game/index, the poll, blitz/confirm, the submit replies, the "game" push.</summary>
		public static Json Game(Game g, int viewer, int status = 200)
		{
			Side mine = g.SideOf(viewer), theirs = g.SideOf(g.Other(viewer));
			string actions = g.Actions;
			Json reply = Status(status).With(Reference(g, viewer)).With(new Json
			{
				["c"] = status, ["status"] = status, ["result"] = status, ["code"] = status,
				["gd"] = g.Map, ["td"] = actions, ["ph"] = mine.Hand, ["oh"] = theirs.Hand, ["ps"] = mine.Stats, ["os"] = theirs.Stats,
				["ct"] = g.Turn, ["mn"] = MyTurn(g, viewer) ? g.Turn : 0, ["y"] = g.Revision,
				["mapJSON"] = g.Map, ["actions"] = actions, ["turnData"] = actions, ["myHand"] = mine.Hand, ["opponentHand"] = theirs.Hand, ["oppHand"] = theirs.Hand,
				["stats"] = mine.Stats, ["oppStats"] = theirs.Stats, ["myExtraCards"] = mine.Extra, ["opponentExtraCards"] = theirs.Extra,
				// The extra cards each side holds in the match: the cards the account owns.
				["pp"] = Summary(State.Find(viewer)), ["op"] = State.Find(g.Other(viewer)) != null ? Summary(State.Find(g.Other(viewer))) : new List<Json>(),
				["isFirstPlayer"] = viewer == g.Host, ["IsFirstPlayer"] = viewer == g.Host, ["iAmCreator"] = viewer == g.Host,
				// The guest's HUD shows the board from the host's side: its own name goes on the second team's label.
				["isInvertedMirror"] = viewer != g.Host,
				["teamId"] = mine.TeamId, ["myTeamId"] = mine.TeamId, ["opponentTeamId"] = theirs.TeamId, ["myTeam"] = mine.TeamId, ["opponentTeam"] = theirs.TeamId,
				["hostTurnData"] = g.SideOf(g.Host).SetupTurnData, ["guestTurnData"] = g.Guest != 0 ? g.SideOf(g.Guest).SetupTurnData : "",
				["myGameData"] = mine.GameData, ["opponentGameData"] = theirs.GameData, ["myTeamSetup"] = mine.TeamSetup, ["opponentTeamSetup"] = theirs.TeamSetup,
				["number"] = g.Turn, ["world"] = g.Turn, ["worldUpdate"] = g.Revision, ["effects"] = "", ["version"] = GameVersion,
				["turnTime"] = g.Blitz ? State.Rewards.BlitzTurnTime : State.Rewards.TurnTime,
				["playerPerGame"] = 0, ["playerPerTurn"] = 0, ["opponentPerGame"] = 0, ["opponentPerTurn"] = 0,
				["allowedExtraCardPerTurn"] = State.Catalogue.ExtraCardsPerTurn, ["maxUseCount"] = State.Catalogue.ExtraCardsPerTurn,
				// Extra cards are on in every match (0 would block the power-card tray for the whole game).
				["extraCardsTime"] = 1,
			});
			var reward = new Json();
			if (g.Phase == Phase.Finished)
			{
				Account me = State.Find(viewer);
				int level = me != null ? State.Level(me) : 1;
				reward["rw"] = new Json { ["bc"] = mine.GoldReward };
				reward["eo"] = new Json { ["eo"] = me != null ? me.Elo : 0, ["dt"] = mine.EloDelta, ["rk"] = me != null ? State.Rank(me) : 0, ["lr"] = 0 };
				reward["ex"] = new Json { ["ex"] = me != null ? me.Experience : 0, ["dt"] = mine.ExpDelta, ["ul"] = level, ["nl"] = level * 100 };
			}
			// The trophies the player's last turn (and the game's end) granted, each with the counter it was granted for:
			// the client keeps the game as it entered it and shows them once its next turn is sent.
			if (mine.Trophies.Count > 0)
				reward["a"] = mine.Trophies.ToDictionary(code => code, code => State.Rewards.Achievements.First(a => a.Code == code).Counter);
			if (reward.Count > 0)
				reply["pr"] = JsonSerializer.Serialize(reward);
			return reply;
		}

		public static List<Game> GamesOf(Account a)
		{
			return State.Games.Values.Where(g => g.Has(a.Id)).OrderByDescending(g => g.Updated).ThenByDescending(g => g.Id).ToList();
		}

		/// <summary>A LobbyResponse (lobby/index, lobby/cancel, the "lobby" push).</summary>
		public static Json Lobby(Account a, bool readyOnly)
		{
			List<Game> games = GamesOf(a);
			List<Json> rows = games.Where(g => !readyOnly || MyTurn(g, a.Id)).Select(g => Reference(g, a.Id)).ToList();
			return Status(200).With(new Json
			{
				["isComplexUpdate"] = !readyOnly, ["updatedAt"] = a.LobbyVersion, ["z"] = a.LobbyVersion,
				["games"] = rows, ["gs"] = rows, ["yourTurnGamesCount"] = games.Count(g => MyTurn(g, a.Id)), ["tt"] = games.Count(g => MyTurn(g, a.Id)),
			});
		}

		/// <summary>The friend list (friend, lobby/search with updatedAt, lobby/removefriend, the "friend" push).</summary>
		public static Json Friends(Account a)
		{
			List<Json> list = State.Friendships.Where(f => f.From == a.Id || f.To == a.Id)
				.Select(f => State.Find(f.From == a.Id ? f.To : f.From)).Where(u => u != null).Select(u => User(u, a.Id)).ToList();
			return Status(200).With(new Json { ["updateAt"] = a.FriendsVersion, ["updatedAt"] = a.FriendsVersion, ["z"] = a.FriendsVersion, ["list"] = list, ["us"] = list });
		}

		public static List<Json> Summary(Account a)
		{
			return State.Catalogue.Products.Where(p => p.Type == "card" && State.Owned(a, p) > 0).Select(p => new Json
			{
				["k"] = p.Sku, ["av"] = State.Owned(a, p), ["rv"] = 0, ["rt"] = "", ["rarity"] = p.Rarity,
				["card"] = p.Sku, ["amount"] = State.Owned(a, p), ["winsCount"] = 0, ["recoveryLevel"] = 0, ["enhancementLevel"] = 0,
			}).ToList();
		}

		/// <summary>A ShopResponse: catalogue with what the player owns, balance, card summary.</summary>
		public static Json Shop(Account a, int status = 200, int error = 0, string message = "")
		{
			List<Json> products = State.Catalogue.Products.Select(p => new Json
			{
				["i"] = p.Id, ["pc"] = p.Price, ["k"] = p.Sku, ["ss"] = State.Owned(a, p) > 0 ? 1 : 0, ["q"] = State.Owned(a, p), ["fr"] = p.Price == 0 && p.Money == 0 ? 1 : 0,
				["ep"] = p.Money, ["md"] = p.Money > 0 ? 1 : 0, ["rt"] = "", ["ty"] = p.Type, ["tl"] = p.Name ?? p.Sku, ["sb"] = "", ["im"] = "", ["ds"] = p.Type, ["bd"] = 0, ["uq"] = 0,
				["id"] = p.Id, ["sku"] = p.Sku, ["type"] = p.Type, ["price"] = p.Price, ["priceDollars"] = p.Money,
				["cntAvailable"] = State.Owned(a, p), ["cardSlots"] = State.Owned(a, p), ["cntDefault"] = p.Default, ["isConsumable"] = p.Consumable,
			}).ToList();
			int balance = a != null ? a.Balance : 0;
			int updatedAt = a != null ? a.ShopVersion : State.Catalogue.UpdatedAt;
			List<Json> summary = a != null ? Summary(a) : new List<Json>();
			return Status(status, error, message).With(new Json
			{
				["pd"] = products, ["t"] = balance, ["sm"] = summary, ["ug"] = State.Catalogue.AllowedExtraCards,
				["products"] = products, ["balance"] = balance, ["updatedAt"] = updatedAt, ["summary"] = summary,
				["allowedExtraCardsQuantity"] = State.Catalogue.AllowedExtraCards,
				["rewardProduct"] = "", ["rewardAmount"] = 0, ["clearBlocker"] = true, ["activeBlockRequest"] = 0,
			});
		}

		/// <summary>An IndexResponse (message/send, message/index, the "chat" push).</summary>
		public static Json Chat(Game g, IEnumerable<ChatLine> lines)
		{
			List<Json> messages = lines.Select(l => new Json
			{
				["i"] = l.Id, ["ca"] = l.Time, ["rc"] = l.Author, ["m"] = l.Text,
				["id"] = l.Id, ["date"] = l.Time, ["AuthorUID"] = l.Author, ["text"] = l.Text,
			}).ToList();
			int last = g.Chat.Count > 0 ? g.Chat[g.Chat.Count - 1].Id : 0;
			return Status(200).With(new Json
			{
				["ms"] = messages, ["messages"] = messages, ["t"] = last, ["timeForChatReason"] = last, ["g"] = g.Id, ["indexGame"] = g.Id,
			});
		}

		public static Json Score(Account a, int position, int score)
		{
			return new Json
			{
				["u"] = a.Id, ["n"] = a.Username, ["eo"] = score, ["rk"] = position, ["ul"] = State.Level(a), ["p"] = 0,
				["id"] = a.Id, ["name"] = a.Username, ["score"] = score, ["position"] = position, ["rank"] = State.Rank(a), ["level"] = State.Level(a),
			};
		}

		public static List<Json> News(Account a)
		{
			return a.Notices.OrderByDescending(n => n.Id).Select(n => new Json
			{
				["i"] = n.Id, ["m"] = n.Text, ["br"] = 0, ["ag"] = 0, ["un"] = 1, ["an"] = "", ["im"] = "", ["z"] = n.Time + Notice.Lifetime,
				["id"] = n.Id, ["message"] = n.Text, ["createDate"] = n.Time,
			}).ToList();
		}
	}
}
