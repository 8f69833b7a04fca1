// Stand-in for the game's server (HTTP API): one handler per path under public/ that the client posts to.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using Json = System.Collections.Generic.Dictionary<string, object>;

namespace StandInServer
{
	/// <summary>One request: its fields (query, form, multipart or JSON body) and the account its token names.</summary>
	public class Call
	{
		public Dictionary<string, string> Fields;
		public string Token;
		public Account User;

		public string Text(params string[] keys)
		{
			foreach (string key in keys)
			{
				string value;
				if (Fields.TryGetValue(key, out value) && value != null)
					return value;
			}
			return null;
		}

		public int Int(string key)
		{
			string text = Text(key);
			int value;
			double real;
			if (int.TryParse(text, out value)) return value;
			if (double.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out real)) return (int)real;
			return Flag(key) ? 1 : 0;
		}

		public bool Flag(string key)
		{
			string text = Text(key);
			return text == "1" || string.Equals(text, "true", StringComparison.OrdinalIgnoreCase);
		}
	}

	public static class Api
	{
		// Paths answered without a session; every other path needs the token from sign-up or login.
		static readonly Dictionary<string, Func<Call, Json>> open = new Dictionary<string, Func<Call, Json>>
		{
			["user/connect"] = Connect, ["user/signup"] = SignUp, ["user/login"] = Login, ["user/relogin"] = Relogin,
			["user/facebook"] = SocialLogin, ["user/facebooksso"] = SocialLogin, ["user/kongregate"] = SocialLogin, ["user/steam"] = SocialLogin,
			["shop/index"] = ShopIndex, ["shop/ping"] = ShopPing, ["shop/cards"] = ShopCards,
			["mission/rewards"] = MissionRewards, ["ws"] = SocketConfig, ["report/error"] = ReportError, ["user/logout"] = Logout,
		};

		static readonly Dictionary<string, Func<Call, Json>> session = new Dictionary<string, Func<Call, Json>>
		{
			["user/name"] = Name, ["user/preferences"] = Preferences, ["user/update"] = Update,
			["user/info"] = Info, ["user/pending"] = Pending, ["user/validatelogin"] = ValidateLogin, ["user/merge"] = Merge,
			["lobby/index"] = LobbyIndex, ["lobby/setup"] = Setup, ["lobby/challenge"] = Challenge, ["lobby/cancel"] = Cancel,
			["lobby/search"] = Search, ["lobby/removefriend"] = RemoveFriend,
			["friend"] = FriendList, ["friend/search"] = Search, ["friend/add"] = AddFriend, ["friend/accept"] = AcceptFriend,
			["friend/decline"] = RemoveFriend, ["friend/remove"] = RemoveFriend,
			["game/index"] = GameIndex, ["game/submit"] = Submit, ["game/cleanupunseen"] = CleanUpUnseen,
			["blitz/index"] = BlitzIndex, ["blitz/confirm"] = GameIndex, ["blitz/actions"] = GameIndex, ["blitz/cancel"] = BlitzCancel,
			["blitz/accept"] = BlitzAccept, ["blitz/ping"] = BlitzPing, ["blitz/reject"] = BlitzReject, ["api"] = Move,
			["message/send"] = SendMessage, ["message/index"] = IndexMessages, ["message/ping"] = PingMessages,
			["elo/scoreboard"] = c => Scoreboard(c, "general"), ["elo/scoreboard/friends"] = c => Scoreboard(c, "friends"),
			["elo/scoreboard/weekly"] = c => Scoreboard(c, "weekly"), ["elo/rank"] = Ranks,
			["achievement/index"] = Trophies, ["achievement/update"] = UpdateAchievements, ["quests"] = Quests,
			["mission/complete"] = MissionComplete, ["notification"] = News, ["notification/close"] = CloseNews,
			["shop/purchase"] = Purchase, ["shop/craft"] = Craft, ["shop/wheel"] = Wheel, ["shop/tapjoyunseen"] = Tapjoy,
			["shop/googleorder"] = UnverifiedReceipt, ["shop/googleconsume"] = UnverifiedReceipt, ["shop/steam/finalize"] = UnverifiedReceipt,
			["shop/steam/init"] = SteamInit,
		};

		/// <summary>Null for a path the client never calls (answered 404).</summary>
		public static Json Handle(string path, Call call)
		{
			Func<Call, Json> handler;
			if (open.TryGetValue(path, out handler))
				return handler(call);
			if (!session.TryGetValue(path, out handler))
				return null;
			if (call.User == null)
				return View.AuthError(401, 10105, "error_Relogin");
			Json reply = handler(call);
			// Quests done since the player's last request: any reply may carry them.
			if (call.User.QuestsToTell.Count > 0)
			{
				reply["dn"] = call.User.QuestsToTell.ToList();
				call.User.QuestsToTell.Clear();
			}
			return reply;
		}

		#region user

		static Json Connect(Call call)
		{
			int userId = call.Int("userId");
			if (call.User != null && (userId == 0 || userId == call.User.Id))
				return View.Status(200).With(new Json { ["authtoken"] = call.Token });
			return View.Status(401).With(new Json { ["authtoken"] = "" });
		}

		static Json SignUp(Call call)
		{
			string email = (call.Text("email") ?? "").Trim(), password = call.Text("password") ?? "";
			if (!email.Contains("@") || password == "")
				return View.AuthError(403, 10148, "error_IncorrectEmailPassword");
			if (State.Accounts.Values.Any(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase)))
				return View.AuthError(409, 10188, "error_CredentialsAlreadyExist");
			Account account = State.AddAccount(email, password);
			return View.Auth(account, State.NewToken(account));
		}

		static Json Login(Call call)
		{
			string email = (call.Text("email") ?? "").Trim(), password = call.Text("password") ?? "";
			Account account = State.Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && a.Password == password);
			if (account == null)
				return View.AuthError(403, 10148, "error_IncorrectEmailPassword");
			return View.Auth(account, State.NewToken(account));
		}

		static Json Relogin(Call call)
		{
			string token = call.Text("token");
			Account account = State.ByToken(token);
			if (account == null || account.Id != call.Int("id"))
				return View.AuthError(401, 10105, "error_Relogin");
			return View.Auth(account, token);
		}

		// Facebook, Kongregate and Steam tickets cannot be checked here: those sign-ins are refused.
		static Json SocialLogin(Call call)
		{
			return View.AuthError(403, 10132, "error_AuthFailure");
		}

		// The client drops its token before it posts (NetworkController.LogOut): a token that comes is ended.
		static Json Logout(Call call)
		{
			if (call.Token != null)
				State.Tokens.Remove(call.Token);
			return View.Status(200);
		}

		static Json Name(Call call)
		{
			string name = (call.Text("username") ?? "").Trim();
			if (!name.Any(ch => ch >= 'A' && ch <= 'z'))
				return View.AuthError(406, 10209, "error_InvalidUsername");
			Account holder = State.ByName(name);
			if (holder != null && holder != call.User)
				return View.AuthError(409, 10204, "error_UsernameIsInUse");
			call.User.Username = name;
			call.User.Version = State.Tick();
			return View.Auth(call.User, call.Token);
		}

		static Json Preferences(Call call)
		{
			int updatedAt = call.Int("updatedAt");
			if (updatedAt > 0 && updatedAt == call.User.Version)
				return View.Status(304).With(new Json { ["elo"] = call.User.Elo, ["rank"] = State.Rank(call.User), ["eo"] = call.User.Elo, ["rk"] = State.Rank(call.User) });
			return View.Preferences(call.User);
		}

		static Json Update(Call call)
		{
			Account me = call.User;
			if (call.Text("colorHost") != null) me.ColorHost = call.Int("colorHost");
			if (call.Text("colorGuest") != null) me.ColorGuest = call.Int("colorGuest");
			if (call.Text("avatarId") != null) me.AvatarId = call.Int("avatarId");
			if (!string.IsNullOrEmpty(call.Text("tutorialProgress"))) me.TutorialProgress = call.Text("tutorialProgress");
			// The profile's sync (NetworkController.SyncProfile) is what reports a mission won: its stars are paid here.
			if (!string.IsNullOrEmpty(call.Text("compaign"))) PayCampaign(me, call.Text("compaign"));
			me.Version = State.Tick();
			return View.Preferences(me);
		}

		static Json Info(Call call)
		{
			// userID 0 is the player's own profile; a profile may also be asked by username.
			int id = call.Int("userID") != 0 ? call.Int("userID") : call.Int("userId");
			Account user = !string.IsNullOrEmpty(call.Text("username")) ? State.ByName(call.Text("username").Trim()) : id == 0 ? call.User : State.Find(id);
			if (user == null)
				return View.Status(404, 0, "error_OpponentNotFound");
			return View.Status(200).With(View.User(user, call.User.Id)).With(View.Progress(user));
		}

		static Json Pending(Call call)
		{
			Account me = call.User;
			Json reply = View.Status(200).With(new Json
			{
				["totalTurnGames"] = View.GamesOf(me).Count(g => View.MyTurn(g, me.Id)),
				["totalPendingFriends"] = State.Friendships.Count(f => f.To == me.Id && !f.Accepted),
				["news"] = View.News(me), ["secret"] = me.Notices.Count > 0 ? me.Notices.Max(n => n.Id).ToString() : "0",
				["gs"] = View.GamesOf(me).Count(g => View.MyTurn(g, me.Id)), ["fd"] = State.Friendships.Count(f => f.To == me.Id && !f.Accepted),
				["br"] = me.Notices.Select(n => n.Id).ToList(), ["ns"] = me.Notices.Count > 0 ? me.Notices.Max(n => n.Id) : 0,
			});
			// A blitz battle already running, which the client offers to continue.
			Game blitz = ActiveBlitz(me);
			if (blitz != null && blitz.Phase == Phase.Active)
				reply["blitz"] = reply["bm"] = View.Reference(blitz, me.Id);
			return reply;
		}

		static Json ValidateLogin(Call call)
		{
			string email = (call.Text("email") ?? "").Trim(), password = call.Text("password") ?? "";
			Account other = State.Accounts.Values.FirstOrDefault(a => string.Equals(a.Email, email, StringComparison.OrdinalIgnoreCase) && a.Password == password);
			if (other == null)
				return View.AuthError(403, 10148, "error_IncorrectEmailPassword");
			if (other == call.User)
				return View.AuthError(409, 10188, "error_CredentialsAlreadyExist");
			call.User.PendingMerge = other.Id;
			return View.Auth(call.User, call.Token).With(new Json
			{
				["mergeData"] = new Json { ["enemy"] = new Json { ["email"] = other.Email }, ["host"] = new Json { ["email"] = call.User.Email } },
			});
		}

		// user/merge folds the account named by user/validatelogin into this one (merge=1) or drops the request.
		static Json Merge(Call call)
		{
			Account me = call.User, other = State.Find(me.PendingMerge);
			me.PendingMerge = 0;
			if (other == null)
				return View.AuthError(404, 10112, "error_MergeNotFound");
			if (call.Flag("merge"))
			{
				me.Balance += other.Balance;
				me.Wins += other.Wins;
				me.Losses += other.Losses;
				me.Experience += other.Experience;
				foreach (KeyValuePair<string, int> item in other.Inventory)
					State.Give(me, item.Key, item.Value);
				State.Accounts.Remove(other.Id);
				foreach (string token in State.Tokens.Where(t => t.Value == other.Id).Select(t => t.Key).ToList())
					State.Tokens.Remove(token);
				me.Version = State.Tick();
			}
			return View.Auth(me, call.Token);
		}

		#endregion

		#region lobby and friends

		static Json LobbyIndex(Call call)
		{
			bool readyOnly = call.Flag("readyOnly");
			int updatedAt = call.Int("updatedAt");
			if (!readyOnly && updatedAt > 0 && updatedAt == call.User.LobbyVersion)
				return View.Status(304);
			return View.Lobby(call.User, readyOnly);
		}

		/// <summary>
		/// gameId > 0: the invited player accepts with its team; challengedId: a new invitation;
		/// otherwise a match with a queued player of the same kind, or a new queued game.
		/// </summary>
		static Json Setup(Call call)
		{
			Account me = call.User;
			bool blitz = call.Flag("is_blitz"), quick = call.Flag("quick"), ranked = call.Flag("ranked");
			int gameId = call.Int("gameId"), challengedId = call.Int("challengedId");
			Game game;
			if (gameId > 0)
			{
				if (!State.Games.TryGetValue(gameId, out game) || game.Guest != me.Id || game.Phase != Phase.Invited)
					return View.Status(406, 10369, "error_GameNotAvailable");
				StoreSetup(game, me.Id, call);
				Start(game);
			}
			else if (challengedId > 0)
			{
				Account opponent = State.Find(challengedId);
				if (opponent == null || opponent == me)
					return View.Status(404, 0, "error_OpponentNotFound");
				game = NewGame(me, blitz, quick, ranked, call);
				game.Guest = opponent.Id;
				game.Phase = Phase.Invited;
				State.Notify(opponent, me.Username + " challenges you");
				if (blitz)
					Push.Send(opponent.Id, quick ? "quickblitz" : "blitz", View.Reference(game, opponent.Id).With(new Json { ["waitingGA"] = 2 }));
			}
			else
			{
				game = State.Games.Values.Where(g => g.Phase == Phase.Queued && g.Host != me.Id && g.Blitz == blitz && g.Quick == quick && g.Ranked == ranked)
					.OrderBy(g => g.Id).FirstOrDefault();
				if (game != null)
				{
					game.Guest = me.Id;
					StoreSetup(game, me.Id, call);
					Start(game);
				}
				else
					game = NewGame(me, blitz, quick, ranked, call);
			}
			Touch(game, me.Id);
			Json reply = View.Status(200).With(View.Reference(game, me.Id));
			reply["status"] = reply["result"] = 200;
			reply["defender"] = reply["name"];
			// A queued game that is not blitz shows the "queued" popup, which the client opens for gameId 0
			// (LobbyResponse reads the id from "g", else "i").
			if (game.Phase == Phase.Queued && !blitz)
				reply["gameId"] = reply["g"] = reply["i"] = 0;
			return reply;
		}

		static Game NewGame(Account me, bool blitz, bool quick, bool ranked, Call call)
		{
			var game = new Game { Id = State.NextGameId(), Host = me.Id, Mover = me.Id, Blitz = blitz, Quick = quick, Ranked = ranked, Phase = Phase.Queued, Created = State.Now, Updated = State.Now };
			StoreSetup(game, me.Id, call);
			// The host's gameData is the match's map (MapHelper.GetDefaultMapString on the client).
			game.Map = game.SideOf(me.Id).GameData;
			State.Games[game.Id] = game;
			me.GamesStarted++;
			return game;
		}

		static void StoreSetup(Game game, int userId, Call call)
		{
			Side side = game.SideOf(userId);
			side.TeamId = call.Int("teamId");
			side.GameData = call.Text("gameData") ?? "";
			side.TeamSetup = call.Text("teamSetup") ?? "[]";
			side.SetupTurnData = call.Text("turnData") ?? "";
			// turnData is the player's starting hand (GameController.CreateHandStringFromServerResponse).
			if (!string.IsNullOrEmpty(side.SetupTurnData))
				side.Hand = side.SetupTurnData;
		}

		// Both teams are in: the host moves first. A blitz host learns it through the push channel:
		// "ping" (200, the game) for an accepted challenge, "blitz" with gameCallback 1 for a random match.
		static void Start(Game game)
		{
			bool challenge = game.Phase == Phase.Invited;
			game.Phase = Phase.Active;
			game.GuestAccepted = true;
			game.Mover = game.Host;
			game.Revision++;
			Account guest = State.Find(game.Guest);
			if (guest != null)
				guest.GamesStarted++;
			if (game.Blitz && challenge)
				Push.Send(game.Host, "ping", View.Status(200).With(new Json { ["game"] = View.Reference(game, game.Host) }));
			else if (game.Blitz)
				Push.Send(game.Host, game.Quick ? "quickblitz" : "blitz", View.Reference(game, game.Host).With(new Json { ["gameCallback"] = 1 }));
		}

		/// <summary>Marks a change: new lobby cursors for both players, and a "lobby" push to the one who did not ask.</summary>
		static void Touch(Game game, int actor)
		{
			game.Updated = State.Now;
			foreach (int userId in new[] { game.Host, game.Guest })
			{
				Account user = State.Find(userId);
				if (user == null) continue;
				user.LobbyVersion = State.Tick();
				if (userId != actor)
					Push.Send(userId, "lobby", View.Lobby(user, false));
			}
		}

		static Json Challenge(Call call)
		{
			Account user = State.ByName((call.Text("username") ?? "").Trim());
			if (user == null || user == call.User)
				return View.Status(404, 0, "error_OpponentNotFound");
			return View.Status(200).With(new Json { ["toPlayer"] = View.User(user, call.User.Id) });
		}

		// The host withdraws a queued game or an invitation, the invited player declines, a player in a running game resigns.
		static Json Cancel(Call call)
		{
			Account me = call.User;
			Game game;
			if (!State.Games.TryGetValue(call.Int("gameId"), out game) || !game.Has(me.Id))
				return View.Status(404, 0, "error_GameNotFound");
			if (game.Phase == Phase.Queued || game.Phase == Phase.Invited)
				game.Phase = game.Host == me.Id ? Phase.Canceled : Phase.Declined;
			else if (game.Phase == Phase.Active)
				Finish(game, game.Other(me.Id));
			Touch(game, me.Id);
			return View.Lobby(me, false);
		}

		static Json Search(Call call)
		{
			string name = (call.Text("username") ?? "").Trim();
			if (name == "")
				return FriendList(call);
			List<Account> found = State.Accounts.Values.Where(a => a != call.User && a.Username != "" && a.Username.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0)
				.OrderBy(a => !string.Equals(a.Username, name, StringComparison.OrdinalIgnoreCase)).ThenBy(a => a.Id).ToList();
			if (found.Count == 0)
				return View.Status(500, 0, "error_OpponentNotFound");
			List<Json> list = found.Select(a => View.User(a, call.User.Id)).ToList();
			return View.Status(200).With(list[0]).With(new Json { ["list"] = list, ["us"] = list });
		}

		static Json FriendList(Call call)
		{
			int updatedAt = call.Int("updatedAt");
			if (updatedAt > 0 && updatedAt == call.User.FriendsVersion)
				return View.Status(304);
			return View.Friends(call.User);
		}

		static void FriendsChanged(Account me, Account other)
		{
			me.FriendsVersion = State.Tick();
			other.FriendsVersion = State.Tick();
			Push.Send(other.Id, "friend", View.Friends(other));
		}

		static Json AddFriend(Call call)
		{
			Account me = call.User, other = State.Find(call.Int("userId"));
			if (other == null || other == me)
				return View.Status(404, 0, "error_OpponentNotFound");
			Friendship relation = State.Relation(me.Id, other.Id);
			if (relation == null)
			{
				State.Friendships.Add(new Friendship { From = me.Id, To = other.Id });
				State.Notify(other, me.Username + " wants to be your friend");
			}
			else if (relation.To == me.Id)
				relation.Accepted = true;
			FriendsChanged(me, other);
			return View.Friends(me);
		}

		static Json AcceptFriend(Call call)
		{
			Account me = call.User, other = State.Find(call.Int("userId"));
			Friendship relation = other != null ? State.Relation(me.Id, other.Id) : null;
			if (relation == null || relation.To != me.Id)
				return View.Status(404, 0, "error_OpponentNotFound");
			relation.Accepted = true;
			FriendsChanged(me, other);
			return View.Friends(me);
		}

		// friend/decline, friend/remove, lobby/removefriend.
		static Json RemoveFriend(Call call)
		{
			Account me = call.User, other = State.Find(call.Int("userId"));
			Friendship relation = other != null ? State.Relation(me.Id, other.Id) : null;
			if (relation == null)
				return View.Status(404, 0, "error_OpponentNotFound");
			State.Friendships.Remove(relation);
			FriendsChanged(me, other);
			return View.Friends(me);
		}

		#endregion

		#region game and blitz

		static Game GameOf(Call call)
		{
			Game game;
			return State.Games.TryGetValue(call.Int("gameId"), out game) && game.Has(call.User.Id) ? game : null;
		}

		// game/index, the current-game poll (same path), blitz/confirm, blitz/actions.
		static Json GameIndex(Call call)
		{
			Game game = GameOf(call);
			if (game == null)
				return View.Status(404, 0, "error_GameNotFound");
			if (game.Phase == Phase.Queued || game.Phase == Phase.Invited)
				return View.Status(304);
			return View.Game(game, call.User.Id);
		}

		/// <summary>
		/// Stores the turn (map, hands, stats, extra cards); victory 0 passes the game to the other
		/// player (200), 1 or -1 ends it (206 with the whole game).
		/// </summary>
		static Json Submit(Call call)
		{
			Account me = call.User;
			Game game = GameOf(call);
			if (game == null)
				return View.Status(404, 0, "error_GameNotFound");
			if (game.Phase != Phase.Active || game.Mover != me.Id)
				return View.Status(406, 10262, "error_InvalidTurn");
			int opponent = game.Other(me.Id);
			Side mine = game.SideOf(me.Id), theirs = game.SideOf(opponent);
			game.Actions = call.Text("turnData") ?? game.Actions;
			mine.Hand = NonEmpty(call.Text("playerHand"), mine.Hand);
			theirs.Hand = NonEmpty(call.Text("opponentHand"), theirs.Hand);
			mine.Stats = NonEmpty(call.Text("playerStats"), mine.Stats);
			theirs.Stats = NonEmpty(call.Text("opponentStats"), theirs.Stats);
			mine.Extra = NonEmpty(call.Text("playerExtra"), mine.Extra);
			mine.Trophies = AddCounters(me, call.Text("playerCounters"), mine.Counters);
			game.Turn++;
			game.Revision++;
			int victory = call.Int("victory");
			if (victory != 0)
				Finish(game, victory > 0 ? me.Id : opponent);
			else
				game.Mover = opponent;
			Touch(game, me.Id);
			Push.Send(opponent, "game", View.Game(game, opponent));
			return View.Game(game, me.Id, victory != 0 ? 206 : 200);
		}

		static string NonEmpty(string value, string fallback) { return string.IsNullOrEmpty(value) ? fallback : value; }

		/// <summary>Ends a game: wins and losses, experience and gold from rewards.json, Elo for ranked games.</summary>
		static void Finish(Game game, int winner)
		{
			game.Phase = Phase.Finished;
			game.Winner = winner;
			game.FinishedAt = DateTime.UtcNow;
			Account host = State.Find(game.Host), guest = State.Find(game.Guest);
			if (host == null || guest == null) return;
			game.Unseen.Add(host.Id);
			game.Unseen.Add(guest.Id);
			double expected = 1 / (1 + Math.Pow(10, (guest.Elo - host.Elo) / 400.0));
			double score = winner == host.Id ? 1 : winner == guest.Id ? 0 : 0.5;
			int delta = game.Ranked ? (int)Math.Round(32 * (score - expected)) : 0;
			Reward(game, host, winner, delta);
			Reward(game, guest, winner, -delta);
			State.RanksVersion = State.Tick();
		}

		static void Reward(Game game, Account player, int winner, int eloDelta)
		{
			Outcome outcome = winner == 0 ? State.Rewards.Draw : winner == player.Id ? State.Rewards.Win : State.Rewards.Lose;
			if (winner == player.Id) player.Wins++;
			else if (winner == 0) player.Draws++;
			else player.Losses++;
			player.Counters["played"] = State.Counter(player, "played") + 1;
			if (winner == player.Id)
				player.Counters["won"] = State.Counter(player, "won") + 1;
			player.Elo += eloDelta;
			player.Experience += outcome.Exp;
			player.Balance += outcome.Gold;
			Side side = game.SideOf(player.Id);
			side.GoldReward = outcome.Gold;
			side.EloDelta = eloDelta;
			side.ExpDelta = outcome.Exp;
			CheckQuests(player);
			side.Trophies.AddRange(CheckAchievements(player));
			player.Version = State.Tick();
			player.ShopVersion = State.Tick();
			Push.Send(player.Id, "prefs", View.Preferences(player));
		}

		static Json CleanUpUnseen(Call call)
		{
			Game game = GameOf(call);
			if (game == null || !game.Unseen.Remove(call.User.Id))
				return View.Status(304);
			call.User.LobbyVersion = State.Tick();
			return View.Status(200);
		}

		static Game ActiveBlitz(Account me)
		{
			return View.GamesOf(me).FirstOrDefault(g => g.Blitz && (g.Phase == Phase.Queued || g.Phase == Phase.Invited || g.Phase == Phase.Active));
		}

		static Json BlitzIndex(Call call)
		{
			Game game = ActiveBlitz(call.User);
			Json blitz = game != null ? View.Reference(game, call.User.Id)
				: new Json { ["id"] = 0, ["gameId"] = 0, ["state"] = 0, ["status"] = 0, ["toPlayer"] = new Json { ["playerId"] = 0 } };
			return View.Status(200).With(new Json { ["blitz"] = blitz });
		}

		// The host withdraws a blitz game that has not started; the invited player's cancel declines it.
		static Json BlitzCancel(Call call)
		{
			// gameId 0: the player's own waiting blitz, whichever it is.
			Game game = call.Int("gameId") == 0 ? ActiveBlitz(call.User) : GameOf(call);
			if (game != null && game.Guest == call.User.Id && game.Phase == Phase.Invited)
				return BlitzReject(call);
			if (game == null || !game.Blitz || game.Host != call.User.Id || (game.Phase != Phase.Queued && game.Phase != Phase.Invited))
				return View.Status(404, 0, "error_GameNotFound");
			game.Phase = Phase.Canceled;
			if (game.Guest != 0)
				Push.Send(game.Guest, game.Quick ? "quickcancel" : "cancel", new Json { ["gameId"] = game.Id });
			Touch(game, call.User.Id);
			return View.Status(200);
		}

		static Json BlitzAccept(Call call)
		{
			Game game = GameOf(call);
			if (game == null || game.Guest != call.User.Id || game.Phase != Phase.Invited)
				return View.Status(404, 0, "error_GameNotFound");
			game.GuestAccepted = true;
			Touch(game, call.User.Id);
			return View.Status(200).With(new Json { ["game"] = View.Reference(game, call.User.Id) });
		}

		/// <summary>200 with the game once it runs, 304 while waiting, 206 when withdrawn, 406 when declined.</summary>
		static Json BlitzPing(Call call)
		{
			Game game = GameOf(call);
			if (game == null)
				return View.Status(404, 0, "error_GameNotFound");
			int status = game.Phase == Phase.Queued || game.Phase == Phase.Invited ? 304 : game.Phase == Phase.Canceled ? 206 : game.Phase == Phase.Declined ? 406 : 200;
			return View.Status(status).With(new Json { ["game"] = View.Reference(game, call.User.Id) });
		}

		// The invited player declines a blitz challenge; the host hears it as a "ping" with 406.
		static Json BlitzReject(Call call)
		{
			Game game = GameOf(call);
			if (game == null || game.Guest != call.User.Id || game.Phase != Phase.Invited)
				return View.Status(404, 0, "error_GameNotFound");
			game.Phase = Phase.Declined;
			Push.Send(game.Host, "ping", View.Status(406).With(new Json { ["game"] = View.Reference(game, game.Host) }));
			Touch(game, call.User.Id);
			return View.Status(200);
		}

		// api/: one blitz move, relayed to the opponent as "move".
		static Json Move(Call call)
		{
			Game game = GameOf(call);
			if (game == null || game.Phase != Phase.Active)
				return View.Status(404, 0, "error_GameNotFound");
			object action = View.Parse(call.Text("moveData"), new Json());
			Push.Send(game.Other(call.User.Id), "move", new Json
			{
				["g"] = game.Id, ["ct"] = call.Int("turnNumber"), ["mn"] = call.Int("moveNumber"), ["mv"] = action,
				["gameId"] = game.Id, ["turnNumber"] = call.Int("turnNumber"), ["actionNumber"] = call.Int("moveNumber"), ["gameAction"] = action,
			});
			return View.Status(200);
		}

		#endregion

		#region chat

		static Json SendMessage(Call call)
		{
			Game game = GameOf(call);
			string text = call.Text("message", "text", "m", "body");
			if (game == null || string.IsNullOrEmpty(text))
				return View.Status(404, 0, "error_GameNotFound");
			var line = new ChatLine { Id = State.NextLineId(), Author = call.User.Id, Time = State.Now, Text = text };
			game.Chat.Add(line);
			game.SideOf(call.User.Id).LastRead = line.Id;
			Push.Send(game.Other(call.User.Id), "chat", View.Chat(game, new[] { line }));
			return View.Chat(game, new[] { line });
		}

		// time: the last message id the reader has ("t" of the previous reply).
		static Json IndexMessages(Call call)
		{
			Game game = GameOf(call);
			if (game == null)
				return View.Status(404, 0, "error_GameNotFound");
			int after = call.Int("time");
			Side side = game.SideOf(call.User.Id);
			if (game.Chat.Count > 0)
				side.LastRead = Math.Max(side.LastRead, game.Chat[game.Chat.Count - 1].Id);
			return View.Chat(game, game.Chat.Where(l => l.Id > after));
		}

		static Json PingMessages(Call call)
		{
			Game game = GameOf(call);
			if (game == null)
				return View.Status(404, 0, "error_GameNotFound");
			int lastRead = game.SideOf(call.User.Id).LastRead;
			int unread = game.Chat.Count(l => l.Author != call.User.Id && l.Id > lastRead);
			var entry = new Json { ["s"] = "", ["g"] = game.Id.ToString(), ["cn"] = unread, ["indexGame"] = game.Id, ["countMessagesForCoPlayer"] = unread };
			var list = new List<Json> { entry };
			return View.Status(200).With(new Json { ["j"] = list, ["ping"] = list });
		}

		#endregion

		#region ranks, trophies, quests, missions, news

		static Json Scoreboard(Call call, string kind)
		{
			Account me = call.User;
			IEnumerable<Account> players = State.Accounts.Values;
			if (kind == "friends")
				players = players.Where(a => a == me || (State.Relation(me.Id, a.Id) != null && State.Relation(me.Id, a.Id).Accepted));
			DateTime weekAgo = DateTime.UtcNow.AddDays(-7);
			Func<Account, int> score = a => kind == "weekly"
				? State.Games.Values.Count(g => g.Phase == Phase.Finished && g.Winner == a.Id && g.FinishedAt >= weekAgo) : a.Elo;
			List<Account> ordered = players.OrderByDescending(score).ThenBy(a => a.Id).ToList();
			int offset = Math.Max(0, call.Int("offset")), limit = call.Int("limit") > 0 ? call.Int("limit") : 100;
			List<Json> list = ordered.Skip(offset).Take(limit).Select(a => View.Score(a, ordered.IndexOf(a) + 1, score(a))).ToList();
			Json mine = View.Score(me, ordered.IndexOf(me) + 1, score(me));
			return View.Status(200).With(new Json { ["ls"] = list, ["ur"] = mine, ["Scores"] = list, ["CurrentUserScore"] = mine });
		}

		static Json Ranks(Call call)
		{
			if (call.Int("updatedAt") == State.RanksVersion)
				return View.Status(304);
			int rank = State.Rank(call.User);
			return View.Status(200).With(new Json
			{
				["ls"] = State.Rewards.Ranks, ["z"] = State.RanksVersion, ["levelRanks"] = State.Rewards.Ranks, ["rank"] = rank, ["elo"] = call.User.Elo, ["updatedAt"] = State.RanksVersion,
			});
		}

		/// <summary>
		/// The client reports each counter's count so far (in a game: since the game began): the account's total
		/// grows by what a count rises over the one reported before (in the game, or outside a game the total
		/// itself). Returns the trophies this grants.
		/// </summary>
		static List<string> AddCounters(Account me, string countersJson, Dictionary<string, int> reported)
		{
			if (View.Parse(countersJson, null) is JsonObject counters)
				foreach (KeyValuePair<string, JsonNode> pair in counters)
				{
					int value, before = reported.GetValueOrDefault(pair.Key);
					if (pair.Value != null && int.TryParse(pair.Value.ToString(), out value) && value > before)
					{
						me.Counters[pair.Key] = State.Counter(me, pair.Key) + value - before;
						reported[pair.Key] = value;
					}
				}
			return CheckAchievements(me);
		}

		static List<string> CheckAchievements(Account me)
		{
			var granted = new List<string>();
			foreach (Achievement achievement in State.Rewards.Achievements)
				if (State.Counter(me, achievement.Counter) >= achievement.Goal && me.Trophies.Add(achievement.Code))
				{
					granted.Add(achievement.Code);
					me.Balance += achievement.Gold;
					me.Version = State.Tick();
				}
			return granted;
		}

		static Json Trophies(Call call)
		{
			Account me = call.User;
			List<Json> list = State.Rewards.Achievements.Select(a => new Json
			{
				["c"] = a.Code, ["tl"] = a.Title, ["st"] = me.Trophies.Contains(a.Code) ? 1 : 0, ["pg"] = Math.Min(State.Counter(me, a.Counter), a.Goal), ["b"] = a.Goal, ["rw"] = "{}",
				["code"] = a.Code, ["uid"] = a.Code, ["state"] = me.Trophies.Contains(a.Code) ? 1 : 0, ["Completed"] = me.Trophies.Contains(a.Code) ? 1 : 0,
				["progress"] = State.Counter(me, a.Counter), ["gold"] = a.Gold,
			}).ToList();
			return View.Status(200).With(new Json { ["a"] = list, ["z"] = me.Trophies.Count, ["trophies"] = list, ["Trophies"] = list });
		}

		// achievement/update/: counters as "playerCounters" JSON or as numeric fields.
		static Json UpdateAchievements(Call call)
		{
			Account me = call.User;
			int before = me.Trophies.Count;
			AddCounters(me, call.Text("playerCounters"), me.Counters);
			var loose = new JsonObject();
			foreach (KeyValuePair<string, string> field in call.Fields)
				if (field.Key.All(char.IsDigit) && int.TryParse(field.Value, out int value))
					loose[field.Key] = value;
			AddCounters(me, loose.ToJsonString(), me.Counters);
			if (me.Trophies.Count != before)
				Push.Send(me.Id, "prefs", View.Preferences(me));
			return View.Status(200).With(new Json { ["trophies"] = me.Trophies.ToList() });
		}

		static int QuestProgress(Account me, Quest quest)
		{
			DateTime today = DateTime.UtcNow.Date;
			return State.Games.Values.Count(g => g.Phase == Phase.Finished && g.FinishedAt >= today && g.Has(me.Id) && (quest.Counter != "won" || g.Winner == me.Id));
		}

		static void CheckQuests(Account me)
		{
			string day = DateTime.UtcNow.ToString("yyyyMMdd");
			foreach (Quest quest in State.Rewards.Quests)
				if (QuestProgress(me, quest) >= quest.Goal && me.QuestsDone.Add(day + ":" + quest.Id))
				{
					me.Balance += quest.Gold;
					me.Experience += quest.Exp;
					me.QuestsToTell.Add(QuestView(me, quest));
				}
		}

		/// <summary>A DailyQuest with the player's progress today.</summary>
		static Json QuestView(Account me, Quest q)
		{
			int progress = Math.Min(QuestProgress(me, q), q.Goal);
			return new Json
			{
				["i"] = q.Id, ["tl"] = q.Title, ["ds"] = q.Description, ["im"] = q.Image, ["pg"] = progress, ["b"] = q.Goal,
				["rw"] = new Json { ["bc"] = q.Gold, ["ex"] = q.Exp },
				["questId"] = q.Id, ["title"] = q.Title, ["name"] = q.Title, ["description"] = q.Description, ["icon"] = q.Image,
				["onToday"] = progress, ["currentPoints"] = progress,
				["gradeQuest"] = q.Goal, ["maxPoints"] = q.Goal, ["reward"] = new Json { ["balance"] = q.Gold, ["points"] = q.Exp },
			};
		}

		static Json Quests(Call call)
		{
			int day = int.Parse(DateTime.UtcNow.ToString("yyyyMMdd"));
			int secondsLeft = (int)(DateTime.UtcNow.Date.AddDays(1) - DateTime.UtcNow).TotalSeconds;
			List<Json> list = State.Rewards.Quests.Select(q => QuestView(call.User, q)).ToList();
			return View.Status(200).With(new Json
			{
				["dq"] = list, ["t"] = day, ["z"] = secondsLeft, ["quests"] = list, ["dailyQuests"] = list, ["updatedAt"] = day, ["expireTime"] = secondsLeft,
			});
		}

		// Public data: rewards per challenge id and star (rewards.json); code is the error number (0).
		static Json MissionRewards(Call call)
		{
			var list = State.Rewards.Challenges.Select(c => new Json
			{
				["UId"] = int.Parse(c.Key),
				["rewards"] = Enumerable.Range(1, 3).Select(star => c.Value.TryGetValue(star.ToString(), out Dictionary<string, int> r)
					? new Json { ["c"] = r.GetValueOrDefault("c"), ["e"] = r.GetValueOrDefault("e"), ["gold"] = r.GetValueOrDefault("c"), ["energy"] = r.GetValueOrDefault("e") }
					: new Json()).ToList(),
			}).ToList();
			Json reply = View.Status(200).With(new Json { ["rw"] = State.Rewards.Challenges, ["challenges"] = new Json { ["rewards"] = list } });
			reply["code"] = 0;
			return reply;
		}

		/// <summary>Campaign progress {"challengeId":"stars"}: the higher stars win; the older [ids] form counts as 3 stars each.</summary>
		static JsonObject Campaign(string json)
		{
			object parsed = View.Parse(json, null);
			var campaign = new JsonObject();
			if (parsed is JsonObject map)
				foreach (KeyValuePair<string, JsonNode> pair in map)
					campaign[pair.Key] = pair.Value != null ? pair.Value.ToString() : "0";
			else if (parsed is JsonArray ids)
				foreach (JsonNode id in ids)
					campaign[id.ToString()] = "3";
			return campaign;
		}

		static int Stars(JsonObject campaign, string id)
		{
			int stars;
			return campaign[id] != null && int.TryParse(campaign[id].ToString(), out stars) ? stars : 0;
		}

		static string MergeCampaign(string current, string incoming)
		{
			JsonObject merged = Campaign(current), more = Campaign(incoming);
			foreach (string id in more.Select(pair => pair.Key).ToList())
				if (merged[id] == null || Stars(more, id) > Stars(merged, id))
					merged[id] = Stars(more, id).ToString();
			return merged.ToJsonString();
		}

		/// <summary>
		/// Merges a campaign report {"challengeId":"stars"} into the account's and pays, from rewards.json, what it
		/// newly reaches: each star not yet paid, and "0" (a chest's claim) when the challenge is first reported.
		/// </summary>
		static int[] PayCampaign(Account me, string report)
		{
			JsonObject before = Campaign(me.Campaign), done = Campaign(report);
			int gold = 0, energy = 0;
			foreach (string id in done.Select(pair => pair.Key))
			{
				Dictionary<string, Dictionary<string, int>> rewards;
				if (State.Rewards.Challenges.TryGetValue(id, out rewards))
					for (int star = before[id] != null ? Stars(before, id) + 1 : 0; star <= Math.Min(Stars(done, id), 3); star++)
						if (rewards.TryGetValue(star.ToString(), out Dictionary<string, int> reward))
						{
							gold += reward.GetValueOrDefault("c");
							energy += reward.GetValueOrDefault("e");
						}
			}
			me.Campaign = MergeCampaign(me.Campaign, report);
			me.Balance += gold;
			me.Version = State.Tick();
			if (gold > 0)
				Push.Send(me.Id, "prefs", View.Preferences(me));
			return new[] { gold, energy };
		}

		// A claimed chest (status 0) or a mission's stars.
		static Json MissionComplete(Call call)
		{
			Account me = call.User;
			int[] paid = PayCampaign(me, call.Text("compaign"));
			return View.Status(200).With(new Json
			{
				["bc"] = paid[0], ["ex"] = paid[1], ["rw"] = new List<Json>(), ["coins"] = paid[0], ["cards"] = new List<Json>(), ["balance"] = me.Balance, ["compaign"] = me.Campaign,
			});
		}

		// A news item the player has read (Request.CloseNews): it is not listed again.
		static Json CloseNews(Call call)
		{
			call.User.Notices.RemoveAll(n => n.Id == call.Int("id"));
			return View.Status(200);
		}

		static Json News(Call call)
		{
			List<Json> list = View.News(call.User);
			return View.Status(200).With(new Json { ["ms"] = list, ["news"] = list });
		}

		// ws: where the push channel is; the host is the client's own XMPP host, which GAME_HOSTS maps here.
		static Json SocketConfig(Call call)
		{
			const string host = "xmpp.chatserver.example";
			return View.Status(200).With(new Json
			{
				["server_name"] = host, ["server_ip"] = host, ["port"] = 443, ["secure_port"] = 443, ["host"] = host, ["sv"] = "1", ["it"] = 443, ["policy"] = 443,
				["socketURL"] = "wss://" + host + ":443/ws", ["path"] = "/ws",
			});
		}

		static Json ReportError(Call call)
		{
			string report;
			try { report = Encoding.UTF8.GetString(Convert.FromBase64String(call.Text("data") ?? "")); }
			catch (FormatException) { report = call.Text("data"); }
			State.Reports.Add(report);
			Console.WriteLine("report/error: " + (report ?? "").Split('\n')[0]);
			return View.Status(200);
		}

		#endregion

		#region shop

		static Json ShopIndex(Call call) { return View.Shop(call.User); }

		static Json ShopPing(Call call)
		{
			int current = call.User != null ? call.User.ShopVersion : State.Catalogue.UpdatedAt;
			return call.Int("updatedAt") == current ? View.Shop(call.User, 304) : View.Shop(call.User);
		}

		static Json ShopCards(Call call)
		{
			Json reply = View.Shop(call.User);
			reply["allowedExtraCardsQuantity"] = call.Flag("quick") ? State.Catalogue.QuickExtraCards : State.Catalogue.AllowedExtraCards;
			return reply;
		}

		/// <summary>A purchase with coins: the catalogue price times qty leaves the balance, the product enters the inventory.</summary>
		static Json Purchase(Call call)
		{
			Account me = call.User;
			Product product = State.Product(call.Text("sku") ?? "");
			int qty = Math.Max(1, call.Int("qty"));
			string txnId = call.Text("txnId");
			if (product == null)
				return View.Shop(me, 404, 0, "error_ProductNotFound");
			if (product.Price <= 0)
				return View.Shop(me, 403, 0, "error_PurchaseNotVerified");
			if (!product.Consumable && (State.Owned(me, product) > 0 || product.Default > 0))
				return View.Shop(me, 409, 0, "const_YouAlreadyOwnThis");
			if (!string.IsNullOrEmpty(txnId) && me.Transactions.Contains(txnId))
				return View.Shop(me, 409, 0, "const_YouAlreadyOwnThis");
			int cost = product.Price * qty;
			if (me.Balance < cost)
				return View.Shop(me, 406, 0, "error_NoCoinsPurchase");
			if (!string.IsNullOrEmpty(txnId))
				me.Transactions.Add(txnId);
			me.Balance -= cost;
			List<string> opened = new List<string>();
			if (product.Type == "balance")
				me.Balance += product.Amount * qty;
			else if (product.Type == "booster")
			{
				// A booster opens at once into cards drawn from the catalogue (Amount a pack, else 3).
				List<Product> cards = State.Catalogue.Products.Where(p => p.Type == "card").ToList();
				for (int i = 0; i < (product.Amount > 0 ? product.Amount : 3) * qty; i++)
					opened.Add(cards[Random.Shared.Next(cards.Count)].Sku);
				foreach (string sku in opened)
					State.Give(me, sku, 1);
			}
			else
				State.Give(me, product.Sku, product.Consumable ? qty : 1);
			me.ShopVersion = State.Tick();
			Json reply = View.Shop(me);
			if (opened.Count > 0)
				reply["awardBoosters"] = opened;
			reply["rewardProduct"] = product.Sku;
			reply["rewardAmount"] = qty;
			return reply;
		}

		// Store receipts (Google Play order and consume, Steam finalize) cannot be verified here: refused.
		static Json UnverifiedReceipt(Call call)
		{
			return View.Shop(call.User, 403, 0, "error_PurchaseNotVerified");
		}

		// No Steam client runs, so no Steam transaction can start.
		static Json SteamInit(Call call)
		{
			return View.Shop(call.User, 500, 0, "error_SteamNotAvailable");
		}

		/// <summary>products = JSON array of owned card skus (or names); they are used up for the first catalogue card not among them.</summary>
		static Json Craft(Call call)
		{
			Account me = call.User;
			List<Product> parts = (View.Parse(call.Text("products"), null) as JsonArray ?? new JsonArray())
				.Select(node => State.Product(node != null ? node.ToString() : "")).ToList();
			bool owned = parts.Count > 0 && parts.All(p => p != null && p.Type == "card") && parts.GroupBy(p => p.Sku).All(group => State.Owned(me, group.First()) >= group.Count());
			Product result = owned ? State.Catalogue.Products.FirstOrDefault(p => p.Type == "card" && !parts.Contains(p)) : null;
			if (result == null)
				return View.Status(406, 40101, "error_CraftFailed");
			foreach (Product part in parts)
				State.Give(me, part.Sku, -1);
			State.Give(me, result.Sku, 1);
			List<Json> summary = View.Summary(me);
			return View.Status(200).With(new Json { ["k"] = result.Sku, ["sm"] = summary, ["card"] = result.Sku, ["summary"] = summary });
		}

		/// <summary>spin 0: whether today's spin is left; spin 1: spends it on the prize rewards.json names for this turn of the wheel.</summary>
		static Json Wheel(Call call)
		{
			Account me = call.User;
			bool available = me.LastSpin.Date < DateTime.UtcNow.Date;
			if (!call.Flag("spin"))
				return View.Status(200).With(new Json { ["wi"] = available ? 1 : 0, ["sc"] = me.Spins, ["rw"] = "{}", ["data"] = "{}", ["available"] = available, ["balance"] = me.Balance });
			if (!available)
				return View.Status(406, 0, "error_WheelNotAvailable").With(new Json { ["rw"] = "{}", ["data"] = "{}", ["wi"] = 0 });
			int index = (me.Id + me.Spins) % State.Rewards.Wheel.Count;
			Prize prize = State.Rewards.Wheel[index];
			me.LastSpin = DateTime.UtcNow;
			me.Spins++;
			me.Balance += prize.Gold;
			if (!string.IsNullOrEmpty(prize.Sku))
				State.Give(me, prize.Sku, 1);
			me.Version = State.Tick();
			var pending = new Json();
			if (!string.IsNullOrEmpty(prize.Sku) && State.Product(prize.Sku) != null)
				pending[prize.Sku] = State.Product(prize.Sku).Id;
			string won = JsonSerializer.Serialize(new Json { ["bc"] = prize.Gold, ["bv"] = 0, ["pd"] = pending });
			return View.Status(200).With(new Json
			{
				["wi"] = index, ["sc"] = me.Spins, ["bv"] = 0, ["rw"] = won, ["data"] = won, ["wc"] = new List<string>(),
				["prize"] = index, ["gold"] = prize.Gold, ["sku"] = prize.Sku ?? "", ["balance"] = me.Balance,
			});
		}

		// Tapjoy credits cannot be verified here: nothing is added.
		static Json Tapjoy(Call call)
		{
			return View.Status(200).With(new Json { ["gold"] = call.User.Balance });
		}

		#endregion
	}
}
