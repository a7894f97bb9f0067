// Stand-in for Unity's physics as the scripts use it: axis-aligned boxes (no rotation), the 3D
// raycast for touches, 2D trigger contacts (run by Host) and Physics2D.LinecastAll.
using System;
using System.Linq;

namespace UnityEngine {
	public class Collider : Behaviour {
	}

	public class BoxCollider : Collider {
		public Vector3 size = Vector3.one, center;
	}

	public class Collider2D : Behaviour {
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size = new Vector2(1, 1), offset;

		internal void Bounds(out Vector3 min, out Vector3 max) {
			Physics.Box(transform, offset, size, out min, out max);
			min.z = float.MinValue;
			max.z = float.MaxValue;
		}

		internal bool Overlaps(BoxCollider2D other) {
			Bounds(out Vector3 a0, out Vector3 a1);
			other.Bounds(out Vector3 b0, out Vector3 b1);
			return a0.x <= b1.x && b0.x <= a1.x && a0.y <= b1.y && b0.y <= a1.y;
		}
	}

	public struct RaycastHit {
		public Vector3 point;
		public Collider collider;
	}

	public struct RaycastHit2D {
		public Vector2 point;
		public Collider2D collider;
	}

	public static class Physics {
		/// <summary>A box's world corners, scaled with its object.</summary>
		internal static void Box(Transform t, Vector3 center, Vector3 size, out Vector3 min, out Vector3 max) {
			Vector3 s = t.lossyScale, c = t.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
			min = c - half;
			max = c + half;
		}

		/// <summary>Where along origin + t * direction (t from 0) the line enters the box, or -1.</summary>
		internal static float Enter(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max) {
			float[] o = { origin.x, origin.y, origin.z }, d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
			float t0 = 0, t1 = float.MaxValue;
			for (int i = 0; i < 3; i++) {
				if (d[i] == 0) {
					if (o[i] < lo[i] || o[i] > hi[i]) {
						return -1;
					}
					continue;
				}
				float a = (lo[i] - o[i]) / d[i], b = (hi[i] - o[i]) / d[i];
				t0 = Math.Max(t0, Math.Min(a, b));
				t1 = Math.Min(t1, Math.Max(a, b));
			}
			return t0 <= t1 ? t0 : -1;
		}

		/// <summary>The nearest active BoxCollider that the ray crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			float best = float.MaxValue;
			foreach (BoxCollider box in Host.Active<BoxCollider>()) {
				Box(box.transform, box.center, box.size, out Vector3 min, out Vector3 max);
				float t = Enter(ray.origin, ray.direction, min, max);
				if (t >= 0 && t < best) {
					best = t;
					hit = new RaycastHit { point = ray.origin + ray.direction * t, collider = box };
				}
			}
			return hit.collider != null;
		}
	}

	public static class Physics2D {
		/// <summary>The active 2D boxes that the segment crosses, nearest first, with the point where it enters each.</summary>
		public static RaycastHit2D[] LinecastAll(Vector2 start, Vector2 end) {
			Vector2 d = end - start;
			return Host.Active<BoxCollider2D>()
				.Select(b => { b.Bounds(out Vector3 min, out Vector3 max); return (b, t: Physics.Enter(start, d, min, max)); })
				.Where(x => x.t >= 0 && x.t <= 1).OrderBy(x => x.t)
				.Select(x => new RaycastHit2D { collider = x.b, point = start + d * x.t }).ToArray();
		}
	}
}
