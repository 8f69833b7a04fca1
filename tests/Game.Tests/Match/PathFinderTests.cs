using System.Linq;
using Xunit;

namespace Game.Tests
{
	// Moves and ranges on the hex board: neighbours, distances, and paths around closed tiles.
	public class PathFinderTests
	{
		// A 5 x 5 board: even rows hold x 0..4, odd rows (shifted half a tile right) x 0..3.
		static HexGrid Board()
		{
			HexGrid grid = new HexGrid();
			grid.LoadConfig(new GridConfig { Width = 5, Height = 5 });
			return grid;
		}

		[Fact]
		public void NeighboursAndRangesFollowHexDistance()
		{
			HexGrid grid = Board();
			Tile center = grid.GetCell(2, 2);

			Assert.Equal(6, center.AllNeighbours.Count());
			Assert.All(center.AllNeighbours, t => Assert.Equal(1, center.GetMoveCost(t)));
			Assert.Equal(2, grid.GetCell(0, 0).AllNeighbours.Count());
			Assert.Equal(4, grid.GetCell(0, 0).GetMoveCost(grid.GetCell(4, 0)));
			Assert.Equal(4, grid.GetCell(0, 0).GetMoveCost(grid.GetCell(2, 4)));
			Assert.Equal(6, GridHelper.BreadthFirstSearch(center, 1).Count);
			Assert.Equal(18, GridHelper.BreadthFirstSearch(center, 2).Count);
		}

		[Fact]
		public void ShortestPathGoesAroundClosedTilesAndFailsWhenCutOff()
		{
			HexGrid grid = Board();
			Tile start = grid.GetCell(0, 2), goal = grid.GetCell(4, 2);

			Assert.Equal(4, PathFinder.Distance(start, goal));
			Assert.Equal(new[] { goal, start }, new[] { PathFinder.FindPath(start, goal).First(), PathFinder.FindPath(start, goal).Last() }); // from the goal back

			grid.GetCell(2, 2).isClosed = false;
			Assert.Equal(5, PathFinder.Distance(start, goal));

			grid.GetCell(3, 1).isClosed = false;
			grid.GetCell(3, 2).isClosed = false;
			grid.GetCell(3, 3).isClosed = false;
			Assert.Equal(int.MaxValue, PathFinder.Distance(start, goal));
		}
	}
}
