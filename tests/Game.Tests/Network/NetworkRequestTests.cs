using System;
using System.Collections;
using UnityEngine.Internal;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The request and response rules the online jobs rest on: Request sends through the engine's WWW to
	/// the server stand-in (started here on 127.0.0.1, reached through GAME_HOSTS), a reply's status
	/// takes the success or the failure path, and the response classes read what the server sends.
	/// </summary>
	public class NetworkRequestTests : IDisposable
	{
		readonly Play play = new Play(true);

		public void Dispose()
		{
			play.Dispose();
		}

		// Posts one request with the fields given and runs frames until a callback has run.
		static T Post<T>(string path, out Request failed, params object[] fields) where T : class, new()
		{
			Request request = NetworkController.Instance.CreateRequest();
			for (int i = 0; i < fields.Length; i += 2)
				request.SetField((string)fields[i], fields[i + 1]);
			T reply = null;
			Request failure = null;
			bool done = false;
			request.Post<T>(NetworkController.BASE_URL + path, r => { reply = r; done = true; }, r => { failure = r; done = true; });
			// Done requests remove themselves, so a Request compares equal to null afterwards: test the flag.
			Assert.True(PlayerLoop.RunUntil(() => done, 30f));
			failed = failure;
			return reply;
		}

		static AuthResponse SignUp(string email)
		{
			Request failed;
			AuthResponse reply = Post<AuthResponse>(NetworkController.METHOD_SIGNUP, out failed, "email", email, "password", "secret");
			PlayerPrefsExt.SetString("authtoken", reply.authToken);
			return reply;
		}

		[Fact]
		public void AnErrorStatusInTheBodyTakesTheSuccessPath()
		{
			Request failed;
			AuthResponse reply = Post<AuthResponse>(NetworkController.METHOD_LOGIN, out failed, "email", "nobody@example.com", "password", "wrong");

			Assert.Null((object)failed);
			Assert.Equal(403, reply.Code);
			Assert.Equal(10148, reply.errorCode);
			Assert.Equal("error_IncorrectEmailPassword", reply.Message);
			Assert.NotNull((object)reply.request);
		}

		[Fact]
		public void AnHttpErrorTakesTheFailurePath()
		{
			Request failed;
			CommonResponse reply = Post<CommonResponse>("no/such/path", out failed);

			Assert.Null(reply);
			Assert.NotNull((object)failed);
		}

		[Fact]
		public void ASessionCallCarriesTheStoredToken()
		{
			Request failed;
			LobbyResponse before = Post<LobbyResponse>(NetworkController.METHOD_LOBBY, out failed);
			SignUp("token@example.com");
			LobbyResponse after = Post<LobbyResponse>(NetworkController.METHOD_LOBBY, out failed);

			Assert.Equal(401, before.Code);
			Assert.Equal(200, after.Code);
		}

		[Fact]
		public void LobbyResponseReadsTheGamesOfThePlayer()
		{
			SignUp("lobby@example.com");
			Request failed;
			LobbyResponse setup = Post<LobbyResponse>(NetworkController.METHOD_SETUP, out failed, "teamId", 1, "teamSetup", "[]", "turnData", "{}", "is_blitz", 1);
			LobbyResponse lobby = Post<LobbyResponse>(NetworkController.METHOD_LOBBY, out failed);

			Assert.Equal(200, setup.Code);
			Assert.True(lobby.isComplexUpdate);
			GameReference game = Assert.Single(lobby.games);
			Assert.Equal(setup.g, game.gameId);
			Assert.Equal((int)Constants.GameStatus.WAITING_FOR_OPPONENT, game.status);
			Assert.Equal(1, game.challengeType);
		}

		[Fact]
		public void CommonResponseJoinsTheHandlersNamesToTheShortKeys()
		{
			CommonResponse reply = new CommonResponse();
			reply.FromJson(new Hashtable { { "c", 406 }, { "e", 10262 }, { "m", "text" } });

			Assert.Equal(new[] { 406, 406, 406 }, new[] { reply.Code, reply.Code, reply.code });
			Assert.Equal(new[] { 10262, 10262 }, new[] { reply.errorCode, reply.errorCode });
			Assert.Equal("error_InvalidTurn", reply.Message);
		}
	}
}
