/*
 * Plain stand-in for the Unity engine's physics queries over axis-aligned box colliders: Raycast,
 * Linecast and OverlapSphere honour the layer mask, skip inactive or destroyed objects, and a ray
 * does not hit a box that contains its origin. Rigidbody only holds its values.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Collider : Component {
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = Vector3.one;

		/// <summary>
		/// Box bounds here come from position, center and size alone and ignore the transform's
		/// rotation and scale, unlike Unity, whose box collider turns and scales with its
		/// transform.
		/// </summary>
		internal Vector3 min { get { return transform.position + center - size * 0.5f; } }
		internal Vector3 max { get { return transform.position + center + size * 0.5f; } }
	}

	public class Rigidbody : Component {
		public bool isKinematic;
		public bool useGravity = true;
	}

	public struct RaycastHit {
		public Vector3 point;
		public Vector3 normal;
		public Collider collider;
	}

	public static class Physics {
		static IEnumerable<BoxCollider> Boxes(int layerMask) {
			return Engine.objects.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
				.SelectMany(o => o.GetComponents<BoxCollider>()).ToList();
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance, int layerMask) {
			RaycastHit hit;
			return Raycast(origin, direction, out hit, maxDistance, layerMask);
		}

		// The nearest box face that the ray reaches within maxDistance, found by slab intersection.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) {
			hitInfo = new RaycastHit();
			float length = direction.magnitude;
			if (length == 0f) return false;
			Vector3 d = direction * (1f / length);
			float nearest = maxDistance;
			bool found = false;
			foreach (BoxCollider box in Boxes(layerMask)) {
				Vector3 min = box.min, max = box.max;
				bool inside = true, miss = false;
				float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
				int face = -1;
				for (int i = 0; i < 3; i++) {
					inside &= origin[i] > min[i] && origin[i] < max[i];
					if (Math.Abs(d[i]) < 1e-9f) {
						miss |= origin[i] < min[i] || origin[i] > max[i];
						continue;
					}
					float t1 = (min[i] - origin[i]) / d[i], t2 = (max[i] - origin[i]) / d[i];
					if (Math.Min(t1, t2) > enter) {
						enter = Math.Min(t1, t2);
						face = i;
					}
					exit = Math.Min(exit, Math.Max(t1, t2));
				}
				if (inside || miss || face == -1 || enter < 0f || enter > exit || enter > nearest) continue;
				nearest = enter;
				found = true;
				Vector3 normal = Vector3.zero;
				if (face == 0) normal.x = -Math.Sign(d.x);
				if (face == 1) normal.y = -Math.Sign(d.y);
				if (face == 2) normal.z = -Math.Sign(d.z);
				hitInfo = new RaycastHit { point = origin + d * enter, normal = normal, collider = box };
			}
			return found;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask) {
			return Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask);
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) {
			return Boxes(layerMask).Where(box => {
				Vector3 min = box.min, max = box.max;
				float dx = Math.Max(Math.Max(min.x - position.x, position.x - max.x), 0f);
				float dy = Math.Max(Math.Max(min.y - position.y, position.y - max.y), 0f);
				float dz = Math.Max(Math.Max(min.z - position.z, position.z - max.z), 0f);
				return dx * dx + dy * dy + dz * dz <= radius * radius;
			}).ToArray<Collider>();
		}
	}
}
