/*
 * Keeps a single in-memory list of unit cache entries and finds them by user id with a linear
 * scan. Init creates the instance and loads the list from "BaseUnitsCache" once. Instance stays
 * null until Init runs. SetBaseUnitCache adds entries only when userId is positive and logs any
 * other entry instead.
 */
using UnityEngine;

using System.Collections.Generic;

public class BaseUnitCacheManager
{
	static private BaseUnitCacheManager instance;

	private List <BaseUnitCache> unitCaches = new List <BaseUnitCache> ();

	public BaseUnitCacheManager ()
	{
	}

	static public BaseUnitCacheManager Instance
	{
		get { return instance; }
	}

	static public void Init ()
	{
		if (instance == null)
		{
			instance = new BaseUnitCacheManager ();
			instance.Load ();
		}
	}

	public void ClearCache ()
	{
		unitCaches.Clear ();
	}

	public void Load ()
	{
		unitCaches.Clear ();
		ResourcesHelper.UnloadUnused ();
		// This call replaces the list object entirely, so entries added before Load are dropped.
		unitCaches = ResourcesHelper.LoadCachedModel <BaseUnitCache> ("BaseUnitsCache");
	}

	public void SetBaseUnitCache (BaseUnitCache cache)
	{
		// Duplicates are not checked. A second entry with the same userId is appended, but lookups
		// keep returning the first match.
		if(cache.userId > 0)
		{
			unitCaches.Add (cache);
		}
		else
		{
			DebugUtils.Log ("Trying to cache BaseUnit without UID: "+cache.contractAddress);
		}
	}

	public BaseUnitCache GetBaseUnitCacheByUID(int uid)
	{
		foreach (BaseUnitCache cache in unitCaches)
		{
			if (cache.userId == uid)
			{
				return cache;
			}
		}
		return null;
	}

	public bool ContainsBaseUnitCached (int uid)
	{
		return GetBaseUnitCacheByUID (uid) != null;
	}

	public UnitInfo GetUnitInfoByUserId (int uid)
	{
		BaseUnitCache cache = GetBaseUnitCacheByUID (uid);

		return cache?.info;
	}

	public UnitInfo GetUnitById (int uid) { BaseUnitCache cache = GetBaseUnitCacheByUID (uid); return cache != null ? cache.info : null; }
}
