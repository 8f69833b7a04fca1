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
	/// A fresh start for a test: the engine's loop and PlayerPrefs emptied, and when asked the server
	/// stand-in on 127.0.0.1 (GAME_HOSTS set as the Player sets it) and the Player's first scene.
	/// </summary>
	public sealed class Play : IDisposable
	{
		WebApplication server;

		public Play(bool online = false)
		{
			PlayerLoop.Reset();
			Prefs.File = Path.Combine(Path.GetTempPath(), "game-tests-prefs.txt");
			Prefs.Reset();
			if (!online) { return; }
			int port = StandInPlayer.Program.FreePort();
			server = StandInServer.Program.Start(port);
			Environment.SetEnvironmentVariable("GAME_HOSTS", StandInPlayer.Program.Hosts(port));
		}

		/// <summary>Loads the data caches as the intro does.</summary>
		public static void LoadCaches()
		{
			AbilityCacheManager.Initialize();
			BaseUnitCacheManager.Initialize();
			CardDataCacheManager.Initialize();
			GameMapCacheManager.Initialize();
			ChallengesConfigCacheManager.Initialize();
			TutorialsConfigCacheManager.Initialize();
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

		/// <summary>
		/// The Player's main menu with the scene data its table does not give yet (needs/tests-found.txt):
		/// the request blocker is a Popup, and the forms' references to the menu point at the menu's GUIController.
		/// </summary>
		public GUIController MainMenu()
		{
			// The menu history outlives scenes (GlobalController): a test starts without one.
			GlobalController.Instance.viewPath.Clear();
			ToMainMenu();
			GameObject blocker = PopupStack.Instance.blocker;
			if (blocker.GetComponent<Popup>() == null) { blocker.AddComponent<Popup>(); }
			GUIController gui = GameObject.Find("GUI").GetComponent<GUIController>();
			foreach (MonoBehaviour form in gui.GetComponentsInChildren<MonoBehaviour>(true))
			{
				foreach (FieldInfo field in form.GetType().GetFields())
				{
					if (field.FieldType == typeof(GUIController)) { field.SetValue(form, gui); }
					else if (field.FieldType == typeof(GameObject) && field.Name == "GUIController") { field.SetValue(form, gui.gameObject); }
				}
			}
			return gui;
		}

		public void Dispose()
		{
			PlayerLoop.Reset();
			if (server != null) { server.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).Wait(TimeSpan.FromSeconds(2)); }
		}
	}
}
