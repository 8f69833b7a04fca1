using System.Collections.Generic;

/// <summary>
/// для тригера: каждый Ход (при смене Ходов) проверять каждого юнита имеет ли он способность которая не срабатывает автоматически по событию (FieldAbilityCheckType.Effect)
/// </summary>
public class ApplyUnitAbilitiesAction:GameAction 
{
	/// <summary>
	/// Replay identifier stored in GameActionData.type; must stay distinct from the other action
	/// UIDs.
	/// </summary>
	public const int UID = 1;
	private BaseUnit unit;
	private Queue<Ability> abilities = new Queue<Ability>();

	public ApplyUnitAbilitiesAction(Tile pTile1, Tile pTile2)
	{
		tile = pTile1;
		tile2 = pTile2;
	}

	/// <summary>
	/// Only abilities whose check type is Effect are queued; event-driven ones fire elsewhere. A
	/// tile with no unit fails here.
	/// </summary>
	public override void ActionStartInternal()
	{
		isStarted = true;
		unit = tile.GetUnit();
		foreach (Ability ab in unit.abilities)
		{
			if (ab.effectType == FieldAbilityCheckType.Effect)
			{
				abilities.Enqueue(ab);
			}
		}
		ApplyAbility();
	}

	/// <summary>
	/// Runs abilities one at a time: the next starts only from the previous one's completion
	/// callback. An unusable ability is skipped at once. The action ends when the queue is empty.
	/// </summary>
	private void ApplyAbility()
	{
		if (abilities.Count > 0)
		{
			var ability = abilities.Dequeue();
			if (ability.IsActive)
			{
				ability.ApplyAbility(tile, tile2, () =>
				{
					ApplyAbility();
				});
			}
			else
			{
				//переходим к следующей способности
				ApplyAbility();
			}
		}
		else
		{
			isStarted = false;
		}
	}

	public override GameActionData GetActionData()
	{
		return new GameActionData
		{
			UID = UID,
			tile = tile.GetUID(),
			tile2 = tile2.GetUID()//uid
		};
	}

	public override void SetupActionFromData(GameActionData actionData)
	{
		tile = GridManager.Instance.Grid.GetTile(actionData.tile);
		tile2 = GridManager.Instance.Grid.GetTile(actionData.tile2);
	}
}
