using System;
using System.Collections;

public class CardData : JsonInterface
{
    /// <summary>
    /// Whether the unit was wounded at the start of the battle
    /// </summary>
    public bool IsWounded;

    public bool IsDead;

    /// <summary>
    /// States the loss prevention status of the card.
    /// </summary>
    public Card.LossPrevention LookPreventionState;

    /// <summary>
    /// The ability which caused the unit to die
    /// </summary>
    public Ability DeathAbility;

    /// <summary>
    /// The units UID
    /// </summary>
    public int UID;

    /// <summary>
    /// The UID of the units base unit
    /// </summary>
    public int UnitUID;

    /// <summary>
    /// The cached base unit information.
    /// </summary>
    public UnitInfo BaseUnitInfo = new UnitInfo();

    /// <summary>
    /// Reference instance for the default-value checks in ToJsonObject; changing its fields changes
    /// what gets written.
    /// </summary>
    public static CardData DEFAULT = new CardData();

    /// <summary>
    /// Indicates whether the unit in this data should show a health bar
    /// </summary>
    public bool ShowHealthBar = true;

    /// <summary>
    /// The location which the this should respawn (if it is allowed to be respawned)
    /// </summary>
    public string RespawnLocation = string.Empty;

    /// <summary>
    /// Keys missing from json leave the field's current value, so omitted fields keep what
    /// ToJsonObject treated as default.
    /// </summary>
    public override void FromJson(Hashtable json)
    {
        if (json.Contains("b"))
            IsWounded = (bool)json["b"];
        if (json.Contains("c"))
            IsDead = (bool)json["c"];
        // The stored value is unboxed as int before the enum cast; any other boxed numeric type
        // throws on the cast.
        if (json.Contains("d"))
            LookPreventionState = (Card.LossPrevention)(int)json["d"];
        if (json.Contains("e"))
            DeathAbility = ((Hashtable)json["e"]).toObject<Ability>();
        if (json.Contains("f"))
            UID = (int)json["f"];
        if (json.Contains("g"))
            UnitUID = (int)json["g"];
        if (json.Contains("h"))
            ShowHealthBar = (bool)json["h"];
        if (json.Contains("i"))
            RespawnLocation = (string)json["i"];
        // Without "j", the base unit info is looked up by UnitUID, so "g" must be read first.
        if (json.Contains("j"))
            BaseUnitInfo = ((Hashtable)json["j"]).toObject<UnitInfo>();
        else
            BaseUnitInfo = BaseUnitCacheManager.Instance.GetUnitById(UnitUID);
    }

    /// <summary>
    /// Writes only fields that differ from DEFAULT, under one-letter keys that FromJson reads back,
    /// to keep the JSON compact.
    /// </summary>
    public override void ToJsonObject(Hashtable json)
    {
        if (IsWounded != DEFAULT.IsWounded)
            json["b"] = IsWounded;
        if (IsDead != DEFAULT.IsDead)
            json["c"] = IsDead;
        if (LookPreventionState != DEFAULT.LookPreventionState)
            json["d"] = LookPreventionState;
        // Compared by reference, so any non-null ability is written.
        if (DeathAbility != DEFAULT.DeathAbility)
            json["e"] = DeathAbility;
        if (UID != DEFAULT.UID)
            json["f"] = UID;
        if (UnitUID != DEFAULT.UnitUID)
            json["g"] = UnitUID;
        if (ShowHealthBar != DEFAULT.ShowHealthBar)
            json["h"] = ShowHealthBar;
        if (RespawnLocation != DEFAULT.RespawnLocation)
            json["i"] = RespawnLocation;
        // Key "j" is written when BaseUnitInfo equals the default, not when it differs; otherwise
        // FromJson falls back to the cache lookup by UnitUID.
        if (UnitInfo.Equals(BaseUnitInfo, DEFAULT.BaseUnitInfo))
            json["j"] = BaseUnitInfo;
    }
}
