using System.Collections.Generic;

/// <summary>
/// A unit whose loss decides the game: a side whose victory units are all destroyed loses.
/// </summary>
public class VictoryUnit : BaseUnit
{
	public static List<VictoryUnit> GetAll(Team team)
	{
		List<VictoryUnit> result = new List<VictoryUnit>();
		foreach (BaseUnit unit in BaseUnit.GetAllUnits())
		{
			if (unit is VictoryUnit && unit.team == team && !unit.IsMarkedAsRemoved)
				result.Add((VictoryUnit)unit);
		}
		return result;
	}

	public static int CountAlive(Team team)
	{
		return GetAll(team).FindAll(unit => unit.IsAlive).Count;
	}

	/// <summary>
	/// True when the team has exactly one victory unit left alive.
	/// </summary>
	public static bool HasUniqueVictoryUnit(Team team)
	{
		return CountAlive(team) == 1;
	}

	/// <summary>
	/// A copy of the state of the team's victory units, kept with the map when it is built from a
	/// configuration.
	/// </summary>
	public static List<HexGridItemData> GetNewCopy(Team team)
	{
		return GetAll(team).ConvertAll(unit => unit.GetUnitData());
	}
}
