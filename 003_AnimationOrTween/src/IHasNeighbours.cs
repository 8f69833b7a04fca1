using System.Collections.Generic;

/// <summary>
/// Anything that exposes its adjacent items of type N as an enumerable.
/// </summary>
public interface IHasNeighbours<N>
{
	IEnumerable<N> Neighbours { get; }
}
