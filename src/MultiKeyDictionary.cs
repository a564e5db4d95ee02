/*
 * Maps a first key to an inner dictionary keyed by a second key, so callers can write d[a][b] =
 * value.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiKeyDictionary<T1, T2, T3> : Dictionary<T1, Dictionary<T2, T3>> {
	/// <summary>
	/// Hides the base indexer; reading a missing first key adds an empty inner dictionary, so a
	/// read never throws but does grow the outer map.
	/// </summary>
	public Dictionary<T2, T3> this[T1 key] {
		get {
			if(!ContainsKey(key)) {
				Add(key, new Dictionary<T2, T3>());
			}
			Dictionary<T2, T3> d;
			TryGetValue(key, out d);
			return(d);
		}
	}

	/// <summary>
	/// Checks both levels without creating entries; a missing first key returns false.
	/// </summary>
	public bool ContainsKey(T1 key1, T2 key2)
	{
		Dictionary<T2, T3> d;
		TryGetValue(key1, out d);
		if(d == null)
		{
			return false;
		}
		return d.ContainsKey(key2);
	}
}
