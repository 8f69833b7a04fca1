using System;
using UnityEngine;

/// <summary>
/// A named attach point of a model (ObjectSocketSystem): the bone to attach to (none: the object
/// itself) and the local position, rotation (Euler angles) and scale of what is attached.
/// </summary>
[Serializable]
public class ObjectSocket
{
	public string name;
	public Transform bone;
	public Vector3 position;
	public Vector3 rotation;
	public Vector3 scale = Vector3.one;
}
