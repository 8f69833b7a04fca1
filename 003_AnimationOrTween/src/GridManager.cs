/*
 * Builds the hex board and handles its highlighting and input. Awake creates the grid sized from
 * the Hex prefab and two panel containers. Start then loads a grid config chosen by game mode,
 * spawns one Hex object per cell, sizes a trigger collider to the board and broadcasts
 * OnMapLoaded. The Show methods search tiles from a unit's cell, filter them by the unit's
 * abilities and recolour the matching TileBehaviours. Click, double-click and press-and-hold on
 * the collider are turned into a tile and broadcast as messages.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GridManager : MonoBehaviour {
	
	[HideInInspector]
	public static GridManager Instance = null;
	public GameObject Hex;
	public int defaultMapId;
	
	private HexGrid _hexGrid;
	private GameObject _unitContainer;
	private GameObject _hexContainer;
	
	private float _mousePressTime;
	private bool _isMousePressed = false;
	
	private List<TileBehaviour> _tileList = new List<TileBehaviour>();
	
	public HexGrid Grid {
		get {
			return _hexGrid;
		}
	}
	
	/// <summary>
	/// True when the press began less than the hold time ago. Example: with a hold time of 1 and a
	/// press at 10.0, a click at 10.4 gives 0.4 &lt; 1, so it counts as a click; one at 11.2 does
	/// not.
	/// </summary>
	private bool IsMouseUp {
		get {
			return Time.realtimeSinceStartup - _mousePressTime < UICamera.pressAndHoldTime;
		}
	}
	
	private void Awake() {
		Instance = this;
		
		_hexGrid = new HexGrid();
		// The Hex prefab must carry a TileBehaviour, because its Size sets the grid spacing.
		Vector3 tileSize = Hex.GetComponent<TileBehaviour>().Size;
		_hexGrid.SetGridSize(tileSize);
		
		_unitContainer = new GameObject("UnitContainer");
		_unitContainer.transform.parent = transform;
		
		// The unit panel's render queue starts at 2000, while the hex panel gets depth 1.
		_unitContainer.AddComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
		_unitContainer.GetComponent<UIPanel>().startingRenderQueue = 2000;
		
		_hexContainer = new GameObject("HexContainer");
		_hexContainer.transform.parent = transform;
		
		_hexContainer.AddComponent<UIPanel>().depth = 1;
		_hexContainer.GetComponent<UIPanel>().renderQueue = UIPanel.RenderQueue.StartAt;
	}
	
	private void Start() {
		// Tutorial & Challenge mode
		if(!GameController.IsStandAlone && 
		   GameController.gameMode != GameMode.HotSeat) {
			// Tutorial and Challenge read the config from gameData2, other modes in this branch
			// read the cached map defaultMapId, and both reset the stealth victory units for the
			// two teams.
			Map map = GameController.Instance.CurrentMap;
			
			if(GameController.gameMode == GameMode.Tutorial || 
			   GameController.gameMode == GameMode.Challenge) {
				_hexGrid.LoadConfig(GameController.Instance.gameData2.gridConfig);
			} else {
				GridConfig gridConfig = GameMapCacheManager.Instance.getMapCfgById(defaultMapId).grid;
				_hexGrid.LoadConfig(gridConfig);
			}
			map.stealth = VictoryUnit.GetNewCopy(Team.TEAM_1);
			map.stealth2 = VictoryUnit.GetNewCopy(Team.TEAM_2);
		}
		// Multiplayer & Hotseat
		else {
			Map map = GameController.Instance.CurrentMap;
			// Saved grid data takes priority over an optional config, which takes priority over
			// the cached map. Stealth units are reset only in the last case, so the first two keep
			// the map's existing values.
			if(map.gridData != null) {
				// A saved game goes on from the board at the start of its last turn.
				_hexGrid.LoadConfig(map.gridData);
			} else if(map.OptionalGridConfig != null) {
				_hexGrid.LoadConfig(map.OptionalGridConfig);
			} else {
				GridConfig gridConfig = GameMapCacheManager.Instance.getMapCfgById(map.mapEnvUID).grid;
				_hexGrid.LoadConfig(gridConfig);
				map.stealth = VictoryUnit.GetNewCopy(Team.TEAM_1);
				map.stealth2 = VictoryUnit.GetNewCopy(Team.TEAM_2);
			}
		}
		Transform hexContainer = _hexContainer.transform;
		List<Tile> tiles = _hexGrid.GetCells();
		foreach(Tile tile in tiles) {
			// Disabled cells still get an object and a list entry but are deactivated, so
			// FindTileBehaviour can still find them.
			GameObject go = (GameObject)GameObject.Instantiate(Hex, tile.GetPosition(), Quaternion.identity);
			go.name = "Hex - " + tile;
			go.transform.parent = hexContainer;
			
			TileBehaviour tb = go.GetComponent<TileBehaviour>();
			tb.tile = tile;
			
			if(!tile.Enabled) {
				go.SetActive(false);
			}
			_tileList.Add(tb);
		}
		
		// Runs after LoadConfig, since the collider is sized from the grid.
		AddCollider();
		
		Messenger.Broadcast("OnMapLoaded");
	}
	
	private void AddCollider() {
		Collider component = gameObject.GetComponent<Collider>();
		BoxCollider boxCollider = component as BoxCollider;

		// A collider of any other type is removed and replaced. DestroyImmediate is used outside
		// play mode, where Destroy is not allowed.
		if(boxCollider == null) {
			if(component != null) {
				if(Application.isPlaying) {
					Destroy(component);
				} else {
					DestroyImmediate(component);
				}
			}
			boxCollider = gameObject.AddComponent<BoxCollider>();
		}
		
		boxCollider.isTrigger = true;
		
		Vector3 size = _hexGrid.GetSize();
		// The height is zeroed, so the trigger is a flat box covering the board.
		size.y = 0f;
		
		boxCollider.size = size;
	}
	
	/// <summary>
	/// This is a linear search matched on grid position, not on object identity; it returns null
	/// when no entry matches.
	/// </summary>
	public TileBehaviour FindTileBehaviour(Tile tile) {
		return _tileList.Find(
			delegate (TileBehaviour tb) { return tb.tile.PositionOnGrid == tile.PositionOnGrid; });
	}
	
	private void ShowAvailableMove(Tile tile) {
		// In tutorial mode, only the tile the tutorial points to gets highlighted.
		if(GameController.gameMode == GameMode.Tutorial
		  && TutorialAI.Instance != null
			&& !TutorialAI.Instance.IsThisTheTileToGo(tile)) {
			return;
		}
		
		FindTileBehaviour(tile).SetMove();
	}
	
	private void ShowAvailableAttack(Tile tile) {
		if(GameController.gameMode == GameMode.Tutorial
		  && TutorialAI.Instance != null
			&& !TutorialAI.Instance.IsThisTheTileToGo(tile)) {
			return;
		}
		
		FindTileBehaviour(tile).SetAttack();
	}
	
	private void ShowAvailableSpecial(Tile tile) {
		if(GameController.gameMode == GameMode.Tutorial
		  && TutorialAI.Instance != null
			&& !TutorialAI.Instance.IsThisTheTileToGo(tile)) {
			return;
		}
		
		FindTileBehaviour(tile).SetSpecial();
	}
	
	private void ShowAvailableCard(Tile tile) {
		if(GameController.gameMode == GameMode.Tutorial
		  && TutorialAI.Instance != null
			&& !TutorialAI.Instance.IsThisTheTileToGo(tile)) {
			return;
		}
		
		FindTileBehaviour(tile).SetTarget();
	}
	
	/// <summary>
	/// The search uses the move range, raised to the attack rank if larger, then to the special
	/// range if larger. Example: move 2, rank 1, special 3 gives 3; move 2, rank 3, special 4 gives
	/// 4.
	/// </summary>
	public void ShowAvailableMoveAndAttack(BaseUnit unit) {
		// A single search with the largest range is shared by all three ability filters, and the
		// unit's own tile is marked selected last. A dead unit only gets the selection mark.
		if(unit.IsAlive) {
			int range = unit.MoveRange;
			if(unit.AttackerRank > range) {
				range = unit.AttackerRank;
			}
			if(unit.SpecialRange > range) {
				range = unit.SpecialRange;
			}
			
			List<Tile> results = GridHelper.BreadthFirstSearch(unit.CurrentTile, range);
            
            Tile center = unit.CurrentTile;
            
            IList<Ability> moveAb = unit.GetAbility(AbilityType.Move);
            TileUtils.FilterTileByAbility(results, moveAb, ShowAvailableMove);
            IList<Ability> attackAb = unit.GetAbility(AbilityType.Attack);
            TileUtils.FilterTileByAbility(results, attackAb, ShowAvailableAttack);
            IList<Ability> specialAb = unit.GetAbility(AbilityType.Special);
            TileUtils.FilterTileByAbility(results, specialAb, ShowAvailableSpecial);
			
			FindTileBehaviour(unit.CurrentTile).SetSelect();
		} else {
			FindTileBehaviour(unit.CurrentTile).SetSelect();
		}
	}
	
	/// <summary>
	/// Each single-purpose variant searches with its own range: MoveRange, AttackRange or
	/// SpecialRange.
	/// </summary>
	public void ShowAvailableMove(BaseUnit unit) {
		IList<Ability> abilities = unit.GetAbility(AbilityType.Move);
		TileUtils.FilterTileByAbility(GridHelper.BreadthFirstSearch(unit.CurrentTile, unit.MoveRange), 
		                              abilities,
		                              ShowAvailableMove);
	}
	
	public void ShowAvailableAttack(BaseUnit unit) {
		IList<Ability> abilities = unit.GetAbility(AbilityType.Attack);
		TileUtils.FilterTileByAbility(GridHelper.BreadthFirstSearch(unit.CurrentTile, unit.AttackRange), 
		                              abilities,
		                              ShowAvailableAttack);
	}
	
	public void ShowAvailableSpecial(BaseUnit unit) {
		IList<Ability> abilities = unit.GetAbility(AbilityType.Special);
		TileUtils.FilterTileByAbility(GridHelper.BreadthFirstSearch(unit.CurrentTile, unit.SpecialRange), 
		                              abilities,
		                              ShowAvailableSpecial);
	}

	/// <summary>
	/// Resets every cell, including deactivated ones.
	/// </summary>
	public void ClearAll() {
		_hexGrid.GetCells().ForEach(tile => { FindTileBehaviour(tile).SetDefault(); });
	}
	
	public void ShowAvailableCard(Card card) {
		List<Tile> tiles = _hexGrid.GetCells();
        
        // Cards are tested against the whole board, not a range around a unit.
        TileUtils.FilterTileByAbility(tiles, card, ShowAvailableCard);
	}
	
	private void OnClick() {
		// Releases after a long hold or a drag do not count as clicks.
		if(!IsMouseUp) {
			return;
		}
        
        if (UICamera.currentTouch.dragStarted)
        {
            return;
        }
		
		Tile t = _hexGrid.GetCell(UICamera.lastHit.point);
		// A hit point outside the board, or on a disabled cell, broadcasts nothing.
		if(t != null && t.Enabled) {
			Messenger.Broadcast("OnTileClick", t);
		}
	}
	
	private void OnDoubleClick() {
		// Unlike OnClick, there is no drag check here.
		if(!IsMouseUp) {
			return;
		}
		
		Tile t = _hexGrid.GetCell(UICamera.lastHit.point);
		if(t != null && t.Enabled) {
			Messenger.Broadcast<Tile>("OnTileDoubleClick", t);
		}
	}
	
	private void OnPressAndHold() {
		// There is no IsMouseUp check, since this event only fires after a hold.
		OnTilePressAndHold();
	}
	
	private void OnTilePressAndHold() {
		Tile t = _hexGrid.GetCell(UICamera.lastHit.point);
		if(t != null && t.Enabled) {
			Messenger.Broadcast<Tile>("OnTilePressAndHold", t);
		}
	}
	
	private void OnPress(bool isPressed) {
		_isMousePressed = isPressed;
		
		if(isPressed) {
			// The time is stored only on press, so IsMouseUp always measures from the latest
			// press.
			_mousePressTime = Time.realtimeSinceStartup;
		}
		
		SmallInfoManager.OnPress(isPressed);
	}
	
	private void OnDrag(Vector2 delta) {
		SmallInfoManager.OnDrag(delta);
	}
	
	/// <summary>
	/// Use for unit only
	/// </summary>
	public void AddChildToUnitContainer(BaseUnit unit) {
		// Parenting the unit puts it under the unit panel with render queue 2000.
		unit.transform.parent = _unitContainer.transform;
	}
	
	/// <summary>
	/// Resets a single cell's highlight.
	/// </summary>
	private void ClearAll(Tile t) {
		FindTileBehaviour(t).SetDefault();
	}
}
