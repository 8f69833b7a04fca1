using UnityEngine;

/// <summary>
/// One unit row of a team's store description: name, type, description and the unit's icon.
/// </summary>
public class UnitStoreDescription : MonoBehaviour
{
	public UILabel labelName;
	public UILabel labelType;
	public UILabel labelDescription;
	public UISprite icon;
}
