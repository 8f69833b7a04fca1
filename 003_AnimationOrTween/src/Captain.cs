using UnityEngine;

/// <summary>
/// The captain: his special attack throws a hook, which the animation moves while moveHook is set.
/// </summary>
public class Captain : Character
{
	public Transform hook;
	public bool moveHook;
}
