/*
 * Moves a character along a Catmull-Rom spline through the tiles of a path to destinationTile.
 * Setting destinationTile marks the path dirty, and Run or GetDestinationPoint rebuilds it. Each
 * frame Run turns elapsed time into a curve factor that falls from 1 to 0. It samples the spline
 * at that factor, faces the sampled point and moves there. When the factor reaches 0, or replay is
 * skipped or the walk is interrupted, the unit is snapped onto the destination tile and goes to
 * idle. Leave clears the path and fires the reached callback once.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class WalkState : StateBase
{
    /// <summary>
    /// When set, the path is the straight start–destination pair, timed by distance instead of tile
    /// count.
    /// </summary>
    public bool noPathFind;
    private bool isPathDirty;
    private float destinationTime;
    private float startTime;
    private Tile _hexTo;
    /// <summary>
    /// This is the speed in tiles per second: in path mode, 5 tiles at 2 take (5-1)/2 = 2 seconds.
    /// </summary>
    public float tween = 2f;
    public WalkState()
    {
    }

    /// <summary>
    /// The path's tile positions, padded with one extra control point at each end for the spline.
    /// </summary>
    private BetterList<Vector3> _curve = new BetterList<Vector3>();
    /// <summary>
    /// Runs from 1 at the start of the walk down to 0 at the destination.
    /// </summary>
    private float _curveFactor = 1f;

    public Tile destinationTile
    {
        get
        {
            return this._hexTo;
        }
        set
        {
            // Assigning the same tile again keeps the current path and timing.
            if (this._hexTo != value)
            {
                this._hexTo = value;
                this.isPathDirty = true;
            }
        }
    }

    public Tile startTile;

    public Callback onStart;

    /// <summary>
    /// Runs once when the walk ends (arrived, or left early and snapped onto the tile).
    /// </summary>
    public Callback onReachedTileCallback;

    /// <summary>
    /// When set, reaching the destination is recorded as an undoable tile change.
    /// </summary>
    public bool save = true;

    public override string GetName()
    {
        return ToString();
    }

    public override void Enter(FiniteStateAutomaton machine)
    {
        base.Enter(machine);
        
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        owner.animationController.PlayAnimation(AnimationType.WALK);
    }

    public override StateResult Run(FiniteStateAutomaton machine)
    {
        
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        if (GameController.Instance.SkipReplay)
        {
            owner.SetTileWithCoords(_hexTo, save);
            return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
        }
        if (isPathDirty)
        {
            RecalculatePath(owner.GetTile());
        }
        // A null path or a path of fewer than two tiles leaves the curve empty, so the unit goes
        // idle without moving.
        if (_curve.size <= 0)
        {
            return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
        }
        if (IsPathNotValid())
        {
            owner.SetTileWithCoords(_hexTo, save);
            return new StateResult(StateResult.Code.RunNewState, owner.stateIdle);
        }
        float time = Time.time;
        // Example: with startTime 10, destinationTime 12 and time 11, the factor is
        // (12-11)/(12-10) = 0.5.
        _curveFactor = Mathf.Clamp01((destinationTime - time) / (destinationTime - startTime));
        Vector3 vector = SampleCurve(_curveFactor);
        // The unit turns before moving, so it faces the point it is stepping to.
        owner.transform.LookAt(vector);
        owner.transform.position = vector;
        return StateResult.RUNNING;
    }

    private Vector3 SampleCurve(float value)
    {
        // The number of segments, which is the tile count minus one, since the curve holds two
        // padding points.
        int num = _curve.size - 3;
        // The clamp keeps a factor of 1 on the last segment with f=1 instead of reading past the
        // end. Example: 5 tiles give num 4, so 0.6 maps to 2.4, giving segment 2 with f 0.4.
        int num2 = Mathf.Min(Mathf.FloorToInt(value * num), num - 1);
        float f = value * num - num2;
        Vector3 rhs = _curve[num2];
        Vector3 rhs2 = _curve[num2 + 1];
        Vector3 rhs3 = _curve[num2 + 2];
        Vector3 rhs4 = _curve[num2 + 3];
        // The uniform Catmull-Rom formula gives a point between rhs2 and rhs3, reaching rhs2 at
        // f=0 and rhs3 at f=1.
        return 0.5f * ((-rhs + 3f * rhs2 - 3f * rhs3 + rhs4) * (f * f * f) + (2f * rhs - 5f * rhs2 + 4f * rhs3 - rhs4) * (f * f) + (-rhs + rhs3) * f + 2f * rhs2);
    }

    private bool IsPathNotValid()
    {
        return _curveFactor <= 0f;
    }

    private void RecalculatePath(Tile start)
    {
        this._curve.Clear();
        this._curveFactor = 1f;
        Path<Tile> path;
        if (!this.noPathFind)
        {
            path = PathFinder.FindPath(start, this._hexTo);
        }
        else
        {
            // This is a two-tile path with no search, straight from start to the destination.
            path = new Path<Tile>(start);
            path = path.AddStep(this._hexTo, 0);
        }
        if (path != null)
        {
            List<Tile> list = path.ToList<Tile>();
            startTime = Time.time;
            if (noPathFind)
            {
                // Example: a distance of 3 cells at tween 2 takes 3/(cell*2) = 1.5 seconds.
                destinationTime = startTime + (start.GetPosition() - this._hexTo.GetPosition()).magnitude / (GridManager.Instance.Grid.FullCellDistance * tween);
            } else {
                destinationTime = startTime + ((float)(list.Count - 1)) / tween;
            }
            if (list.Count >= 2)
            {
                _curve.Add(Vector3.zero);
                for (int i = 0; i < list.Count; i++)
                {
                    this._curve.Add(list[i].GetPosition());
                }
                _curve.Add(Vector3.zero);
                // The padding points mirror their neighbours, so the spline enters the first tile
                // and leaves the last tile in a straight line.
                _curve[0] = _curve[1] + (_curve[1] - _curve[2]);
                _curve[_curve.size - 1] = _curve[_curve.size - 2] + (_curve[_curve.size - 2] - _curve[_curve.size - 3]);
                // When the path starts and ends on the same position, the padding wraps around to
                // the opposite neighbours, so the loop closes smoothly.
                if (_curve[1] == _curve[_curve.size - 2])
                {
                    _curve[0] = _curve[_curve.size - 3];
                    _curve[_curve.size - 1] = _curve[2];
                }
            }
        }
        // This is cleared even when no path was found, so it is not searched again every frame.
        isPathDirty = false;
    }

    public override void Leave(FiniteStateAutomaton machine)
    {
        base.Leave(machine);
        _hexTo = null;
        _curve.Release();
        if (onReachedTileCallback != null)
        {
            // The field is cleared before the call, so a callback that assigns a new one, or a
            // repeated Leave, does not fire it twice.
            Callback reached = onReachedTileCallback;
            onReachedTileCallback = null;
            reached();
        }
    }

    public override void OnStart(FiniteStateAutomaton machine)
    {
        base.OnStart(machine);
        if (onStart != null)
        {
            onStart();
        }
    }

    public Vector3 GetDestinationPoint()
    {
        if (isPathDirty)
        {
            // This is built from startTile instead of the owner's current tile, so it works before
            // the walk begins.
            RecalculatePath(startTile);
        }
        // The curve runs from the destination back to the start, so this is the first tile the walk
        // steps onto; this assumes the curve is not empty.
        return _curve[_curve.size - 3];
    }

    public override void OnInterrupted(FiniteStateAutomaton machine)
    {
        BaseCharacter owner = (BaseCharacter) machine.Owner;
        // An interrupted walk still ends on the destination tile, saved the same way as a normal
        // arrival.
        owner.SetTileWithCoords(_hexTo, save);
        machine.ChangeState(owner.stateIdle);
    }

}
