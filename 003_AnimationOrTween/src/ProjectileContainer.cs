using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The projectiles a character can fire, by name (read by CharacterAnimationEventHandler).
/// </summary>
public class ProjectileContainer : MonoBehaviour {
	public List<ProjectileData> projectiles = new List<ProjectileData>();

	/// <summary>
	/// The first entry with this name, or null when none matches.
	/// </summary>
	public ProjectileData GetProjectileData(string name) {
		return projectiles.Find(data => data.name == name);
	}
}
