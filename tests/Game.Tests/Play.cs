using System;
using System.IO;
using System.Reflection;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using UnityEngine.Internal;

namespace Game.Tests
{
	/// <summary>
	/// A fresh start for a test: the engine's loop and PlayerPrefs emptied; when asked, the server stand-in
	/// on 127.0.0.1 (GAME_HOSTS set as the Player sets it) and the Player's scenes up to the main menu.
	/// </summary>
	public sealed class Play : IDisposable
	{
		WebApplication server;

		public Play(bool online = false)
		{
			PlayerLoop.Reset();
			Prefs.File = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
			Prefs.Reset();
			StartSession();
			if (!online) { return; }
			int port = StandInPlayer.Program.FreePort();
			server = StandInServer.Program.Start(port);
			Environment.SetEnvironmentVariable("GAME_HOSTS", StandInPlayer.Program.Hosts(port));
		}

		/// <summary>
		/// The session as a new process has it: NetworkController keeps sign-in and connection in statics,
		/// which outlive the engine's objects (without this a test could pass on an earlier test's sign-in),
		/// the tutorial and mission caches are loaded afresh, the game's mode is a static, so is the HUD's replay-animation flag
		/// (a match left during its turn banners keeps it set, and the next match would wait for its replay forever),
		/// and the UI camera's last touch keeps the time of an earlier test's tap (a new tap would count as too soon).
		/// </summary>
		static void StartSession()
		{
			GameController.gameMode = GameMode.None;
			GameController.onlineGameMode = OnlineGameMode.None;
			UICamera.currentTouch = null;
			typeof(HUD).GetProperty("IsReplayAnimationPlaying").GetSetMethod(true).Invoke(null, new object[] { false });
			if (TutorialsConfigCacheManager.Instance != null) { TutorialsConfigCacheManager.Instance.Begin(); }
			if (ChallengesConfigCacheManager.Instance != null) { ChallengesConfigCacheManager.Instance.Restore(); }
			object[] values = { "_ID", "", "_IsConnected", false, "_IsAuthenticated", false, "_IsComplete", false, "loginSource", "", "_IsReloginPending", false, "_isManualLogout", false };
			for (int i = 0; i < values.Length; i += 2)
			{
				FieldInfo field = typeof(NetworkController).GetField((string)values[i], BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
				if (field == null) { throw new MissingFieldException("NetworkController", (string)values[i]); }
				field.SetValue(null, values[i + 1]);
			}
		}

		/// <summary>Loads the data caches as the intro does.</summary>
		public static void LoadCaches()
		{
			AbilityCacheManager.Initialize();
			BaseUnitCacheManager.Init();
			CardDataCacheManager.Initialise();
			GameMapCacheManager.CreateSingleton();
			ChallengesConfigCacheManager.Init();
			TutorialsConfigCacheManager.CheckAndCreateInstance();
		}

		/// <summary>An object with the component as a scene or prefab gives it: serialized fields filled before Awake.</summary>
		public static T Make<T>(string name) where T : Component
		{
			T made = null;
			UnityEngine.Internal.Scenes.Build(() => made = new GameObject(name).AddComponent<T>());
			return made;
		}

		/// <summary>Builds the Player's scenes from the first one and runs until the main menu shows.</summary>
		public void ToMainMenu()
		{
			StandInPlayer.Scenes.Start();
			PlayerLoop.RunSeconds(5f);
		}

		/// <summary>The Player's main menu, with an empty menu history (GlobalController keeps it across scenes).</summary>
		public GUIController MainMenu()
		{
			GlobalController.Instance.viewPath.Clear();
			ToMainMenu();
			return GameObject.Find("GUI").GetComponent<GUIController>();
		}

		/// <summary>
		/// A later run of the Player on the same device, up to its main menu: the engine's loop starts again (its clock
		/// from 0), so the UI camera's last touch, timed on the earlier clock, goes too; sign-in and prefs stay.
		/// </summary>
		public GUIController LaterRun()
		{
			PlayerLoop.Reset();
			UICamera.currentTouch = null;
			return MainMenu();
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			if (server != null) { server.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).Wait(TimeSpan.FromSeconds(2)); }
		}
	}
}
