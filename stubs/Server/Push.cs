// Stand-in for the game's XMPP push channel: a WebSocket at /ws carrying the bodies of the XMPP chat messages.
//
// Protocol (text frames, UTF-8), which the agsXMPP replacement in stubs/Plugins speaks:
//   client -> server, first frame:  login <userId> <token>     token = the one user/signup, user/login or user/relogin returned
//   server -> client:               ok                         or "error <reason>", then the socket closes
//   server -> client, from then on: <verb> <json>              one chat message body (XMPP type chat), e.g.
//       blitz|quickblitz <GameReference>   ping <BlitzIndexResponse>   cancel|quickcancel {...}   game <GameResponse>
//       lobby <LobbyResponse>   chat <IndexResponse>   friend <PreferencesResponse>   prefs <PreferencesResponse>
//       move <MoveBlitzResponce>   notify <gameId>|<userId>|<event> (relayed as the sender wrote it, not JSON)
//   client -> server:               to <userId> <body>         a chat message to that user; bodies "notify <gameId>|..."
//                                                              are relayed when both users play game <gameId>
//   Any other client frame (presence, keep-alive) is ignored. The server never sends "shop": no store purchase is verified here.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Channels;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Http;

namespace StandInServer
{
	public static class Push
	{
		class Connection
		{
			public int UserId;
			public Channel<string> Outbox = Channel.CreateUnbounded<string>();
		}

		// Guarded by State.Gate.
		static readonly List<Connection> connections = new List<Connection>();

		/// <summary>Queues "verb payload" for every open connection of the user (call under State.Gate).</summary>
		public static void Send(int userId, string verb, object payload)
		{
			string text = verb + " " + (payload as string ?? JsonSerializer.Serialize(payload));
			foreach (Connection connection in connections.Where(c => c.UserId == userId))
				connection.Outbox.Writer.TryWrite(text);
		}

		public static async Task Accept(HttpContext context)
		{
			if (!context.WebSockets.IsWebSocketRequest)
			{
				context.Response.StatusCode = 400;
				return;
			}
			using (WebSocket socket = await context.WebSockets.AcceptWebSocketAsync())
			{
				string[] login = ((await Receive(socket)) ?? "").Split(' ');
				var connection = new Connection();
				lock (State.Gate)
				{
					Account account = login.Length == 3 && login[0] == "login" ? State.ByToken(login[2]) : null;
					if (account != null && account.Id.ToString() == login[1])
					{
						connection.UserId = account.Id;
						connections.Add(connection);
					}
				}
				if (connection.UserId == 0)
				{
					await SendText(socket, "error login");
					await socket.CloseAsync(WebSocketCloseStatus.PolicyViolation, "login", CancellationToken.None);
					return;
				}
				await SendText(socket, "ok");
				Task writer = Write(socket, connection);
				try
				{
					string text;
					while ((text = await Receive(socket)) != null)
						Relay(connection, text);
				}
				catch (WebSocketException) { }
				finally
				{
					lock (State.Gate)
						connections.Remove(connection);
					connection.Outbox.Writer.TryComplete();
				}
				try
				{
					await writer;
					if (socket.State == WebSocketState.CloseReceived)
						await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
				}
				catch (WebSocketException) { }
			}
		}

		static void Relay(Connection from, string text)
		{
			string[] parts = text.Split(' ', 3);
			int to, gameId;
			if (parts.Length < 3 || parts[0] != "to" || !int.TryParse(parts[1], out to) || !parts[2].StartsWith("notify "))
				return;
			if (!int.TryParse(parts[2].Substring(7).Split('|')[0].Trim(), out gameId))
				return;
			lock (State.Gate)
			{
				Game game;
				if (State.Games.TryGetValue(gameId, out game) && game.Has(from.UserId) && game.Other(from.UserId) == to)
					Send(to, "notify", parts[2].Substring(7));
			}
		}

		static async Task Write(WebSocket socket, Connection connection)
		{
			try
			{
				await foreach (string text in connection.Outbox.Reader.ReadAllAsync())
					await SendText(socket, text);
			}
			catch (WebSocketException) { }
		}

		static Task SendText(WebSocket socket, string text)
		{
			return socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
		}

		/// <summary>The next text message, or null once the client closes.</summary>
		static async Task<string> Receive(WebSocket socket)
		{
			var buffer = new byte[4096];
			var bytes = new System.IO.MemoryStream();
			while (true)
			{
				WebSocketReceiveResult result = await socket.ReceiveAsync(buffer, CancellationToken.None);
				if (result.MessageType == WebSocketMessageType.Close)
					return null;
				bytes.Write(buffer, 0, result.Count);
				if (result.EndOfMessage)
					return Encoding.UTF8.GetString(bytes.ToArray());
			}
		}
	}
}
