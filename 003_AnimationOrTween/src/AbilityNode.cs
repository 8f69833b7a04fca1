using UnityEngine;

/// <summary>
/// Target choice for a pulling special attack: BestDirection picks the nearest living unit of
/// another team to the attacker's tile and gives the direction towards it; GetTarget returns the unit
/// picked by the last BestDirection call.
/// </summary>
public static class AbilityNode
{
	static BaseUnit target;

	public static Vector3 BestDirection(Tile tile)
	{
		BaseUnit attacker = tile.GetFirstUnit();
		target = null;
		float bestDistance = float.MaxValue;
		foreach (BaseUnit unit in Object.FindObjectsOfType<BaseUnit>())
		{
			if (unit == attacker || !unit.IsAlive || (attacker != null && unit.team == attacker.team))
				continue;
			float distance = (unit.transform.position - tile.GetPosition()).sqrMagnitude;
			if (distance < bestDistance)
			{
				bestDistance = distance;
				target = unit;
			}
		}
		return target != null ? target.transform.position - tile.GetPosition() : Vector3.zero;
	}

	public static BaseUnit GetTarget()
	{
		return target;
	}
}
