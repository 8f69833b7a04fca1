/*
 * A shared factory with no state. create clones the prefab at the data's start pose and adds a
 * Projectile component if the prefab lacks one. It copies the flight settings across and calls
 * reset last, because reset reads those fields. It logs and returns null when the clone is not a
 * GameObject.
 */
using UnityEngine;

public class ProjectileFactory
{
	public static readonly ProjectileFactory Instance = new ProjectileFactory();
	
    public Projectile create(ref ProjectileData data)
    {
        var go = UnityEngine.Object.Instantiate(data.prefab, data.startPoint, data.startRotation) as GameObject;
		
		if (null == go)
		{
			DebugUtils.LogError("Can't create projectile object.");
			return null;
		}
		
		var p = go.GetComponent<Projectile>();
        if (p == null)
        {
            p = go.AddComponent<Projectile>();
        }

		p.parabolicAngle = data.parabolicAngle;
        if (data.takeAngleFromSocket)
        {
            Vector3 rot = data.startRotation * Vector3.forward;
            // The angle between the forward vector and its horizontal projection: a forward of
            // (0,0.5,0.866) gives 30. The angle is unsigned, so a downward tilt also yields a
            // positive value, and the int cast truncates, turning 29.9 into 29.
            p.parabolicAngle = (int)Vector3.Angle(new Vector3(rot.x, 0, rot.z), rot); 
        }

        p.trajectory = data.trajectory;
		p.velocity  = data.velocity;
		p.autoremoveOnHit = data.autoremoveOnHit;
		p.hitCallback = data.hitCallback;
		p.startPoint  = data.startPoint;
		p.targetPoint = data.targetPoint;
        p.reset();

        return p;
    }
}
