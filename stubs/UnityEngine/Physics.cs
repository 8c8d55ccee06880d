// Stand-in for Unity's Physics (UnityEngine): raycasts against collider bounds, trigger contacts by bounds overlap.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);
		}

		// Nearest hit among enabled colliders (triggers too) on active objects in layerMask; a box the ray starts in is not hit.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			var ray = new Ray(origin, direction);
			Collider nearest = null;
			float best = maxDistance;
			foreach (Collider c in Colliders())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				Bounds b = c.bounds;
				if (!b.Contains(origin) && b.IntersectRay(ray, out float d) && d <= best)
				{
					best = d;
					nearest = c;
				}
			}
			if (nearest == null) return false;
			hitInfo.collider = nearest;
			hitInfo.point = ray.GetPoint(best);
			hitInfo.distance = best;
			return true;
		}

		internal static List<Collider> Colliders()
		{
			var all = new List<Collider>();
			foreach (GameObject g in EngineHost.scene)
				if (g.activeInHierarchy)
					foreach (Component c in g.components) if (c is Collider col && col.enabled) all.Add(col);
			return all;
		}

		// Pairs touching after the last check; OnTriggerEnter goes to both objects when a pair starts touching.
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal static void CheckTriggers()
		{
			List<Collider> all = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Collider a = all[i], b = all[j];
					if (!(a.isTrigger || b.isTrigger) || a.gameObject == b.gameObject || !Overlap(a.bounds, b.bounds)) continue;
					now.Add((a, b));
					if (touching.Contains((a, b))) continue;
					a.gameObject.SendMessage("OnTriggerEnter", b);
					b.gameObject.SendMessage("OnTriggerEnter", a);
				}
			touching = now;
		}

		static bool Overlap(Bounds a, Bounds b)
		{
			Vector3 a0 = a.min, a1 = a.max, b0 = b.min, b1 = b.max;
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y && a0.z <= b1.z && b0.z <= a1.z;
		}
	}
}
