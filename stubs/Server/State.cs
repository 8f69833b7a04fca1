// Stand-in for the game's server (its data): accounts, tokens, games, friendships, chat and the data files, in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace StandInServer
{
	public enum Phase { Queued, Invited, Active, Finished, Canceled, Declined }

	public class Account
	{
		public int Id;
		public string Email, Password, Username = "";
		public int Balance, AvatarId, ColorHost, ColorGuest, Elo = 1000, Wins, Losses, Draws, Experience, GamesStarted;
		public string Campaign = "{}", TutorialProgress = "[]";
		// Cursors the client sends back as updatedAt: preferences, lobby, friends, shop.
		public int Version, LobbyVersion, FriendsVersion, ShopVersion;
		public Dictionary<string, int> Inventory = new Dictionary<string, int>();
		public Dictionary<string, int> Counters = new Dictionary<string, int>();
		public HashSet<string> Trophies = new HashSet<string>();
		public HashSet<string> Transactions = new HashSet<string>();
		public HashSet<string> QuestsDone = new HashSet<string>();
		// Quests done that the client has not been told of yet (its next reply carries them as "dn").
		public List<Dictionary<string, object>> QuestsToTell = new List<Dictionary<string, object>>();
		public List<Notice> Notices = new List<Notice>();
		public DateTime LastSpin = DateTime.MinValue;
		public int Spins, PendingMerge;
	}

	public class Side
	{
		public const string EmptyHand = "{\"d\":{\"c\":[]}}";
		public int TeamId, LastRead, GoldReward, EloDelta, ExpDelta;
		public string GameData = "", TeamSetup = "[]", SetupTurnData = "", Hand = EmptyHand, Stats = "{}", Extra = "[]";
		// The achievement counters the player reported in this game, and the trophies the player's last turn granted.
		public Dictionary<string, int> Counters = new Dictionary<string, int>();
		public List<string> Trophies = new List<string>();
	}

	public class Game
	{
		public int Id, Host, Guest, Mover, Winner, Turn = 1, Revision = 1;
		public Phase Phase;
		public bool Blitz, Quick, Ranked, GuestAccepted;
		public long Created, Updated;
		public DateTime FinishedAt;
		public string Map = "", Actions = "";
		public Dictionary<int, Side> Sides = new Dictionary<int, Side>();
		public HashSet<int> Unseen = new HashSet<int>();
		public List<ChatLine> Chat = new List<ChatLine>();

		public bool Has(int userId) { return userId != 0 && (userId == Host || userId == Guest); }
		public int Other(int userId) { return userId == Host ? Guest : Host; }
		public Side SideOf(int userId)
		{
			Side side;
			if (!Sides.TryGetValue(userId, out side))
				Sides[userId] = side = new Side();
			return side;
		}
	}

	public class ChatLine { public int Id, Author; public long Time; public string Text; }
	public class Friendship { public int From, To; public bool Accepted; }
	// A notice is shown for a day after it is made.
	public class Notice { public const long Lifetime = 86400; public int Id; public long Time; public string Text; }

	// data/products.json
	public class Product { public int Id, Price, Amount, Default; public string Sku, Name, Type, Rarity; public double Money; public bool Consumable; }
	public class Catalogue { public int UpdatedAt, StartBalance, AllowedExtraCards, QuickExtraCards, ExtraCardsPerTurn; public List<Product> Products; }

	// data/rewards.json
	public class Outcome { public int Gold, Exp; }
	public class Prize { public int Gold; public string Sku; }
	public class Quest { public int Id, Goal, Gold, Exp; public string Title, Description, Image, Counter; }
	public class Achievement { public string Code, Title, Counter; public int Goal, Gold; }
	public class Rewards
	{
		public int TurnTime, BlitzTurnTime;
		public Outcome Win, Lose, Draw;
		public List<int> Ranks;
		public Dictionary<string, Dictionary<string, Dictionary<string, int>>> Challenges;
		public List<Prize> Wheel;
		public List<Quest> Quests;
		public List<Achievement> Achievements;
	}

	public static class State
	{
		// Every request and push runs under this lock.
		public static readonly object Gate = new object();
		public static Catalogue Catalogue;
		public static Rewards Rewards;
		public static Dictionary<int, Account> Accounts;
		public static Dictionary<string, int> Tokens;
		public static Dictionary<int, Game> Games;
		public static List<Friendship> Friendships;
		public static List<string> Reports;
		public static int RanksVersion;
		// The game's current version, sent with every reply ("v"): GAME_APP_VERSION, else 1.0.
		public static string AppVersion;
		static int clock, nextAccount, nextGame, nextLine, nextNotice;

		public static void Load(string folder)
		{
			var options = new JsonSerializerOptions { IncludeFields = true, PropertyNameCaseInsensitive = true };
			lock (Gate)
			{
				Catalogue = JsonSerializer.Deserialize<Catalogue>(File.ReadAllText(Path.Combine(folder, "products.json")), options);
				Rewards = JsonSerializer.Deserialize<Rewards>(File.ReadAllText(Path.Combine(folder, "rewards.json")), options);
				Accounts = new Dictionary<int, Account>();
				Tokens = new Dictionary<string, int>();
				Games = new Dictionary<int, Game>();
				Friendships = new List<Friendship>();
				Reports = new List<string>();
				AppVersion = Environment.GetEnvironmentVariable("GAME_APP_VERSION") ?? "1.0";
				clock = Catalogue.UpdatedAt;
				RanksVersion = Tick();
			}
		}

		public static int Tick() { return ++clock; }
		public static long Now { get { return DateTimeOffset.UtcNow.ToUnixTimeSeconds(); } }
		public static int NextGameId() { return ++nextGame; }
		public static int NextLineId() { return ++nextLine; }

		public static Account AddAccount(string email, string password)
		{
			var account = new Account { Id = ++nextAccount, Email = email, Password = password, Balance = Catalogue.StartBalance };
			account.Version = account.LobbyVersion = account.FriendsVersion = account.ShopVersion = Tick();
			Accounts[account.Id] = account;
			return account;
		}

		public static string NewToken(Account account)
		{
			string token = Guid.NewGuid().ToString("N");
			Tokens[token] = account.Id;
			return token;
		}

		public static Account ByToken(string token)
		{
			int id;
			return token != null && Tokens.TryGetValue(token, out id) ? Find(id) : null;
		}

		public static Account Find(int id)
		{
			Account account;
			return Accounts.TryGetValue(id, out account) ? account : null;
		}

		public static Account ByName(string name)
		{
			return Accounts.Values.FirstOrDefault(a => a.Username != "" && string.Equals(a.Username, name, StringComparison.OrdinalIgnoreCase));
		}

		public static Product Product(string skuOrName)
		{
			return Catalogue.Products.FirstOrDefault(p => string.Equals(p.Sku, skuOrName, StringComparison.OrdinalIgnoreCase)
				|| (p.Name != null && string.Equals(p.Name, skuOrName, StringComparison.OrdinalIgnoreCase)));
		}

		public static int Owned(Account account, Product product)
		{
			int count;
			return account != null && account.Inventory.TryGetValue(product.Sku, out count) ? count : 0;
		}

		public static void Give(Account account, string sku, int count)
		{
			account.Inventory[sku] = Owned(account, Product(sku) ?? new Product { Sku = sku }) + count;
			if (account.Inventory[sku] <= 0)
				account.Inventory.Remove(sku);
			account.ShopVersion = Tick();
		}

		public static int Level(Account account) { return 1 + account.Experience / 100; }
		public static int Rank(Account account) { return Rewards.Ranks.Count(r => account.Elo >= r); }

		public static Friendship Relation(int a, int b)
		{
			return Friendships.FirstOrDefault(f => (f.From == a && f.To == b) || (f.From == b && f.To == a));
		}

		public static void Notify(Account account, string text)
		{
			account.Notices.Add(new Notice { Id = ++nextNotice, Time = Now, Text = text });
		}

		public static int Counter(Account account, string key)
		{
			int value;
			return account.Counters.TryGetValue(key, out value) ? value : 0;
		}
	}
}
