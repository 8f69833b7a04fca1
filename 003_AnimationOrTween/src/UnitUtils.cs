/*
 * Extension helpers that apply a named ability to each unit in a list, pass tiles to a callback
 * when an ability or a card accepts them, pick the unit on a tile with the highest help priority,
 * and find a card by its id.
 */
using UnityEngine;
using System.Collections.Generic;

public static class UnitUtils
{
	public static void DoForAllWithAbility( this List<BaseUnit> source, string name )
	{
		// Each unit is both the source and the target of its own ability, and units without that
		// ability are skipped.
		source.ForEach( c => { var ability = c.GetAbilityByUIDFromBaseUnitData(name); if( ability != null ) ability.ApplyAbility( c, c, null ); } );
	}
}

public static class TileUtils
{
	public static void DoForAllInRange( this List<Tile> source, List<Ability> ranges, Callback<Tile> callback )
	{
		// Tiles form the outer loop, so the callbacks arrive grouped by tile, in list order.
		for( int i = 0; i < source.Count; i++ )
		{
			for( int j = 0; j < ranges.Count; j++ )
			{
				if( ranges[j].IsValidTarget( source[i] ) )
				{
					callback( source[i] );
				}
			}
		}
	}

	public static void DoForAllInRange( this List<Tile> source, Ability range, Callback<Tile> callback )
	{
		for( int i = 0; i < source.Count; i++ )
		{
			if( range.IsValidTarget( source[i] ) )
			{
				callback( source[i] );
			}
		}
	}

	public static void DoForAllInRange( this List<Tile> source, Card card, Callback<Tile> callback )
	{
		for( int i = 0; i < source.Count; i++ )
		{
			if( card.CanUseOnTile( source[i] ) )
			{
				callback( source[i] );
			}
		}
	}

	/// <summary>
	/// The grid's name for DoForAllInRange: the callback gets each tile once per ability (or the
	/// card) that can target it.
	/// </summary>
	public static void FilterTileByAbility( List<Tile> source, IList<Ability> abilities, Callback<Tile> callback )
	{
		// The IList is copied because the extension method takes a List.
		source.DoForAllInRange( new List<Ability>( abilities ), callback );
	}

	public static void FilterTileByAbility( List<Tile> source, Card card, Callback<Tile> callback )
	{
		source.DoForAllInRange( card, callback );
	}

	/// <summary>
	/// Returns null when no visible, unremoved unit is on the tile; a helpPriority of -1 or less
	/// can never win, and the strict comparison keeps the first of equal ones.
	/// </summary>
	public static BaseUnit HighestPriorityVisibleUnit( this Tile source )
	{
		var units = source.GetAllUnits().FindAll(c => c.IsVisibleNow && !c.IsMarkedAsRemoved );

		BaseUnit res = null;
		int score = -1;

		foreach( var u in units )
		{
			if( u.helpPriority > score )
			{
				res = u;
				score = u.helpPriority;
			}
		}

		return res;
	}
}

public static class CardUtils
{



	public static Card GetWithUID( this List<Card> list, int uid ) { return list.Find( obj=>uid == obj.GetUID() ); }
}
