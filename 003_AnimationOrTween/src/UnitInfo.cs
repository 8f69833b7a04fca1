/*
 * Describes a unit's catalogue details, such as name, images, texts, rarity, category and power
 * types, and converts them to and from a Hashtable keyed mostly by single letters. The localized
 * properties derive lookup keys from name alone, and HasLocalizedName reports whether such a key
 * exists. ToJsonObject writes only fields that differ from the static DEFAULT, and FromJson sets
 * only fields whose key is present. Equality and hashing are overridden, and BaseUnitData's
 * serializer relies on the overloaded operator to decide whether to write its info.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// 背景、ファイルパス	
/// </summary>
public class UnitInfo : JsonInterface
{
	/// <summary>
	/// Baseline for ToJsonObject; its field values decide which fields are omitted, so it must not
	/// be altered.
	/// </summary>
	public static UnitInfo DEFAULT = new UnitInfo();
	
	/// <summary>名前。基本的にファイル名と同名とする</summary>
	public string name;
	/// <summary>商品レア度(0-5)</summary>
	public int rarity;
	/// <summary>ゲーム内種別(基本兵,将校,脱出兵,英雄)</summary>
	public int category;
	/// <summary>習性(NOWA,RECON,FC)</summary>
	public int habit;
	/// <summary>製造元組織(UROBOS)</summary>
	public int manufacturer;
	/// <summary>地上動力(0:なし,1:Deviser系,2:DIVN系)</summary>
	public int groundPower;
	/// <summary>水上動力(0:なし,1:Deviser系,2:DIVN系)</summary>
	public int waterPower;
	/// <summary>重力場動力(0:なし,1:Deviser系,2:DIVN系)</summary>
	public int gravityPower;
	/// <summary>フレーバーテキスト.</summary>
	public string flavorText = string.Empty;
	/// <summary>メイン画像</summary>
	public string mainImage = string.Empty;
	/// <summary>ロゴ画像</summary>
	public string logoImage = string.Empty;
	/// <summary>センチュリオン達のコメント</summary>
	public string centurionComment = string.Empty;

	/// <summary>多言語化された名前</summary>
	public string localizedName {
		// Builds a lookup key from the upper-cased name, e.g. name "tank" gives "UNIT_NAME_TANK";
		// a null or empty name gives an empty string rather than a bare prefix. The next three
		// properties follow the same pattern with their own prefix.
		get{	return !string.IsNullOrEmpty(name)	? "UNIT_NAME_"+name.ToUpper()							: string.Empty; }
	}
	/// <summary>多言語化されたクラス情報</summary>
	public string localizedClass {
		get{	return !string.IsNullOrEmpty(name)	? "UNIT_CLASS_"+name.ToUpper()						: string.Empty; }
	}
	/// <summary>多言語化されたフレーバーテキスト</summary>
	public string localizedDescription {
		get{	return !string.IsNullOrEmpty(name)	? "UNIT_DESCRIPTION_"+name.ToUpper()					: string.Empty; }
	}
	/// <summary>多言語化された短いフレーバーテキスト</summary>
	public string localizedShortDescription {
		get{	return !string.IsNullOrEmpty(name)	? "UNIT_SHORTDESCRIPTION_"+name.ToUpper()			: string.Empty; }
	}

	/// <summary>
	/// True exactly when name is non-empty, the only case in which localizedName is not empty.
	/// </summary>
	public bool HasLocalizedName(){
		return !string.IsNullOrEmpty(localizedName);
	}

	/// <summary>What the unit is on the field: "Unit", "ExtraUnit" (from an extra card) or a boost.</summary>
	public string Role = "Unit";
	/// <summary>Text the opponent sees when a card of this unit is played hidden.</summary>
	public string invisibleCardUsingMessage = string.Empty;

	public UnitInfo() {}
	/// <summary>
	/// Keys a to l map to fields in a different order from the declarations (j water, k gravity, l
	/// ground), while Role and invisibleCardUsingMessage use their full names. Absent keys leave
	/// current values, so a fresh instance keeps its initializers.
	/// </summary>
	public override void FromJson (Hashtable json)
	{
		if(json.Contains("a")) name 	= (string)json["a"];												//name
		if(json.Contains("b")) flavorText	= (string)json["b"];												//flavor text
		if(json.Contains("c")) mainImage 	= (string)json["c"];												//large image name
		if(json.Contains("d")) logoImage 	= (string)json["d"];												//small image name
		if(json.Contains("e")) rarity 	= (int)json["e"];													//rarelity
		if(json.Contains("f")) category 	= (int)json["f"];													//unit category    基本兵,将校,脱出兵,英雄
		if(json.Contains("g")) centurionComment 	= (string)json["g"];												//centurion comments
		if(json.Contains("h")) habit 	= (int)json["h"];													//unit category  NOWA,RECON,FC
		if(json.Contains("i")) manufacturer 	= (int)json["i"];													//unit category   UROBOS
		if(json.Contains("j")) waterPower 	= (int)json["j"];													//WET(H2O)動力 1:Deviser系 2:DIVN系
		if(json.Contains("k")) gravityPower 	= (int)json["k"];
		if(json.Contains("l")) groundPower 	= (int)json["l"];
		if(json.Contains("Role")) Role = (string)json["Role"];
		if(json.Contains("invisibleCardUsingMessage")) invisibleCardUsingMessage = (string)json["invisibleCardUsingMessage"];
	}
	public override void ToJsonObject (Hashtable json)
	{
		// DEFAULT.name is null, so an empty-string name still differs and is written.
		if(name != DEFAULT.name)						{	json["a"]	= name;		}
		if(flavorText != DEFAULT.flavorText)						{	json["b"]	= flavorText;		}
		if(mainImage != DEFAULT.mainImage)						{	json["c"]	= mainImage;		}
		if(logoImage != DEFAULT.logoImage)						{	json["d"]	= logoImage;		}
		if(rarity != DEFAULT.rarity)						{	json["e"]	= rarity;		}
		if(category != DEFAULT.category)						{	json["f"]	= category;		}
		if(centurionComment != DEFAULT.centurionComment)						{	json["g"]	= centurionComment;		}
		if(habit != DEFAULT.habit)						{	json["h"]	= habit;		}
		if(manufacturer != DEFAULT.manufacturer)						{	json["i"]	= manufacturer;		}
		if(waterPower != DEFAULT.waterPower)						{	json["j"]	= waterPower;		}
		if(gravityPower != DEFAULT.gravityPower)						{	json["k"]	= gravityPower;		}
		if(groundPower != DEFAULT.groundPower)						{	json["l"]	= groundPower;		}
		if(Role != DEFAULT.Role)						{	json["Role"]	= Role;		}
		if(invisibleCardUsingMessage != DEFAULT.invisibleCardUsingMessage)	{	json["invisibleCardUsingMessage"]	= invisibleCardUsingMessage;		}
	}
	/// <summary>
	/// Equal when the other object is a UnitInfo with the same name, texts, images, rarity,
	/// category, comment, habit and three power values; manufacturer, Role and
	/// invisibleCardUsingMessage take no part. A null argument fails the type test and gives false.
	/// </summary>
	public override bool Equals (object o)
	{
		if(o is UnitInfo &&
		   ((UnitInfo)o).name == name &&
		   ((UnitInfo)o).flavorText == flavorText &&
		   ((UnitInfo)o).mainImage == mainImage &&
		   ((UnitInfo)o).logoImage == logoImage &&
		   ((UnitInfo)o).rarity == rarity &&
		   ((UnitInfo)o).category == category &&
		   ((UnitInfo)o).centurionComment == centurionComment &&
		   ((UnitInfo)o).habit == habit &&
		   ((UnitInfo)o).waterPower == waterPower &&
		   ((UnitInfo)o).gravityPower == gravityPower &&
		   ((UnitInfo)o).groundPower == groundPower
		   )return true;
		
		return false;
	}
	/// <summary>
	/// Calls Equals on the left operand when it is not null; a null left side equals only a null
	/// right side.
	/// </summary>
	public static bool operator==(UnitInfo lhs, UnitInfo rhs){return object.ReferenceEquals(lhs, null) ? object.ReferenceEquals(rhs, null) : lhs.Equals(rhs);}
	public static bool operator!=(UnitInfo lhs, UnitInfo rhs){return !(lhs == rhs);}
	/// <summary>
	/// Hashes the string returned by ToJsonString rather than combining fields directly.
	/// </summary>
	public override int GetHashCode() {
		return this.ToJsonString().GetHashCode();
	}
}
