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
    /// What the card is (read by Card.LoadConfig): the ability it uses when played, whether it
    /// places a unit or is an extra card, whether the opponent sees it (else it shows
    /// invisibleCardUsingMessage), when it protects from loss, and its info (default: the unit's).
    /// </summary>
    public Ability card_ability;
    public bool isUnit;
    public bool isExtraCard;
    public bool isVisibleForOpponent = true;
    public string invisibleCardUsingMessage = string.Empty;
    public Card.LossPrevention preventLoss;
    private UnitInfo cardInfo;

    public UnitInfo card_info
    {
        get { return cardInfo ?? BaseUnitInfo; }
    }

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
        if (json.Contains("card_ability"))
            card_ability = ((Hashtable)json["card_ability"]).toObject<Ability>();
        if (json.Contains("isUnit"))
            isUnit = (bool)json["isUnit"];
        if (json.Contains("isExtraCard"))
            isExtraCard = (bool)json["isExtraCard"];
        if (json.Contains("isVisibleForOpponent"))
            isVisibleForOpponent = (bool)json["isVisibleForOpponent"];
        if (json.Contains("invisibleCardUsingMessage"))
            invisibleCardUsingMessage = (string)json["invisibleCardUsingMessage"];
        // A number is the LossPrevention value; true/false mean ALWAYS/NEVER.
        if (json.Contains("preventLoss"))
            preventLoss = json["preventLoss"] is bool ? ((bool)json["preventLoss"] ? Card.LossPrevention.ALWAYS : Card.LossPrevention.NEVER) : (Card.LossPrevention)(int)json["preventLoss"];
        if (json.Contains("card_info"))
            cardInfo = ((Hashtable)json["card_info"]).toObject<UnitInfo>();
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
        if (card_ability != null)
            json["card_ability"] = card_ability;
        json["isUnit"] = isUnit;
        json["isExtraCard"] = isExtraCard;
        json["isVisibleForOpponent"] = isVisibleForOpponent;
        json["invisibleCardUsingMessage"] = invisibleCardUsingMessage;
        json["preventLoss"] = (int)preventLoss;
        if (cardInfo != null)
            json["card_info"] = cardInfo;
    }
}
