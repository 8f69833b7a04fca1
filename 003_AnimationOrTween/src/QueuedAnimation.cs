/*
 * Pairs a Unity AnimationState with a float time in a single value-type record.
 */
using UnityEngine;
public struct QueuedAnimation
{
	public AnimationState animationState;
	public float time;
}
