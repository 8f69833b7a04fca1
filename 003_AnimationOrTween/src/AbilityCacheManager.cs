using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Summary:
///     Caches all the abilities for quick lookup when sever messages are send that include ability UIDs.
/// </summary>
public class AbilityCacheManager 
{
	// Instance
	private static AbilityCacheManager mInstance = null;
	
	//--- Members ---
	private List<Ability> mCachedAbilities = new List<Ability>();
	
	// Instance Property
	public static AbilityCacheManager instance
	{
		get { return mInstance; }
	}

	/// <summary>
	/// Creates the instance and loads it from resources on the first call only; later calls leave
	/// the existing cache untouched, and instance is null until this runs.
	/// </summary>
	public static void Initialize()
	{
		if(mInstance == null)
		{
			mInstance = new AbilityCacheManager();	
			mInstance.LoadFromResources();
		}
	}

	public void ClearCache()
	{
		mCachedAbilities.Clear();
	}
	
	public void LoadFromResources()
	{
		mCachedAbilities.Clear();
		
		ResourcesHelper.UnloadUnused();
		
		// Replaces the list with the loaded one, so abilities added earlier through AddAbility are
		// dropped.
		mCachedAbilities = ResourcesHelper.LoadCachedModel<Ability>("AbilitiesCache");
	}

	public void AddAbility(Ability ability)
	{
		// Abilities with a UID of zero or less are logged and skipped, and so are their children.
		if(ability.UID > 0)
		{
			mCachedAbilities.Add(ability);	
			
			// Child abilities are cached recursively. Duplicate UIDs are not checked; GetAbility
			// returns the first match.
			foreach (Ability childAbility in ability.QueryCreatedAbilities())
			{
				AddAbility(childAbility);
			}
		}
		else
		{
			DebugUtils.LogError("Trying to cache ability without UID.");	
		}
	}
	
	/// <summary>
	/// Linear scan over the cache; returns null when no ability has the UID.
	/// </summary>
	public Ability GetAbility(int uid)
	{
		foreach(Ability ability in mCachedAbilities)
		{
			if(ability.UID == uid)	
			{
				return ability;			
			}
		}
		
		return null;
	}
	
	public bool HasAbility(int uid)
	{
		return GetAbility(uid) != null;
	}

	// Names other classes use for the members above.
	public static AbilityCacheManager Instance { get { return mInstance; } }
}
