/*
 * Collects the tiles that lie within a given move cost of a source tile, either by spreading
 * outward from its neighbours or by testing every cell of the grid.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public static class GridHelper {
	/// <summary>
	/// Starts from the source's neighbours and only expands past tiles whose cost from the source
	/// is within f, so tiles behind out-of-range tiles are not reached. The source is pre-marked,
	/// so it is not added.
	/// </summary>
	public static List<Tile> BreadthFirstSearch(Tile t, int f) {
		if(f == 0) {
			return new List<Tile>();
		}
		
		HashSet<Tile> hash = new HashSet<Tile>();
		Queue<Tile> queue = new Queue<Tile>();
		List<Tile> list = new List<Tile>();
		
		foreach(Tile t2 in t.AllNeighbours) {
			queue.Enqueue(t2);
		}
		hash.Add(t);
		
		while(queue.Count > 0) {
			Tile t2;
			t2 = queue.Dequeue();
			hash.Add(t2);
			
			if(t.GetMoveCost(t2) <= f) {
				list.Add(t2);
				
				foreach(Tile  t3 in t2.AllNeighbours) {
					// The queue check keeps a tile shared by two frontier tiles from being
					// enqueued twice.
					if(!hash.Contains(t3) && !queue.Contains(t3)) {
						queue.Enqueue(t3);
					}
				}
			}
		}
		return list;
	}
	
	public static List<Tile> BreadthFirstSearch3(Tile source, int range) {
		if(range == 0) {
			return new List<Tile>();
		}
		
		List<Tile> results = new List<Tile>();
		List<Tile> mapTiles = GridManager.Instance.Grid.GetCells();
		
		// Tests every cell of the grid against the range with no connectivity requirement, so the
		// cost is one check per cell.
		foreach(Tile t in mapTiles) {
			if(source.GetMoveCost(t) <= range) {
				results.Add(t);
			}
		}
		
		return results;
	}
}
