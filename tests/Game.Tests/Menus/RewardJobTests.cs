using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using StandInPlayer;
using UnityEngine;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	// J19 through the Player's main scene and the server stand-in: a second device joins the player's
	// queued online games and resigns them; each finished game's reward reaches the player by the server's
	// push, the coins at once and, at the second win, the level-up popup on the top bar.
	public class RewardJobTests
	{
		static string Post(HttpClient http, string path, Dictionary<string, string> fields)
		{
			return http.PostAsync(path, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
		}

		[Fact]
		public void WonOnlineGamesPayCoinsAndRaiseTheLevel()
		{
			using (Play play = new Play(true))
			{
				play.MainMenu();
				Menu.SignUp("kim");
				int balance = PlayerPrefsExt.GetInt("balance");
				string host = Environment.GetEnvironmentVariable("GAME_HOSTS").Split(',')[0].Split('=')[1];
				using (HttpClient http = new HttpClient { BaseAddress = new Uri(host + "/public/") })
				{
					string token = JsonDocument.Parse(Post(http, "user/signup", new Dictionary<string, string> { ["email"] = "rex@example.com", ["password"] = "secret" }))
						.RootElement.GetProperty("authtoken").GetString();
					for (int won = 1; won <= 2; won++)
					{
						Program.Tap("send GUI SM_ShowSetupForm");
						PlayerLoop.RunSeconds(2f);
						Menu.PlayWithTheFreeTeam();
						PopupStack.Instance.CloseAll();
						string game = JsonDocument.Parse(Post(http, "lobby/setup", new Dictionary<string, string> { ["authtoken"] = token, ["teamId"] = TeamsConfig.Instance.teams[0].Id.ToString() }))
							.RootElement.GetProperty("gameId").ToString();
						PlayerLoop.RunSeconds(1f);
						Post(http, "lobby/cancel", new Dictionary<string, string> { ["authtoken"] = token, ["gameId"] = game });
						if (won == 1)
						{
							Assert.True(PlayerLoop.RunUntil(() => PlayerPrefsExt.GetInt("balance") > balance, 10f));
							Assert.Null(GameObject.Find("LevelUp(Clone)"));
						}
					}
				}
				Assert.True(PlayerLoop.RunUntil(() => GameObject.Find("LevelUp(Clone)") != null, 10f));
				Assert.Equal("2", GameObject.Find("LevelUp(Clone)").GetComponent<LevelUpPopup>().levelLabel.text);
			}
		}
	}
}
