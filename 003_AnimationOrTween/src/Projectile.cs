/*
 * Moves a projectile from startPoint to targetPoint along a line or a parabola and reports the
 * hit. Callers set the public fields and then call reset, as ProjectileFactory does. reset places
 * and aims the object, works out the travel time and, for parabolas, a middle control point.
 * Update then advances the projectile each frame while complete is true, which here means it is
 * still in flight. On arrival, or at once when GameController.Instance.SkipReplay is set, complete
 * is cleared, the object is optionally destroyed, and hitCallback runs once.
 */
using System;
using UnityEngine;

public class Projectile : MonoBehaviour
{
    public enum TrajectoryType {
		Linear = 0,
		Parabolic = 1,
	}
		
	public TrajectoryType trajectory;
	
	public float velocity = 1.0f;
	[HideInInspector]
	public float effectLifeTime = 1.0f;
	public bool autoremoveOnHit = true;
	
	public int parabolicAngle = 45;
	
	[HideInInspector]
	public Vector3 startPoint   = Vector3.zero;
	[HideInInspector]
	public Vector3 targetPoint  = Vector3.up; // Y - up
	
	public Action<Projectile> hitCallback;
	
	// internal members
	private Vector3 	m_unitDirection;
	private Vector3 	m_parabolicTargetPoint;
	/// <summary>
	/// Total flight time in seconds: path length divided by velocity.
	/// </summary>
	private float 		m_timeMove;
	
	/// <summary>
	/// Holds the squared path length, which is compared against the squared distance flown so far.
	/// </summary>
	float          m_lenPathCover    = float.Epsilon; // Used only for linear trajectory
	/// <summary>
	/// Accumulates the seconds elapsed since reset; distance flown is this value times velocity.
	/// reset does not zero it.
	/// </summary>
	float          m_lenPathToCover  = float.Epsilon;
	
	/// <summary>
	/// True while in flight; cleared at the hit so the destroy and the callback run only once.
	/// </summary>
	bool      complete = true;
	
	public float TimeMove {
		get {
			return m_timeMove;
		}
	}
	
	// Use this for initialization	
	public void reset() 
	{		
		transform.position = startPoint;
		
		// calculate traveling direction, unit vector
		Vector3 directionVector = targetPoint - startPoint;
		// If startPoint equals targetPoint, the direction is zero and the hit comes on the first
		// frame: the squared length is 0 for linear, and t clamps to 1 for parabolic.
		transform.forward = directionVector;
		m_unitDirection = directionVector.normalized;
		
		switch(trajectory)
		{
			case TrajectoryType.Linear:
				// Stored squared so MoveLinear can compare without a square root. A target 3 right
				// and 4 up stores 25, which is reached once 5 units are flown, after 1 s at
				// velocity 5.
				m_lenPathCover = directionVector.sqrMagnitude;
				m_timeMove       = directionVector.magnitude / velocity;
				break;
			
			case TrajectoryType.Parabolic:
				float len = directionVector.magnitude;
				m_timeMove = len / velocity;
			
				m_parabolicTargetPoint = m_unitDirection;
				// 0.0174532924 converts degrees to radians. For start (0,0,0), target (10,0,0) and
				// 45°, the unit vector (1,0,0) becomes (1,0.707,0), then (5,3.54,0) after scaling
				// by half the length: a point above the midpoint.
				m_parabolicTargetPoint.y += Mathf.Sin( 0.0174532924f * parabolicAngle);
				m_parabolicTargetPoint  *= len/2;
				m_parabolicTargetPoint  += startPoint;
				break;
			
			default:
				DebugUtils.LogError("Unknown value in Enum 'Projectile.TrajectoryType'");
				break;
		}
	}
	
	/// Update() updates trajectory calculation every frame depending on selected trajectory.
	void Update () 
	{
        if (GameController.Instance != null)
        {
            // The skip path finishes without moving the projectile to the target, and clearing
            // complete stops any further movement.
            if (complete && GameController.Instance.SkipReplay)
            {
                if (autoremoveOnHit)
                {
                    gameObject.SetActive(false);
                    Destroy(gameObject);
                }

                if (hitCallback != null)
                    hitCallback(this);

                complete = false;
            }
        }

		if (complete)
		{			
			switch(trajectory)
			{
				case TrajectoryType.Linear:
					MoveLinear(Time.deltaTime);
					break;
				
				case TrajectoryType.Parabolic:
					MoveParabolic(Time.deltaTime);
					break;
				
				default:
					break;
			}			
		}
	}
	
	private void MoveLinear(float deltaTime)
	{
        // Position is not clamped, so the final frame can place the projectile past the target by
        // up to velocity times deltaTime before the hit fires.
        m_lenPathToCover += deltaTime;
        Vector3 lenPath = m_unitDirection * ( m_lenPathToCover * velocity );
        
        transform.position = startPoint + lenPath;
		
        if ( lenPath.sqrMagnitude >= m_lenPathCover )
		{
			complete = false;
			
			if (autoremoveOnHit) 
			{
				gameObject.SetActive(false);
				Destroy(gameObject);
			}
			
			if (hitCallback != null)
			{
				hitCallback(this);
			}
		}
	}
	
	private void MoveParabolic(float deltaTime)
	{
		if (complete == true)
		{
			m_lenPathToCover += deltaTime;
			
			// Progress is the share of flight time elapsed; Clamp01 makes the last frame land
			// exactly on t = 1.
			float t = Mathf.Clamp01(m_lenPathToCover / m_timeMove);
			
			Vector3 finish = Geometry.getParabolicPosition(ref startPoint, ref m_parabolicTargetPoint, ref targetPoint, t);
			// Turning toward the next point before moving keeps the nose along the direction of
			// travel.
			transform.LookAt(finish);
            transform.position = finish;

			if (t >= 1.0f) 
			{
				complete = false;
				
				if (autoremoveOnHit) 
				{
					gameObject.SetActive(false);
					Destroy(gameObject);
				}
				
				if (hitCallback != null) 
				{
					hitCallback(this);
				}
			}
		}
	}
	
	/// <summary>
	/// Hides the projectile now and removes it after effectLifeTime seconds.
	/// </summary>
	public void makeEffect()
	{
		gameObject.SetActive(false);
		Destroy(gameObject, effectLifeTime);
	}
}
