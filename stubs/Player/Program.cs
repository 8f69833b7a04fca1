// Stand-in for the Unity player: starts the server stand-in (unless GAME_HOSTS already points elsewhere on
// this machine), builds the first scene, runs frames on the engine's clock and reads the user's taps as
// typed lines on standard input (the device stand-in):
//   send PATH METHOD [ARG]   what a button's message does: SendMessage(METHOD[, ARG]) on the object at PATH (true/false: a toggle's state)
//   click PATH               a tap on the object at PATH (press, release, OnClick, as the UI camera delivers it)
//   type PATH TEXT           types TEXT into the input field at PATH
//   wait SECONDS             runs the game for SECONDS of simulated time
//   screen                   prints the active objects and the texts their labels draw (the renderer stand-in)
//   quit
using System;
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.Internal;

namespace StandInPlayer
{
	public static class Program
	{
		/// <summary>Simulated seconds the game runs after each tap.</summary>
		const float SettleSeconds = 0.5f;

		public static int Main(string[] args)
		{
			WebApplication server = null;
			if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_HOSTS")))
			{
				int port = FreePort();
				server = StandInServer.Program.Start(port);
				Environment.SetEnvironmentVariable("GAME_HOSTS", Hosts(port));
			}
			Scenes.Start();
			PlayerLoop.RunSeconds(SettleSeconds);
			string line;
			while (!PlayerLoop.QuitRequested && (line = Console.ReadLine()) != null)
			{
				if (line.Trim() == "quit") { break; }
				try { Tap(line); }
				catch (Exception e) { Console.WriteLine("! " + e.Message); }
			}
			if (server != null) { server.DisposeAsync().AsTask().Wait(); }
			return 0;
		}

		/// <summary>The GAME_HOSTS value that points the client's hosts at a server on this machine.</summary>
		public static string Hosts(int port)
		{
			string local = "http://127.0.0.1:" + port;
			return "api.server.example=" + local + ",xmpp.chatserver.example=" + local + ",bundles.example=" + local;
		}

		public static int FreePort()
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			return port;
		}

		/// <summary>Runs one typed line, then lets the game run on.</summary>
		public static void Tap(string line)
		{
			// A path with spaces in it is written in double quotes: click "Grid/Hex - (2, 3)".
			string[] words = line.Trim().StartsWith("click \"") || line.Trim().StartsWith("send \"") || line.Trim().StartsWith("type \"")
				? QuotedPath(line.Trim())
				: line.Trim().Split(new[] { ' ' }, 3, StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0) { return; }
			switch (words[0])
			{
				case "send":
					string[] message = words[2].Split(new[] { ' ' }, 2);
					if (message.Length > 1) { Find(words[1]).SendMessage(message[0], message[1] == "true" || message[1] == "false" ? (object)(message[1] == "true") : message[1]); }
					else { Find(words[1]).SendMessage(message[0]); }
					break;
				case "click":
					UICamera.Click(Find(words[1]));
					break;
				case "type":
					Find(words[1]).GetComponent<UIInput>().Insert(words.Length > 2 ? words[2] : string.Empty);
					break;
				case "wait":
					PlayerLoop.RunSeconds(float.Parse(words[1], CultureInfo.InvariantCulture));
					return;
				case "screen":
					Console.Write(Screen());
					return;
				default:
					throw new ArgumentException("unknown tap: " + words[0]);
			}
			PlayerLoop.RunSeconds(SettleSeconds);
		}

		static string[] QuotedPath(string line)
		{
			int open = line.IndexOf('"'), close = line.IndexOf('"', open + 1);
			string rest = line.Substring(close + 1).Trim();
			string path = line.Substring(open + 1, close - open - 1);
			return rest.Length > 0 ? new[] { line.Substring(0, open).Trim(), path, rest } : new[] { line.Substring(0, open).Trim(), path };
		}

		/// <summary>The active object at a path such as "GUI/viewLogin/Submit" (the first object of that name, path or not);
		/// a segment NAME#N is the Nth (1-based) child named NAME, in the order `screen` lists them.</summary>
		public static GameObject Find(string path)
		{
			int hash = path.IndexOf('#'), cut = hash < 0 ? -1 : path.LastIndexOf('/', hash);
			GameObject found = GameObject.Find(hash < 0 ? path : path.Substring(0, Math.Max(cut, 0)));
			if (hash >= 0 && found != null)
			{
				Transform t = found.transform;
				foreach (string part in path.Substring(cut + 1).Split('/'))
				{
					string[] named = part.Split('#');
					int n = named.Length > 1 ? int.Parse(named[1]) : 1;
					Transform next = null;
					for (int i = 0; i < t.childCount && next == null; i++)
					{
						if (t.GetChild(i).name == named[0] && --n == 0) { next = t.GetChild(i); }
					}
					if ((t = next) == null) { break; }
				}
				found = t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			if (found == null) { throw new ArgumentException("no active object at " + path); }
			return found;
		}

		/// <summary>The active objects, one a line, indented by depth, with the text their labels draw (shaped right-to-left in Arabic).</summary>
		public static string Screen()
		{
			System.Text.StringBuilder screen = new System.Text.StringBuilder();
			foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>())
			{
				if (t.parent == null) { Print(t, 0, screen); }
			}
			return screen.ToString();
		}

		static void Print(Transform t, int depth, System.Text.StringBuilder screen)
		{
			if (!t.gameObject.activeInHierarchy) { return; }
			UILabel label = t.GetComponent<UILabel>();
			screen.Append(new string(' ', 2 * depth)).Append(t.name);
			if (label != null) { screen.Append(" \"").Append(label.processedText).Append('"'); }
			screen.AppendLine();
			for (int i = 0; i < t.childCount; i++) { Print(t.GetChild(i), depth + 1, screen); }
		}
	}
}
