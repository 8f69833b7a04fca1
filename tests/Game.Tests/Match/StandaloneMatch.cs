using System;
using UnityEngine;

namespace Game.Tests
{
	/// <summary>
	/// A match without menus: GameController in standalone mode (empty decks), the statistics and
	/// achievements controllers, GridManager with a 5 x 5 board, built as scene objects with the data caches loaded.
	/// </summary>
	public sealed class StandaloneMatch : IDisposable
	{
		readonly Play play = new Play();
		public readonly GameController controller;
		public readonly HexGrid grid;

		public StandaloneMatch()
		{
			Play.LoadCaches();
			BaseUnit.ClearAllUnits();
			GameController.gameMode = GameMode.None;
			GameObject deckObject = new GameObject("Deck");
			deckObject.SetActive(false);
			Deck deck = deckObject.AddComponent<Deck>();
			GameObject controllerObject = new GameObject("GameController");
			controllerObject.SetActive(false);
			controller = controllerObject.AddComponent<GameController>();
			controller.deckPrefab1 = deck;
			controller.deckPrefab2 = deck;
			controllerObject.SetActive(true);
			new GameObject("Stats").AddComponent<StatsController>();
			new GameObject("Achievements").AddComponent<AchievementsController>();
			GameObject hex = Play.Make<TileBehaviour>("Hex").gameObject;
			hex.SetActive(false);
			GridManager gridManager = null;
			UnityEngine.Internal.Scenes.Build(() => { gridManager = new GameObject("GridManager").AddComponent<GridManager>(); gridManager.Hex = hex; });
			grid = gridManager.Grid;
			grid.LoadConfig(new GridConfig { Width = 5, Height = 5 });
			// The match starts its first turn once the camera has centred on the board.
			Messenger.Broadcast("OnCameraCentered");
		}

		public void Dispose()
		{
			play.Dispose();
			BaseUnit.ClearAllUnits();
		}

		public Team Own { get { return controller.CurrentTeam; } }
		public Team Other { get { return TeamHelper.GetInverseTeam(Own); } }

		public T Put<T>(int x, int y, Team team, int health) where T : BaseUnit
		{
			T unit = Play.Make<T>(typeof(T).Name);
			unit.team = team;
			unit.HealthBase = health;
			unit.SetCurrentHealthBase(health);
			unit.AddTile(grid.GetCell(x, y));
			return unit;
		}
	}
}
