using System.Collections;
using System.Collections.Generic;

/// <summary>
/// An immutable path for the A* search: each AddStep returns a longer path that shares this one.
/// Enumerating a path yields its steps from the last back to the first (the start).
/// </summary>
public class Path<T> : IEnumerable<T>
{
    public T LastStep { get; private set; }
    public Path<T> PreviousSteps { get; private set; }
    public double TotalCost { get; private set; }

    private Path(T lastStep, Path<T> previousSteps, double totalCost)
    {
        LastStep = lastStep;
        PreviousSteps = previousSteps;
        TotalCost = totalCost;
    }

    public Path(T start) : this(start, null, 0)
    {
    }

    public Path<T> AddStep(T step, double stepCost)
    {
        return new Path<T>(step, this, TotalCost + stepCost);
    }

    public IEnumerator<T> GetEnumerator()
    {
        List<T> steps = new List<T>();
        for (Path<T> p = this; p != null; p = p.PreviousSteps)
        {
            steps.Add(p.LastStep);
        }
        return steps.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }
}
