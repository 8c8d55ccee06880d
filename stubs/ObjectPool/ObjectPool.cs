// Stand-in for the ObjectPool extension methods: spawned copies of a prefab are reused once inactive.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPool
{
	static Dictionary<Transform, List<Transform>> pools = new Dictionary<Transform, List<Transform>>();

	public static void CreatePool(this Transform prefab)
	{
		if (!pools.ContainsKey(prefab)) pools[prefab] = new List<Transform>();
	}

	// An inactive copy from the pool, else a new one; active, at position and rotation.
	public static Transform Spawn(this Transform prefab, Vector3 position, Quaternion rotation)
	{
		List<Transform> pool;
		if (pools.TryGetValue(prefab, out pool))
		{
			foreach (Transform t in pool)
			{
				if (t != null && !t.gameObject.activeSelf)
				{
					t.parent = null;
					t.position = position;
					t.rotation = rotation;
					t.gameObject.SetActive(true);
					return t;
				}
			}
		}
		Transform copy = ((GameObject)Object.Instantiate(prefab.gameObject, position, rotation)).transform;
		copy.gameObject.SetActive(true);
		if (pool != null) pool.Add(copy);
		return copy;
	}
}
