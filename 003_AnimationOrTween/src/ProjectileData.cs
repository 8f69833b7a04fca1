/*
 * A serializable description of one shot. Inspector fields choose the prefab, socket, trajectory,
 * speed and arc, while hidden fields carry the runtime callback, start pose and target that
 * ProjectileFactory.create copies onto the new Projectile.
 */
using System;
using UnityEngine;


[Serializable]
public class ProjectileData
{
	public string name;
	
	public GameObject prefab;
	public string socket;
	
    /// <summary>
    /// When true, the factory replaces parabolicAngle with the tilt of startRotation's forward
    /// vector.
    /// </summary>
    public bool takeAngleFromSocket;
    
	public Projectile.TrajectoryType		trajectory;
	
	public bool		applyActionOnHit = false;
	public bool		fireTargetHitOnHit = false;
	public bool		interruptHit = false;
	public GameObject hitEffect;
	
	public int     	parabolicAngle = 45;
    public float   	velocity = 1f;
	public bool    	autoremoveOnHit = true;
	public float   	heightOfTarget = 1f; // use to adjust center of target
	
	[HideInInspector]
	public Action<Projectile> 	hitCallback;
	
	[HideInInspector]
    public Vector3 	startPoint = Vector3.zero;
 	
	[HideInInspector]
    public Quaternion startRotation = Quaternion.identity;
	
	[HideInInspector]
    public Vector3 	targetPoint = Vector3.one;
}
