using System.Collections;
using System.Collections.Generic;

/// <summary>
/// One effect of an ability ("p" in the ability's JSON): what it does to the target tile (damage,
/// heal, move, teleport, add an ability, place a unit card's unit) or which stat of its unit it
/// modifies, and by how much.
/// JSON keys are the member names; a missing key keeps the default of DEFAULT.
/// </summary>
public class AbilityEffect : JsonInterface
{
	public static readonly AbilityEffect DEFAULT = new AbilityEffect();

	public AbilityEffectType effectType;
	public ApplicationValue value = new ApplicationValue();
	public ModifierOperation operation = ModifierOperation.AddToBaseAbs;
	/// <summary>False switches the effect off: its unit ignores it.</summary>
	public bool isUse = true;
	/// <summary>False keeps a modifier effect out of its unit's stat calculation.</summary>
	public bool isUpdateValue = true;
	/// <summary>How many times the effect may be used; -1 is no limit.</summary>
	public int useLimit = -1;
	/// <summary>The ability an AddAbility effect gives to the target unit.</summary>
	public Ability abilityToAdd;
	/// <summary>Nested effects (their AddAbility abilities count as added by this ability too).</summary>
	public List<AbilityEffect> effects = new List<AbilityEffect>();
	public List<AbilityEffectAnimation> animationList = new List<AbilityEffectAnimation>();

	/// <summary>The unit whose ability this is (set when the ability is attached to a unit).</summary>
	public BaseUnit unitOwner;
	/// <summary>The unit the effect comes from (set by Init from the ability's owner).</summary>
	public BaseUnit sourceBaseUnit;
	private Ability ability;

	public void Init(Ability ability)
	{
		this.ability = ability;
		sourceBaseUnit = ability.ownerUnit;
		for (int i = 0; i < effects.Count; i++)
			effects[i].Init(ability);
	}

	public AbilityEffect Clone()
	{
		AbilityEffect effect = new AbilityEffect();
		effect.effectType = effectType;
		effect.value = value.Clone();
		effect.operation = operation;
		effect.isUse = isUse;
		effect.isUpdateValue = isUpdateValue;
		effect.useLimit = useLimit;
		effect.abilityToAdd = abilityToAdd != null ? abilityToAdd.Clone() : null;
		foreach (AbilityEffect item in effects)
			effect.effects.Add(item.Clone());
		effect.animationList = new List<AbilityEffectAnimation>(animationList);
		return effect;
	}

	static BaseUnit UnitOn(Tile tile)
	{
		List<BaseUnit> units = tile.GetAllUnits();
		return units.Count > 0 ? units[0] : null;
	}

	bool IsDamage
	{
		get
		{
			return effectType == AbilityEffectType.PhysicalDamage || effectType == AbilityEffectType.MagicalDamage ||
				effectType == AbilityEffectType.SpecialPhysicalDamage || effectType == AbilityEffectType.SpecialMagicalDamage;
		}
	}

	/// <summary>
	/// Whether the effect can act on the tile: damage needs a living unit of another team, a heal a
	/// unit of the owner's team (a dead one is resurrected), a move or teleport an empty tile, other
	/// effects a unit.
	/// </summary>
	public bool IsValidTarget(Tile tile)
	{
		if (tile == null)
			return false;
		BaseUnit target = UnitOn(tile);
		if (effectType == AbilityEffectType.CreateUnit)
			return target == null;
		if (effectType == AbilityEffectType.Move || effectType == AbilityEffectType.Teleport)
			return unitOwner != null && target == null;
		if (target == null)
			return false;
		if (IsDamage)
			return target.IsAlive && target.team != OwnTeam;
		if (effectType == AbilityEffectType.HealthModifier)
			return target.team == OwnTeam;
		return true;
	}

	/// <summary>The team the effect acts for: its unit's, or for a card played from the hand, the team whose turn it is.</summary>
	Team OwnTeam
	{
		get { return unitOwner != null ? unitOwner.team : GameController.Instance.CurrentTeam; }
	}

	/// <summary>
	/// Applies the effect from its owner to the tile and calls done when it has finished (at once for
	/// effects that only change stats). The owner plays the effect's animations meanwhile.
	/// </summary>
	public void ApplyAbility(Tile tile, Callback onApplied)
	{
		BaseUnit owner = unitOwner;
		if (owner == null)
		{
			ApplyFromHand(tile, UnitOn(tile), onApplied);
			return;
		}
		Callback done = delegate {
			owner.PlayAnimationEnd(this);
			onApplied();
		};
		owner.PlayAnimationStart(this);
		EffectTargets targets = new EffectTargets();
		targets.sourceTile = unitOwner.GetTile();
		targets.targetTile = tile;
		BaseUnit target = UnitOn(tile);
		if (target != null)
			targets.Add(new EffectTarget { targetTile = tile, targetUnit = target, effectData = value.Clone() });
		switch (effectType)
		{
			case AbilityEffectType.PhysicalDamage:
				unitOwner.ExecuteAttack(targets, AttackType.Physical, done);
				break;
			case AbilityEffectType.MagicalDamage:
				unitOwner.ExecuteAttack(targets, AttackType.Magical, done);
				break;
			case AbilityEffectType.SpecialPhysicalDamage:
				unitOwner.ExecuteSpecialAttack(targets, AttackType.Physical, done);
				break;
			case AbilityEffectType.SpecialMagicalDamage:
				unitOwner.ExecuteSpecialAttack(targets, AttackType.Magical, done);
				break;
			case AbilityEffectType.Move:
				unitOwner.MoveToTile(tile, true, done);
				break;
			case AbilityEffectType.Teleport:
				unitOwner.TeleportToTile(tile, done, new TeleportState());
				break;
			case AbilityEffectType.HealthModifier:
				unitOwner.ExecuteHeal(targets, operation, done);
				break;
			case AbilityEffectType.AddAbility:
				if (target != null && abilityToAdd != null)
					target.AddAbilityHandler(abilityToAdd.Clone());
				done();
				break;
			default:
				done();
				break;
		}
	}

	/// <summary>
	/// A card played from the hand has no unit: a unit card places its unit for the team whose turn it
	/// is (done once the unit has appeared), damage and heals act on the tile's unit directly.
	/// </summary>
	void ApplyFromHand(Tile tile, BaseUnit target, Callback onApplied)
	{
		switch (effectType)
		{
			case AbilityEffectType.CreateUnit:
				CreateUnitCommand command = new CreateUnitCommand();
				string path = BaseUnitCacheManager.Instance.GetBaseUnitCacheByUID(value.Value).contractAddress;
				command.identifier = path.Replace("TeamUnit/", "Teams/" + TeamHelper.GetFolderName(GameController.Instance.CurrentTeam) + "/");
				command.tile = tile;
				command.OnComplete = onApplied;
				GameController.Instance.PerformCommand(command);
				return;
			case AbilityEffectType.PhysicalDamage:
			case AbilityEffectType.SpecialPhysicalDamage:
				if (target != null)
					target.DoAttack(null, value.Clone());
				break;
			case AbilityEffectType.MagicalDamage:
			case AbilityEffectType.SpecialMagicalDamage:
				if (target != null)
					target.DoMagicalAttack(null, value.Clone());
				break;
			case AbilityEffectType.HealthModifier:
				if (target != null)
					target.ChangeAbilityHealthBase(operation, value.Clone());
				break;
			case AbilityEffectType.AddAbility:
				if (target != null && abilityToAdd != null)
					target.AddAbilityHandler(abilityToAdd.Clone());
				break;
		}
		onApplied();
	}

	public override void FromJson(Hashtable json)
	{
		if (json.Contains("effectType")) effectType = (AbilityEffectType)(int)json["effectType"];
		if (json.Contains("value")) {
			value = new ApplicationValue();
			value.Value = (int)json["value"];
		}
		if (json.Contains("scale")) value.scale = (int)json["scale"];
		if (json.Contains("operation")) operation = (ModifierOperation)(int)json["operation"];
		if (json.Contains("isUse")) isUse = (bool)json["isUse"];
		if (json.Contains("isUpdateValue")) isUpdateValue = (bool)json["isUpdateValue"];
		if (json.Contains("useLimit")) useLimit = (int)json["useLimit"];
		if (json.Contains("abilityToAdd")) abilityToAdd = ((Hashtable)json["abilityToAdd"]).toObject<Ability>();
		if (json.Contains("effects")) effects = ((ArrayList)json["effects"]).toList<AbilityEffect>();
		if (json.Contains("animationList")) animationList = ((ArrayList)json["animationList"]).toList<AbilityEffectAnimation>();
	}

	public override void ToJsonObject(Hashtable json)
	{
		json["effectType"] = (int)effectType;
		if (value.Value != DEFAULT.value.Value) json["value"] = value.Value;
		if (value.scale != DEFAULT.value.scale) json["scale"] = value.scale;
		if (operation != DEFAULT.operation) json["operation"] = (int)operation;
		if (isUse != DEFAULT.isUse) json["isUse"] = isUse;
		if (isUpdateValue != DEFAULT.isUpdateValue) json["isUpdateValue"] = isUpdateValue;
		if (useLimit != DEFAULT.useLimit) json["useLimit"] = useLimit;
		if (abilityToAdd != null) json["abilityToAdd"] = abilityToAdd;
		if (effects.Count > 0) json["effects"] = effects;
		if (animationList.Count > 0) json["animationList"] = animationList;
	}
}
