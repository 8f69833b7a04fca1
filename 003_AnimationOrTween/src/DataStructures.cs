/*
 * Holds unit and hex-grid state and converts it to and from Hashtable JSON. UnitStateData owns the
 * fields shared by units and grid items, and its subclasses call ReadState and WriteState from
 * their own FromJson and ToJsonObject. HexGridItemData adds more fields, many under one-letter
 * keys, and HexGridData holds the grid size, the blocked points and a list of items. Item writes
 * skip any field equal to its value in a default instance, and reads leave a field untouched when
 * its key is absent, so omitted values come back only if the reading object starts from its field
 * initializers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// The state of a unit that BaseUnit reads and writes, kept alike by a unit's data (BaseUnitData) and a grid
/// item's (HexGridItemData). JSON keys are the member names; a value equal to the class's DEFAULT is left out.
/// </summary>
public abstract class UnitStateData : JsonInterface
{
	public int health;
	/// <summary>
	/// Starts at -1 rather than 0, so -1 is the value WriteState leaves out.
	/// </summary>
	public int currentHealth = -1;
	public bool preventLoss;
	public bool isVisibleForOpponent = true;
	public bool isPullable = true;
	public bool isObstacle = true;
	public bool isKnockbackable = true;
	public bool isEmpty;
	public bool immortal;
	public bool ignoreTrigger;
	/// <summary>
	/// Starts at int.MaxValue, so a unit read without a "healthLimit" key keeps that value.
	/// </summary>
	public int healthLimit = int.MaxValue;
	public bool canBeUpgraded = true;
	public bool autoStomp;

	protected UnitStateData() { }

	protected UnitStateData(Hashtable json) : base(json) { }

	/// <summary>
	/// Each field is set only when its key is present; otherwise it keeps its current value. Each
	/// cast unboxes the stored object, so the value must already be a boxed int or bool of the
	/// right type.
	/// </summary>
	protected void ReadState(Hashtable json)
	{
		if (json.Contains("health")) health = (int)json["health"];
		if (json.Contains("currentHealth")) currentHealth = (int)json["currentHealth"];
		if (json.Contains("preventLoss")) preventLoss = (bool)json["preventLoss"];
		if (json.Contains("isVisibleForOpponent")) isVisibleForOpponent = (bool)json["isVisibleForOpponent"];
		if (json.Contains("isPullable")) isPullable = (bool)json["isPullable"];
		if (json.Contains("isObstacle")) isObstacle = (bool)json["isObstacle"];
		if (json.Contains("isKnockbackable")) isKnockbackable = (bool)json["isKnockbackable"];
		if (json.Contains("isEmpty")) isEmpty = (bool)json["isEmpty"];
		if (json.Contains("immortal")) immortal = (bool)json["immortal"];
		if (json.Contains("ignoreTrigger")) ignoreTrigger = (bool)json["ignoreTrigger"];
		if (json.Contains("healthLimit")) healthLimit = (int)json["healthLimit"];
		if (json.Contains("canBeUpgraded")) canBeUpgraded = (bool)json["canBeUpgraded"];
		if (json.Contains("autoStomp")) autoStomp = (bool)json["autoStomp"];
	}

	/// <summary>
	/// Writes a key only when the field differs from the same field on defaults. For example, a
	/// currentHealth of -1 writes nothing, and a health of 5 writes "health" = 5.
	/// </summary>
	protected void WriteState(Hashtable json, UnitStateData defaults)
	{
		if (health != defaults.health) json["health"] = health;
		if (currentHealth != defaults.currentHealth) json["currentHealth"] = currentHealth;
		if (preventLoss != defaults.preventLoss) json["preventLoss"] = preventLoss;
		if (isVisibleForOpponent != defaults.isVisibleForOpponent) json["isVisibleForOpponent"] = isVisibleForOpponent;
		if (isPullable != defaults.isPullable) json["isPullable"] = isPullable;
		if (isObstacle != defaults.isObstacle) json["isObstacle"] = isObstacle;
		if (isKnockbackable != defaults.isKnockbackable) json["isKnockbackable"] = isKnockbackable;
		if (isEmpty != defaults.isEmpty) json["isEmpty"] = isEmpty;
		if (immortal != defaults.immortal) json["immortal"] = immortal;
		if (ignoreTrigger != defaults.ignoreTrigger) json["ignoreTrigger"] = ignoreTrigger;
		if (healthLimit != defaults.healthLimit) json["healthLimit"] = healthLimit;
		if (canBeUpgraded != defaults.canBeUpgraded) json["canBeUpgraded"] = canBeUpgraded;
		if (autoStomp != defaults.autoStomp) json["autoStomp"] = autoStomp;
	}
}

/// <summary>
/// A single item placed on the hex grid. The long-named fields use their names as keys, and the
/// fields from spellId on use one-letter keys.
/// </summary>
public class HexGridItemData : UnitStateData
{
	// More of the unit's state: JSON keys are the member names.
	public int UID;
	public int unitUID;
	public int tileInfo = -1;
	public int rotation;
	public int knockoutDeathTurnCounter;

	public int spellId = 0;
	public Point location = Point.Cross;
	public int instanceID = 0;
	public int teamIndex = 0;
	public bool facingLeft = false;
	public bool portal = true;
	public bool rotate = false;
	public int counters = 0;
	public int size = 100;
	public bool face = true;
	public bool blocker = false;
	public bool flag = false;
	public Team team = Team.NONE;
	public int level = 100;
	/// <summary>
	/// Each instance gets its own list from this initializer, which matters for the reference check
	/// in ToJsonObject.
	/// </summary>
	public List<AbilityData> abilities = new List<AbilityData>();

	public bool showHealthbar = true;
	public int killScore = int.MaxValue;
	public bool walkable = true;
	public bool invulnerable = false;
	public bool targetable = true;

	public HexGridItemData()
	{
	}
	
	public HexGridItemData(Hashtable json) : base(json)
	{
	}
	
	/// <summary>
	/// The baseline for ToJsonObject: a field equal to its value here is not written. Changing a
	/// field on this shared instance changes what every later write leaves out.
	/// </summary>
	public static readonly HexGridItemData DEFAULT = new HexGridItemData();
	
	/// <summary>
	/// Deep copy: every field (the unit state too), and each AbilityData is cloned, so the copy's
	/// ability list can be changed without affecting this one.
	/// </summary>
	public HexGridItemData Clone()
	{
		// MemberwiseClone already copies every field, including the inherited state. The abilities
		// reference it copies is then replaced, so the two objects do not share a list.
		HexGridItemData clone = (HexGridItemData)MemberwiseClone();
		clone.abilities = new List<AbilityData>();
		clone.spellId = spellId;
		clone.location = location;
		clone.instanceID = instanceID;
		clone.teamIndex = teamIndex;
		clone.facingLeft = facingLeft;
		clone.size = size;
		clone.portal = portal;
		clone.rotate = rotate;
		clone.face = face;
		clone.blocker = blocker;
		clone.flag = flag;
		clone.counters = counters;
		clone.team = team;
		clone.level = level;	
		clone.showHealthbar = showHealthbar;
		clone.killScore = killScore;
		clone.walkable = walkable;
		clone.invulnerable = invulnerable;
		clone.targetable = targetable;

		// Each AbilityData is copied with its clone method, so changing a cloned ability does not
		// affect this item's abilities.
		foreach(AbilityData ability in abilities)
			clone.abilities.Add(ability.clone());

		return clone;
	}
	
	public override void FromJson(Hashtable json)
	{
		// Reads the shared unit state first, then this class's own keys. No key here matches a key
		// in ReadState, so the order does not change the result.
		ReadState(json);
		if (json.Contains("UID")) UID = (int)json["UID"];
		if (json.Contains("unitUID")) unitUID = (int)json["unitUID"];
		if (json.Contains("tileInfo")) tileInfo = (int)json["tileInfo"];
		if (json.Contains("rotation")) rotation = (int)json["rotation"];
		if (json.Contains("knockoutDeathTurnCounter")) knockoutDeathTurnCounter = (int)json["knockoutDeathTurnCounter"];

		if (json.Contains("a"))
		{
			spellId = (int)json["a"];
		}
		if (json.Contains("b"))
		{
			location = MiniJsonExtensions.toObject<Point>((Hashtable)json["b"]);
		}
		if (json.Contains("c"))
		{
			instanceID = (int)json["c"];
		}
		if (json.Contains("d"))
		{
			teamIndex = (int)json["d"];
		}
		if (json.Contains("e"))
		{
			facingLeft = (bool)json["e"];
		}
		if (json.Contains("f"))
		{
			size = (int)json["f"];
		}
		if (json.Contains("g"))
		{
			face = (bool)json["g"];
		}
		if (json.Contains("h"))
		{
			portal = (bool)json["h"];
		}
		if (json.Contains("i"))
		{
			rotate = (bool)json["i"];
		}
		if (json.Contains("j"))
		{
			blocker = (bool)json["j"];
		}
		if (json.Contains("k"))
		{
			flag = (bool)json["k"];
		}
		if (json.Contains("l"))
		{
			// The enum is read from its integer value.
			team = (Team)(int)json["l"];
		}
		if (json.Contains("m"))
		{
			level = (int)json["m"];
		}
		if (json.Contains("n"))
		{
			// Replaces the whole list, so abilities already in the list are dropped rather than
			// merged.
			abilities = MiniJsonExtensions.toList<AbilityData>((ArrayList)json["n"]);
		}
		if (json.Contains("p"))
		{
			counters = (int)json["p"];
		}
		if (json.Contains("r"))
		{
			showHealthbar = (bool)json["r"];
		}
		if (json.Contains("s"))
		{
			walkable = (bool)json["s"];
		}
		if (json.Contains("t"))
		{
			invulnerable = (bool)json["t"];
		}
		if (json.Contains("u"))
		{
			killScore = (int)json["u"];
		}
		if (json.Contains("w"))
		{
			targetable = (bool)json["w"];
		}
	}
	
	public override void ToJsonObject(Hashtable json)
	{
		// Same omission rule as WriteState, with DEFAULT as the baseline for the inherited fields
		// too.
		WriteState(json, DEFAULT);
		if (UID != DEFAULT.UID) json["UID"] = UID;
		if (unitUID != DEFAULT.unitUID) json["unitUID"] = unitUID;
		if (tileInfo != DEFAULT.tileInfo) json["tileInfo"] = tileInfo;
		if (rotation != DEFAULT.rotation) json["rotation"] = rotation;
		if (knockoutDeathTurnCounter != DEFAULT.knockoutDeathTurnCounter) json["knockoutDeathTurnCounter"] = knockoutDeathTurnCounter;

		if (spellId != DEFAULT.spellId)
		{
			json["a"] = spellId;
		}
		// Written only when Point.IsDifferent reports a difference from DEFAULT's Point.Cross.
		if (Point.IsDifferent(location, DEFAULT.location))
		{
			json["b"] = location;
		}
		if (instanceID != DEFAULT.instanceID)
		{
			json["c"] = instanceID;
		}
		if (teamIndex != DEFAULT.teamIndex)
		{
			json["d"] = teamIndex;
		}
		if (facingLeft != DEFAULT.facingLeft)
		{
			json["e"] = facingLeft;
		}
		if (size != DEFAULT.size)
		{
			json["f"] = size;
		}
		if (face != DEFAULT.face)
		{
			json["g"] = face;
		}
		if (portal != DEFAULT.portal)
		{
			json["h"] = portal;
		}
		if (rotate != DEFAULT.rotate)
		{
			json["i"] = rotate;
		}
		if (blocker != DEFAULT.blocker)
		{
			json["j"] = blocker;
		}
		if (flag != DEFAULT.flag)
		{
			json["k"] = flag;
		}
		if (team != DEFAULT.team)
		{
			json["l"] = team;
		}
		if (level != DEFAULT.level)
		{
			json["m"] = level;
		}
		// A reference comparison: an item's own list is never DEFAULT's list, so "n" is written
		// even when the list is empty.
		if (abilities != DEFAULT.abilities)
		{
			json["n"] = abilities;
		}
		if (counters != DEFAULT.counters)
		{
			json["p"] = counters;
		}
		if (showHealthbar != DEFAULT.showHealthbar)
		{
			json["r"] = showHealthbar;
		}
		if (walkable != DEFAULT.walkable)
		{
			json["s"] = walkable;
		}
		if (invulnerable != DEFAULT.invulnerable)
		{
			json["t"] = invulnerable;
		}
		if (killScore != DEFAULT.killScore)
		{
			json["u"] = killScore;
		}
		if (targetable != DEFAULT.targetable)
		{
			json["w"] = targetable;
		}
	}
}

/// <summary>
/// The whole grid: width, height, the flat flag, blocked points and the items on it.
/// </summary>
public class HexGridData : JsonInterface
{
	public int gw = 0;
	public int gh = 0;
	public bool flat = false;
	/// <summary>
	/// Stays null until FromJson reads an "e" key or a caller assigns it.
	/// </summary>
	public Point[] blocked;
	public List<HexGridItemData> items = new List<HexGridItemData>();

	public HexGridData()
	{
	}
	
	public HexGridData(Hashtable json) : base(json)
	{
	}

	public HexGridData Clone()
	{
		HexGridData clone = new HexGridData();
		clone.gw = gw;
		clone.gh = gh;
		clone.flat = flat;
		// The array reference is shared rather than copied, so changing an element through the
		// clone also changes this grid.
		clone.blocked = blocked;

		List<HexGridItemData> animations = new List<HexGridItemData>();
		List<HexGridItemData> entities = new List<HexGridItemData>();
		// Splits the items by teamIndex. For example, items A (9001), B (0) and C (9500) come out
		// in the clone as A, C, B. Items keep their relative order inside each group, and every
		// item is deep-cloned.
		foreach(HexGridItemData item in items)
		{
			if (item.teamIndex > 9000)
			{
				animations.Add(item.Clone());
			}
			else
			{
				entities.Add(item.Clone());
			}
		}

		// Items with teamIndex above 9000 go first, then all the others.
		clone.items.AddRange(animations);
		clone.items.AddRange(entities);

		return clone;
	}
	
	/// <summary>
	/// Keys that are absent leave the fields as they are. A present "i" key replaces the item list
	/// rather than adding to it.
	/// </summary>
	public override void FromJson(Hashtable json)
	{
		if (json.Contains("w"))
		{
			gw = (int)json["w"];
		}
		if (json.Contains("h"))
		{
			gh = (int)json["h"];
		}
		if (json.Contains("r"))
		{
			flat = (bool)json["r"];
		}
		if (json.Contains("e"))
		{
			blocked = MiniJsonExtensions.toArray<Point>((ArrayList)json["e"]);
		}
		if (json.Contains("i"))
		{
			items = MiniJsonExtensions.toList<HexGridItemData>((ArrayList)json["i"]);
		}
	}
	
	/// <summary>
	/// Unlike the item writer, this writes all five keys every time, including a null blocked array
	/// and an empty item list.
	/// </summary>
	public override void ToJsonObject(Hashtable json)
	{
		json["w"] = gw;
		json["h"] = gh;
		json["r"] = flat;
		json["e"] = blocked;
		json["i"] = items;
	}
}
