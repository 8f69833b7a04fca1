/*
 * Finds paths between hex tiles with an A*-style search. Each overload keeps a priority queue of
 * partial paths ordered by cost so far plus Estimate, skips tiles already closed, and returns the
 * first path that reaches the destination, or null once the queue runs dry. The overloads differ
 * only in which tiles count as next steps: plain neighbours, all neighbours filtered for a unit,
 * or every grid tile within a move-cost limit. Distance wraps the plain search to count steps, and
 * the static count and spent fields total the searches run and their real time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
public struct PathPoint
{
    /// <summary>
    /// Set from cell.GetPosition() in the constructor, so cell must not be null.
    /// </summary>
    public Vector3 vector3;

    public Tile cell;

    public float power;

    public float delay;

    public PathPoint(Tile _cell, float _power, float _delay)
    {
        cell = _cell;
        vector3 = cell.GetPosition();
        power = _power;
        delay = _delay;
    }
}
public static class PathFinder
{
    public static float spent;
    public static int count = 0;

    public static Path<Tile> FindPath(Tile start, Tile destination)
    {
        return FindPath(start, destination, false);
    }

    public static Path<Tile> FindPath(Tile start, Tile destination, bool walkAll)
    {
        count++;
        float ts = Time.realtimeSinceStartup;
        var closed = new HashSet<Tile>();

        // Paths with equal priority come out in the order they were queued.
        var queue = new PriorityQueue<double, Path<Tile>>();
        queue.Enqueue(0, new Path<Tile>(start));

        while (!queue.IsEmpty)
        {
            var path = queue.Dequeue();

            // A tile can be queued by several paths; only the first to come out is expanded, and
            // later ones are skipped.
            if (closed.Contains(path.LastStep))
                continue;

            if (path.LastStep.Equals(destination))
            {
                spent += Time.realtimeSinceStartup - ts;
                return path;
            }

            closed.Add(path.LastStep);
            IEnumerable<Tile> neighbour;
            // walkAll chooses AllNeighbours over Neighbours as the set of next steps.
            if (walkAll)
                neighbour = path.LastStep.AllNeighbours;
            else
                neighbour = path.LastStep.Neighbours;
            foreach (var next in neighbour)
            {
                double distance = StepCost(path.LastStep, next);
                var newPath = path.AddStep(next, distance);
                queue.Enqueue(newPath.TotalCost + Estimate(next, destination), newPath);
            }
        }
        spent += Time.realtimeSinceStartup - ts;
        return null;
    }

    public static List<Tile> FindPath(BaseUnit owner, Tile start, Tile destination)
    {
        return FindPath(owner, start, destination, null);
    }

    public static List<Tile> FindPath(BaseUnit owner, Tile start, Tile destination, BooleanCallback<BaseUnit, Tile> Condition)
    {
        count++;
        float ts = Time.realtimeSinceStartup;
        var closed = new HashSet<Tile>();

        var queue = new PriorityQueue<double, Path<Tile>>();
        queue.Enqueue(0, new Path<Tile>(start));

        while (!queue.IsEmpty)
        {
            var path = queue.Dequeue();

            if (closed.Contains(path.LastStep))
                continue;

            if (path.LastStep.Equals(destination))
            {
                spent += Time.realtimeSinceStartup - ts;
                return path.ToList();
            }

            closed.Add(path.LastStep);
            IEnumerable<Tile> neighbour = path.LastStep.AllNeighbours;
            foreach (var next in neighbour)
            {
                // A tile can be entered if isClosed is set and the Condition, or
                // owner.IsTileForJump when no Condition is given, accepts it; the destination
                // itself, compared by reference, can always be entered.
                if ((next.isClosed && (Condition != null ? Condition(owner, next) : owner.IsTileForJump(next))) || (object)next == (object)destination)
                {
                    double distance = StepCost(path.LastStep, next);
                    var newPath = path.AddStep(next, distance);
                    queue.Enqueue(newPath.TotalCost + Estimate(next, destination), newPath);
                }
            }
        }
        spent += Time.realtimeSinceStartup - ts;
        return null;
    }

    public static List<Tile> FindPath(BaseUnit owner, Tile start, Tile destination, int step)
    {
        return FindPath(owner, start, destination, step, null);
    }

    public static List<Tile> FindPath(BaseUnit owner, Tile start, Tile destination, int step, BooleanCallback<BaseUnit, Tile> Condition)
    {
        count++;
        float ts = Time.realtimeSinceStartup;
        var closed = new HashSet<Tile>();

        var queue = new PriorityQueue<double, Path<Tile>>();
        queue.Enqueue(0, new Path<Tile>(start));

        while (!queue.IsEmpty)
        {
            var path = queue.Dequeue();

            if (closed.Contains(path.LastStep))
                continue;

            if (path.LastStep.Equals(destination))
            {
                spent += Time.realtimeSinceStartup - ts;
                return path.ToList();
            }

            closed.Add(path.LastStep);
            // Every tile in the grid is a candidate on each expansion, so one search makes roughly
            // tiles-squared checks.
            foreach (var next in GridManager.Instance.Grid.Tiles)
            {
                // Tiles within step move cost of the current tile qualify under the same rule as
                // above, except that the destination also needs CanStay from the current tile.
                if (path.LastStep.GetMoveCost(next) <= step && ((next.isClosed && (Condition != null ? Condition(owner, next) : owner.IsTileForJump(next))) || ((object)next == (object)destination && destination.CanStay(path.LastStep))))
                {
                    var newPath = path.AddStep(next, 1.0);
                    // Every jump costs 1 and the estimate is the constant 1, so paths come out in
                    // order of jump count and the first hit uses the fewest jumps.
                    queue.Enqueue(newPath.TotalCost + 1.0, newPath);
                }
            }
        }
        spent += Time.realtimeSinceStartup - ts;
        return null;
    }

    public static int Distance(Tile start, Tile destination)
    {
        return Distance(start, destination, false);
    }

    public static int Distance(Tile start, Tile destination, bool ignoreEnemy)
    {
        return Distance(start, destination, ignoreEnemy, false);
    }

    public static int Distance(Tile start, Tile destination, bool ignoreEnemy, bool walkAll)
    {
        var bak = true;
        // Forces the destination's isClosed to true for this one search and restores the previous
        // value afterwards.
        if (ignoreEnemy)
        {
            bak = destination.isClosed;
            destination.isClosed = true;
        }
        var path = FindPath(start, destination, walkAll);
        if (ignoreEnemy)
        {
            destination.isClosed = bak;
        }
        // Returns one less than the number of tiles in the path, or int.MaxValue when no path is
        // found.
        if (path != null)
            return path.ToList().Count - 1;
        else
            return int.MaxValue;
    }

    static double StepCost(Tile start, Tile destination)
    {
        return 1;
    }

    /// <summary>
    /// Cube-coordinate hex distance with z = -(x + y): from (0,0) to (2,-1) gives dx 2, dy 1 and dz
    /// |-1 - 0| = 1, so the result is 2.
    /// </summary>
    public static double Estimate(Tile start, Tile destination)
    {
        float dx = Mathf.Abs(destination.Hex_coordinatesX - start.Hex_coordinatesX);
        float dy = Mathf.Abs(destination.Y - start.Y);
        int dxy = -(start.Hex_coordinatesX + start.Y);
        int dxy1 = -(destination.Hex_coordinatesX + destination.Y);
        float dz = Mathf.Abs(dxy1 - dxy);
        return Mathf.Max(dx, dy, dz);
    }
}
class PriorityQueue<P, V>
{
    /// <summary>
    /// Each priority maps to a FIFO queue; SortedDictionary keeps priorities ascending, so First()
    /// returns the lowest.
    /// </summary>
    private readonly SortedDictionary<P, Queue<V>> _list = new SortedDictionary<P, Queue<V>>();

    public void Enqueue(P priority, V value)
    {
        Queue<V> q;
        if (!_list.TryGetValue(priority, out q))
        {
            q = new Queue<V>();
            _list.Add(priority, q);
        }
        q.Enqueue(value);
    }

    public V Dequeue()
    {
        // First() throws on an empty dictionary, so callers check IsEmpty before dequeuing.
        var pair = _list.First();
        var v = pair.Value.Dequeue();
        if (pair.Value.Count == 0) // nothing left of the top priority.
            _list.Remove(pair.Key);
        return v;
    }
    public bool IsEmpty { get { return !_list.Any(); } }
}
