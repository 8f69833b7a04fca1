/*
 * Builds a hexagonal board of tiles in world space, places units on it and converts between grid
 * points and positions. A load (from a JSON string, HexGridData or GridConfig) sets the width,
 * height, row parity and blocked points, then Init derives the cell geometry from the grid size
 * and creates the tiles, and the units are then instantiated and announced with an "OnUnitCreated"
 * broadcast. A SetGridSize call only affects the geometry at the next load, because it is computed
 * in Init. GetPositionForTile and GetTileFromPosition read that geometry, so they give meaningful
 * results only after a load.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class HexGrid
{
    #region PRIVATE FIELD

    private float _height;
    private float _xwidth;
    private float _zwidth;
    private float _yoffset;
    private float _outer_size;
    private float _inner_size;
    private float _height_minor;
    private float _distance;
    private float _vert;

    public List<Tile> Tiles = new List<Tile>();

    /// <summary>
    /// Grid points whose tiles are created disabled; null means none are blocked.
    /// </summary>
    private Point[] _zeroedTiles;

    private int _width;
    private int _heigth;

    /// <summary>
    /// Horizontal step between tile centres in a row; half of it is the sideways shift of alternate
    /// rows, and half of max(_gridX, _gridZ) is the hex radius.
    /// </summary>
    private float _gridX = 10f;

    /// <summary>
    /// Depth of a row; rows are placed 0.75 of this apart.
    /// </summary>
    private float _gridZ = 10f;

    private bool _shiftFirstRow;
    private bool _isLoading;
    private bool _isNetworkLoading;

    #endregion

    #region PUBLIC PROPERTIES

    public int Width { get { return _width; } protected set { _width = value; } }
    public int Height { get { return _heigth; } protected set { _heigth = value; } }
    public bool ShiftFirstRow { get { return _shiftFirstRow; } protected set { _shiftFirstRow = value; } }
    /// <summary>
    /// OuterSize is the hex radius r, CellHeight its apothem (r·√3/2), FullCellDistance twice the
    /// apothem and CellWidth 2r.
    /// </summary>
    public float OuterSize { get { return _outer_size; } }
    public float CellHeight { get { return _height_minor; } }
    public float FullCellDistance { get { return _distance; } }
    public float CellWidth { get { return _vert; } }
    public bool IsLoading { get { return _isLoading; } protected set { _isLoading = value; } }
    public bool IsNetworkLoading { get { return _isNetworkLoading; } protected set { _isNetworkLoading = value; } }

    #endregion

    #region PUBLIC FUNCTIONS

    /// <summary>
    /// Only the 5 by 5 size and flags are set here; no tiles exist and the geometry stays zero
    /// until a load runs Init.
    /// </summary>
    public HexGrid()
    {
        Width = 5;
        Height = 5;
        ShiftFirstRow = false;
        IsLoading = false;
        IsNetworkLoading = false;
    }

    /// <summary>
    /// The y component becomes the vertical offset of the start position.
    /// </summary>
    public void SetGridSize(Vector3 size)
    {
        _gridX = size.x;
        _height = size.y;
        _gridZ = size.z;
    }

    public Vector3 GetGridSize()
    {
        return new Vector3(_gridX, _height, _gridZ);
    }

    #endregion

    #region PRIVATE FUNCTIONS

    private void Init()
    {
        CalculateGridParams();
        InitGridCells();
    }

    /// <summary>
    /// With the default 10 by 10 size: r = 5, _inner_size = 7.5, apothem = √(25 − 6.25) ≈ 4.33,
    /// _vert = 10, _distance ≈ 8.66, _xwidth ≈ 8.66·Width and _zwidth = 5·(1.5·Height + 0.5).
    /// </summary>
    private void CalculateGridParams()
    {
        this._outer_size = Mathf.Max(_gridX, _gridZ) / 2;
        this._inner_size = 1.5f * this._outer_size;
        this._height_minor = Mathf.Sqrt(this._outer_size * this._outer_size - this._outer_size / 2 * (this._outer_size / 2));
        this._vert = 2 * this._outer_size;
        this._distance = 2 * this._height_minor;
        this._xwidth = Mathf.Sqrt(3) * this._outer_size * Width;
        this._yoffset = _height;
        this._zwidth = this._outer_size * (1.5f * Height + 0.5f);
    }

    public Vector3 GetSize()
    {
        return new Vector3(this._xwidth, this._yoffset, this._zwidth);
    }

    /// <summary>
    /// Offsets the grid so that its _xwidth by _zwidth footprint is centred on (_gridX/2,
    /// _gridZ/2), with y equal to the configured height.
    /// </summary>
    private Vector3 GetStartPosition()
    {
        Vector3 pos = new Vector3(_gridX / 2 - this._xwidth / 2, _height / 2 + this._yoffset / 2 , -this._zwidth / 2 + _gridZ / 2);

        return pos;
    }

    public Vector3 GetPositionForTile(Tile element)
    {
        return GetPositionForTile(element.PositionOnGrid);
    }

    public Vector3 GetPositionForTile(Point tile)
    {
        Vector2 coords = new Vector2((float)tile.X, (float)tile.Y);
        return GetPositionForTile(coords);
    }
    /// <summary>
    /// With _gridX = _gridZ = 10 and ShiftFirstRow false, tile (2, 1) is in an odd row and gets a
    /// shift of 5: x = start.x + 25 and z = start.z + 7.5; y is always 0.
    /// </summary>
    public Vector3 GetPositionForTile(Vector2 el)
    {
        Vector3 pos = GetStartPosition();

        float shift = 0;
        if (!ShiftFirstRow && el.y % 2 != 0 || ShiftFirstRow && el.y % 2 == 0)
            shift = (this._gridX / 2);

        float x = el.x * _gridX + pos.x + shift;
        float z = pos.z + el.y * _gridZ * 0.75f;
        
        const float y = 0;

        return new Vector3(x, y, z);       
    }

    /// <summary>
    /// True for even rows when ShiftFirstRow is false and for odd rows when it is true.
    /// </summary>
    public bool IsInShiftedRow(int y)
    {
        return ((ShiftFirstRow && y % 2 != 0) || (!ShiftFirstRow && y % 2 == 0));
    }

    public Point GetTileFromPosition(Vector3 layerPosition)
    {

        Vector3 pos = GetStartPosition();       
    
        // The position is taken relative to the start point and moved by one apothem and one
        // radius before it is cut into boxes.
        float x = layerPosition.x - pos.x + this._height_minor;
        float z = layerPosition.z - pos.z + this._outer_size;

        // e is half the radius and c = e / apothem is the slope of a slanted hex edge; with r = 5,
        // e = 2.5 and c ≈ 0.577.
        float e = this._vert - this._inner_size;
        float c = e / this._height_minor;

        // Boxes are one grid cell wide and 1.5·r deep, matching the column and 0.75 row steps
        // used for placement.
        int ex = (int)Mathf.Floor(x / this._gridX);
        int ei = (int)Mathf.Floor(z / this._inner_size);
        Vector2 deltaCoords = new Vector2(x - ex * this._gridX, z - ei * this._inner_size);

        // The corners of a box that lie below a slanted edge belong to the row before. For a
        // shifted row with r = 5 and offset (1, 0.2) inside box (0, 0): −0.577 + 2.5 ≈ 1.92 > 0.2,
        // so the result is (−1, −1).
        if (IsInShiftedRow(ei))
        {
            if (deltaCoords.y < -c * deltaCoords.x + e)
            {
                ex--;
                ei--;
            }
            else if (deltaCoords.y < c * deltaCoords.x - e)
            {
                ei--;
            }
        }
        else
        {
            // Other rows split the box at one apothem. On the right, points under the falling edge
            // go one row down; on the left, points under the rising edge go one row down, and all
            // the others go one column left.
            if (deltaCoords.x >= this._height_minor)
            {
                if (deltaCoords.y < -c * deltaCoords.x + e * 2)
                {
                    ei--;
                }
            }
            else
            {
                if (deltaCoords.y < c * deltaCoords.x)
                {
                    ei--;
                }
                else
                {
                    ex--;
                }
            }
        }
        return new Point(ex, ei);
    }
    
    /// <summary>
    /// Rows and columns run from −1 through Height and rowWidth inclusive, so a ring of disabled
    /// tiles surrounds the playable area. Tiles are appended in row order, which makes a tile's
    /// list index its id for GetTile; only Destroy empties the list.
    /// </summary>
    private void InitGridCells()
    {
        for (float y = -1; y <= Height; y++)
        {
            float rowWidth = Width;
            if ((!ShiftFirstRow && y % 2 != 0) || (ShiftFirstRow && y % 2 == 0))
            {
                //In these rows will be one cell less
                if ((Width + 0.5) * _gridX > _xwidth)
                    rowWidth--;
            }

            for (float x = -1; x <= rowWidth; x++)
            {
                var cell = new Tile((int) x, (int) y, this);

                Tiles.Add(cell);

                if (y < 0 || y >= Height || x < 0 || x >= rowWidth || (_zeroedTiles != null && _zeroedTiles.Contains(cell.PositionOnGrid)))
                {
                    cell.Enabled = false;
                    cell.SetState(false);
                }
            }
        }

        //neighboursadd
        for (int i = 0; i < Tiles.Count; i++)
        {
            // Neighbours are linked only after every tile exists, because each tile searches the
            // full list.
            Tiles[i].LoadNeighbors(Tiles);
        }
    }

    public List<Tile> GetCells()
    {
        return Tiles;
    }

    /// <summary>
    /// A short fingerprint of the units on the grid (id, tile and health of each), sent with a turn
    /// so that both sides can see that they hold the same board.
    /// </summary>
    public string GetHash()
    {
        System.Text.StringBuilder state = new System.Text.StringBuilder();
        // The string depends on the order of the tiles and of their units, so both sides must hold
        // them in the same order.
        foreach (Tile tile in Tiles)
        {
            foreach (BaseUnit unit in tile.GetAllUnits())
                state.Append(unit.ID).Append(':').Append(tile.GetUID()).Append(':').Append(unit.CurrentHealth).Append(';');
        }
        using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
        {
            byte[] hash = md5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(state.ToString()));
            // BitConverter writes dash-separated uppercase hex; dropping the dashes leaves 32
            // characters.
            return System.BitConverter.ToString(hash).Replace("-", string.Empty);
        }
    }

    /// <summary>
    /// The tile with the given id (its index, see Tile.GetUID), or null.
    /// </summary>
    public Tile GetTile(int uid)
    {
        return uid >= 0 && uid < Tiles.Count ? Tiles[uid] : null;
    }

    public Tile GetCell(int x, int y)
    {
        return GetCell(new Point(x, y));
    }

    public Tile GetCell(Point point)
    {
        // Linear search comparing with Point's ==; yields null when no tile has that point.
        return Tiles.Find(element => element.PositionOnGrid == point);
    }

    public Tile GetCell(Vector3 layerPosition)
    {
        return GetCell(GetTileFromPosition(layerPosition));
    }

    public void LoadConfigStringified(TextAsset config)
    {
        if (config == null)
            return;

        LoadConfigStringified(config.text);
    }

    public void LoadConfigStringified(string stringified)
    {
        // The JSON is parsed into a Hashtable, which HexGridData then reads.
        Hashtable hash = MiniJsonExtensions.hashtableFromJson(stringified);
        HexGridData data = new HexGridData(hash);
        LoadConfig(data);
    }

    /// <summary>
    /// Both loading flags stay raised while the tiles are built and the units are created.
    /// </summary>
    public void LoadConfig(HexGridData gridConfig)
    {
        IsLoading = true;
        IsNetworkLoading = true;

        this._heigth = gridConfig.gh;
        this._width = gridConfig.gw;
        
        this.ShiftFirstRow = gridConfig.flat;
        this._zeroedTiles = gridConfig.blocked;

        Init();

        foreach (var item in gridConfig.items)
        {
            // Items with a unitUID of zero or below are skipped; the others look up their prefab
            // path by unitUID and load it for the item's team.
            if (item.unitUID > 0)
            {
                string relPath = BaseUnitCacheManager.Instance.GetBaseUnitCacheByUID(item.unitUID).contractAddress;
                var obj = ResourcesHelper.Load(item.team, relPath);

                obj = GameObject.Instantiate(obj) as GameObject;
                BaseUnit hex = obj.GetComponent<BaseUnit>();

                hex.ApplyDefaultData(item);

                Messenger.Broadcast<BaseUnit>("OnUnitCreated", hex);
            }
        }
        IsLoading = false;
        IsNetworkLoading = false;
        BaseUnit.LoadTeamStrings();
    }

    /// <summary>
    /// Only units already found by UID are refreshed; items with no matching unit are ignored and
    /// no units are created.
    /// </summary>
    public void Update(HexGridData gridConfig)
    {
        foreach (var item in gridConfig.items)
        {
            if (item.unitUID > 0 && item.UID > 0)
            {
                var hex = BaseUnit.GetBaseUnitByID(item.UID);
                if (hex != null)
                {
                    hex.Update(item);
                }
            }
        }
    }

    public void UpdateWithServerResult(string requestResult)
    {
    }

    /// <summary>
    /// The blocked array is returned as the stored reference, and the units come from
    /// BaseUnit.GetUnitsData.
    /// </summary>
    public HexGridData GetConfig()
    {
        return new HexGridData
        {
            gh = _heigth,
            gw = _width,
            flat = _shiftFirstRow,
            blocked = _zeroedTiles,
            items = BaseUnit.GetUnitsData()
        };
    }

    /// <summary>
    /// A null config is replaced by a default one. ShiftFirstRow and the blocked points keep their
    /// previous values, and only IsLoading is raised.
    /// </summary>
    public void LoadConfig(GridConfig gridConfig)
    {
        IsLoading = true;

        if (gridConfig == null)
            gridConfig = new GridConfig();

        this.Width = gridConfig.Width;
        this.Height = gridConfig.Height;

        Init();

        for (int i = 0; gridConfig.Items != null && i < gridConfig.Items.Length; i++)
        {
            LoadGridItem(gridConfig.Items[i]);
        }
        IsLoading = false;

        BaseUnit.LoadTeamStrings();
    }

    private void LoadGridItem(GridItem gridItem)
    {
        if (string.IsNullOrEmpty(gridItem.Prefab))
        {
            DebugUtils.Log("Grid item prefab is not specified");
            return;
        }

        if (gridItem.Size == null || gridItem.Size.Length == 0)
        {
            DebugUtils.Log("Grid item location is not specified");
            return;
        }

        // One of the candidate points is chosen at random, and a mirrored copy uses the same
        // point.
        var pos = gridItem.Size[Random.Range(0, gridItem.Size.Length)];
        LoadGridItem(gridItem, pos);

        if (gridItem.Mirroring != Mirroring.none)
        {
            LoadGridItem(gridItem, pos, true);
        }
    }

    private void LoadGridItem(GridItem gridItem, Point pos, bool mirrored = false)
    {
        Team team = gridItem.Team;

        if (mirrored && gridItem.Mirroring != Mirroring.none  && team != Team.NONE)
        {
            // The mirrored copy goes to the other team. NONE stays NONE, and any team other than
            // TEAM_1 becomes TEAM_2.
            team = team == Team.TEAM_1 ? Team.TEAM_2 : Team.TEAM_1;
        }

        var obj = ResourcesHelper.Load(team, gridItem.Prefab);

        if (obj == null)
        {
            DebugUtils.Log("Wrong prefab path: " + gridItem.Prefab);
            return;
        }

        obj = GameObject.Instantiate(obj) as GameObject;

        Point position = new Point(pos);
        if (mirrored && gridItem.Mirroring != Mirroring.none)
        {
            // With Width = 5, X = 0 maps to 4 in rows where IsInShiftedRow is true and to 3 in the
            // others. An inverted copy also flips Y, so with Height = 5, Y = 1 becomes 3.
            position.X = Width - (IsInShiftedRow(position.Y) ? 1 : 2) - position.X;

            if (gridItem.Mirroring == Mirroring.inverted)
            {
                position.Y = Height - 1 - position.Y;
            }
        }

        BaseUnit hex = obj.GetComponent<BaseUnit>();
        if (hex == null)
        {
            DebugUtils.Log("Prefab \"" + obj.name + "\" (" + gridItem.Prefab + ") has no BaseUnit controller");
            return;
        }

        hex.AddTile(null);
        // Ids come from the shared static counter, incremented before use.
        hex.ID = ++BaseUnit.lastUID;
        hex.team = team;
        if (gridItem.Extensions != null)
        {
            hex.ApplyDefaultData(gridItem.Extensions);
        }
        // The tile is looked up only after the team and any extension data have been applied.
        hex.AddTile(GetCell(position));

        if (mirrored && gridItem.Mirroring != Mirroring.none)            
        {
            // The mirrored copy faces the other way.
            obj.transform.localEulerAngles = Vector3.up*180;
        }
        else
        {
            obj.transform.localEulerAngles = Vector3.zero;
        }
        
        Messenger.Broadcast<BaseUnit>("OnUnitCreated", hex);
    }

    public void Destroy()
    {
        foreach (var item in Tiles)
        {
            var hack = item.GetAllUnits();
            // The tile's units are copied to a list first, so the loop does not walk the tile's
            // own collection while units are destroyed.
            foreach (var unit in hack.ToList())
            {
                GameObject.Destroy(unit.gameObject);
            }
        }
        // After clearing, GetCell and GetTile find nothing until the grid is loaded again.
        Tiles.Clear();
    }

    #endregion
}

