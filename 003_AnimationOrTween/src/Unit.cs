/*
 * Holds a unit's serializable state and converts it to and from a Hashtable of JSON values, plus
 * two small helper types used around ability effects. FromJson lets the base class read its part
 * through ReadState first, then copies each field whose key is present, so missing keys leave the
 * current value alone. ToJsonObject mirrors it: WriteState runs first, then each field is written
 * only when it differs from the shared DEFAULT instance. Most fields use one-letter keys and five
 * use their full names, and both methods must agree on every key.
 */
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 背景、ファイルパス	
/// </summary>

public class BaseUnitData : UnitStateData
{
	// More of the unit's state: JSON keys are the member names.
	public string identifier = "";
	public int speedRotate;
	public int attackerRank;
	public int targetRank;
	public bool applyAbilityParamsOnCreate;

	//サーバー同期を取るためのUID
	public int UID;
	
	//クリティカルヒットしたか
	public bool isCriticalHit;
	//該当ユニットが既に死んでいるかどうか
	public bool isDead;
	//既に画面上から消されているかどうか
	public bool isRemoved;

	/// <summary>
	/// エロメータ表示中は攻撃を行わない.
	/// </summary>		
	public bool isMeterShowing;

	/// <summary>クエスト画面中死んだら結果画面のアセット差し替える用</summary>
	public bool diedInQuest;

	/// <summary>色違いキャラの色 default:0 normal</summary>
	public int colorVariant;

	/// <summary>オーナー交代可能フラグ.</summary>
	public bool canChangeOwner = false;

	/// <summary>最後に行動した日付</summary>
	public int lastActionDate;
	/// <summary>最後に行動した0～9秒</summary>
	public int lastActionSecond;

	/// <summary>エロゲージ(SP)の最大値</summary>
	public int maxSp = 100;
	/// <summary>現在のエロメータ(SP)の値</summary>
	public int currentSp = -1;

	/// <summary>攻撃活性可否の判定</summary>
	public bool canAttack = true;

	/// <summary>地上作戦適正可否の判定</summary>
	public bool canMoveOnGround = true;
	///<summary>海上作戦適正可否の判定</summary>
	public bool canMoveOnSea = true;
	///<summary>天空作戦適正可否の判定</summary>
	public bool canMoveInAir = true;
	///<summary>攻撃目標</summary>
	public bool isAttackTarget = true;
	/// <summary>歩く速さ</summary>
	public float walkSpeed = 2;
	/// <summary>ユニット上部に表示する思考パターンのアイコン</summary>
	public string thinkingIcon = string.Empty;
	/// <summary>アビリティ一覧</summary>
	public List<Ability> abilities = new List<Ability>(0);
	
	/// <summary>シナリオ発生イベント一覧</summary>
	public List<UnitEventHandler> eventHandlers = new List<UnitEventHandler>();
	
	/// <summary>個別情報(背景、ファイルパス、捕まっている女など</summary>
	public UnitInfo info = new UnitInfo();
	
	/// <summary>ユニットが攻撃する範囲</summary>
	public int attackRange = int.MaxValue;
	
	/// <summary>
	/// Leaves every field at its initializer, which is the baseline DEFAULT captures.
	/// </summary>
	public BaseUnitData() {}
	/// <summary>
	/// Reference point for ToJsonObject: a field equal to DEFAULT's value is left out, and a fresh
	/// instance reading that output gets the value back from its initializer. Changing an
	/// initializer therefore changes what already-written data decodes to for any omitted field.
	/// </summary>
	public static readonly BaseUnitData DEFAULT = new BaseUnitData();
	
	/// <summary>
	/// Overwrites only fields whose key is present, so calling it on a populated instance merges
	/// rather than resets. The casts unbox, so a value boxed as another numeric type, such as a
	/// long for an int field, throws InvalidCastException.
	/// </summary>
	public override void FromJson (Hashtable json)
	{
		ReadState(json);
		if (json.Contains("identifier")) identifier = (string)json["identifier"];
		if (json.Contains("speedRotate")) speedRotate = (int)json["speedRotate"];
		if (json.Contains("attackerRank")) attackerRank = (int)json["attackerRank"];
		if (json.Contains("targetRank")) targetRank = (int)json["targetRank"];
		if (json.Contains("applyAbilityParamsOnCreate")) applyAbilityParamsOnCreate = (bool)json["applyAbilityParamsOnCreate"];

		// From here the keys are single letters and must match those in ToJsonObject; no field
		// uses q.
		if(json.Contains("a")) UID						= (int)json["a"];				// シリアルナンバー(UID)
		if(json.Contains("b")) isCriticalHit		= (bool)json["b"];				// クリティカルヒットしたか
		if(json.Contains("c")) maxSp				= (int)json["c"];				// ＳＰ（エロゲージ）の最大値
		if(json.Contains("d")) currentSp			= (int)json["d"];				// 現在のＳＰ（エロゲージ）
		if(json.Contains("e")) canAttack		= (bool)json["e"];				// 攻撃するかどうか
		if(json.Contains("f")) canMoveOnSea		= (bool)json["f"];				// 海上移動可能か否か
		if(json.Contains("g")) isAttackTarget		= (bool)json["g"];
		if(json.Contains("h")) isDead		= (bool)json["h"];				// 既に車両が死んだかどうか
		if(json.Contains("i")) isRemoved		= (bool)json["i"];				// 既に画面から消された
		if(json.Contains("j")) isMeterShowing		= (bool)json["j"];				// エロメータ表示中は攻撃を行わない
		// walkSpeed goes through MiniJsonExtensions.GetFloat instead of a direct unbox like the
		// other numeric fields.
		if(json.Contains("k")) walkSpeed				= (float)MiniJsonExtensions.GetFloat(json, "k");				// 歩くスピード
		if(json.Contains("l")) thinkingIcon						= (string)json["l"];			//アイコン名
		if(json.Contains("m")) colorVariant						= (int)json["m"];				// キャラの色(0,1,2,3…
		// The lists and the info object are replaced by what the MiniJsonExtensions helpers
		// return, not merged into the existing ones.
		if(json.Contains("n")) abilities = MiniJsonExtensions.toList<Ability>((ArrayList) json["n"]);
		if(json.Contains("o")) eventHandlers = MiniJsonExtensions.toList<UnitEventHandler>((ArrayList) json["o"]);
		if(json.Contains("p")) info = MiniJsonExtensions.toObject<UnitInfo>((Hashtable) json["p"]);
		if(json.Contains("r")) canMoveOnGround		= (bool)json["r"];				// 陸上移動可能か否か
		if(json.Contains("s")) diedInQuest		= (bool)json["s"];				// ＳＰが０になって
		if(json.Contains("t")) attackRange						= (int)json["t"];				// 攻撃できる範囲
		if(json.Contains("u")) lastActionDate						= (int)json["u"];				// 最後に行動した日付
		if(json.Contains("v")) lastActionSecond						= (int)json["v"];				// 最後に行動した0～9秒
		if(json.Contains("w")) canMoveInAir		= (bool)json["w"];				//空中移動可能か否か
	}
	
	/// <summary>
	/// Base state goes through WriteState with DEFAULT as baseline, then each field is added only
	/// when it differs from DEFAULT. Example: maxSp 100 and walkSpeed 3 give "k" = 3 but no "c",
	/// since 100 is DEFAULT's maxSp.
	/// </summary>
	public override void ToJsonObject (Hashtable json)
	{
		WriteState(json, DEFAULT);
		if (identifier != DEFAULT.identifier) json["identifier"] = identifier;
		if (speedRotate != DEFAULT.speedRotate) json["speedRotate"] = speedRotate;
		if (attackerRank != DEFAULT.attackerRank) json["attackerRank"] = attackerRank;
		if (targetRank != DEFAULT.targetRank) json["targetRank"] = targetRank;
		if (applyAbilityParamsOnCreate != DEFAULT.applyAbilityParamsOnCreate) json["applyAbilityParamsOnCreate"] = applyAbilityParamsOnCreate;

		if(UID 						!= DEFAULT.UID)						{	json["a"]		= UID;						}
		if(isCriticalHit		!= DEFAULT.isCriticalHit)			{	json["b"]		= isCriticalHit;			}
		if(maxSp				!= DEFAULT.maxSp)				{	json["c"]		= maxSp;			}
		if(currentSp			!= DEFAULT.currentSp)			{	json["d"]		= currentSp;			}
		if(canAttack		!= DEFAULT.canAttack)			{	json["e"]		= canAttack;			}
		if(canMoveOnSea		!= DEFAULT.canMoveOnSea)			{	json["f"]		= canMoveOnSea;			}
		if(isAttackTarget		!= DEFAULT.isAttackTarget)			{	json["g"]		= isAttackTarget;			}
		if(isDead		!= DEFAULT.isDead)			{	json["h"]		= isDead;			}
		if(isRemoved		!= DEFAULT.isRemoved)			{	json["i"]		= isRemoved;			}
		if(isMeterShowing		!= DEFAULT.isMeterShowing)			{	json["j"]		= isMeterShowing;			}
		if(walkSpeed				!= DEFAULT.walkSpeed)				{	json["k"]		= walkSpeed;			}
		if(thinkingIcon						!= DEFAULT.thinkingIcon)						{	json["l"]		= thinkingIcon;			}	
		if(colorVariant						!= DEFAULT.colorVariant)						{	json["m"]		= colorVariant;			}					
		// List has no value equality, so these checks compare references; any instance holding its
		// own list, even an empty one, writes n and o.
		if(abilities != DEFAULT.abilities) {	json["n"]		= abilities;	}
		if(eventHandlers != DEFAULT.eventHandlers) {	json["o"]		= eventHandlers;	}
		// Uses UnitInfo's overloaded operator, which compares the fields checked in
		// UnitInfo.Equals, so an info equal to the default by those fields is omitted.
		if(info != DEFAULT.info) {	json["p"]		= info;	}
		if(canMoveOnGround		!= DEFAULT.canMoveOnGround)			{	json["r"]		= canMoveOnGround;			}
		if(diedInQuest		!= DEFAULT.diedInQuest)			{	json["s"]		= diedInQuest;			}
		if(attackRange						!= DEFAULT.attackRange)						{	json["t"]		= attackRange;			}
		if(lastActionDate						!= DEFAULT.lastActionDate)						{	json["u"]		= lastActionDate;			}
		if(lastActionSecond						!= DEFAULT.lastActionSecond)						{	json["v"]		= lastActionSecond;			}
		if(canMoveInAir		!= DEFAULT.canMoveInAir)			{	json["w"]		= canMoveInAir;			}
	}
}

/** Effectの計算に一時的に使用する修正値 **/
public class ModifierData {
	public int                      addAbsoluteBaseValue;
	public int                      addPercentBaseValue;
	public double                   multiplyValue = 1f; 	//  1
	public int                      addAbsoluteValue; 	//  0
	public int                      addAbsoluteScaledBaseValue; 	//  0
	public int                      addPercentScaledBaseValue; 	//  0
	public double                   multiplyScaledValue = 1f; 	//  1
	public int                      addAbsoluteScaledValue; 	//  0
	public bool                     usedDecodedValues; 	//  false
	public List<AbilityEffect> effects = new List<AbilityEffect>();
	
	/// <summary>
	/// Returns each modifier to the same value as its initializer: additive terms to 0,
	/// multiplicative factors to 1, the flag to false, and the effect list emptied in place. Keep
	/// the two in step when adding a field, or a reused instance carries values over.
	/// </summary>
	public void Reset(){
	    addAbsoluteBaseValue = 0;      
	    addPercentBaseValue = 0;      
	    multiplyValue = 1f;    
	    addAbsoluteValue = 0;      
	    addAbsoluteScaledBaseValue = 0;      
	    addPercentScaledBaseValue = 0;      
	    multiplyScaledValue = 1f;    
	    addAbsoluteScaledValue = 0;      
	    usedDecodedValues = false;  
	    effects.Clear();
	}
}
/// <summary>
/// A reference type, so a method handed an instance can change value and the caller sees the
/// change.
/// </summary>
public class RefVal
{
    public double value;
    public AbilityEffectType effectType;
}
