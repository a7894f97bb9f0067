// Stand-in for Unity's value types and math (Vector2, Vector3, Color32, Mathf, Random, Keyframe,
// AnimationCurve): only the members that src/ calls, with Unity's behaviour.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public static float Distance(Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Math.Clamp(t, 0f, 1f);
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		// Approximate, as Unity's.
		public static bool operator ==(Vector3 a, Vector3 b) { Vector3 d = a - b; return d.x * d.x + d.y * d.y + d.z * d.z < 1e-10f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object o) { return o is Vector3 v && this == v; }
		public override int GetHashCode() { return (x, y, z).GetHashCode(); }
		public override string ToString() { return $"({x}, {y}, {z})"; }
	}

	public struct Vector2 {
		public float x, y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public Vector2 normalized {
			get { float m = (float)Math.Sqrt(x * x + y * y); return m > 1e-5f ? new Vector2(x / m, y / m) : new Vector2(0, 0); }
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator -(Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator *(Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return $"({x}, {y})"; }
	}

	/// <summary>
	/// Empty here, unlike Unity's Color32, which holds r, g, b and a bytes.
	/// </summary>
	public struct Color32 {
	}

	public static class Mathf {
		public static float Pow(float f, float p) {
			return (float)Math.Pow(f, p);
		}

		public static float Round(float f) {
			return (float)Math.Round(f, MidpointRounding.ToEven);
		}

		public static bool Approximately(float a, float b) {
			return Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
		}
	}

	public static class Random {
		/// <summary>
		/// Seeded with 1, and reseeded with 1 by Host.Reset, so every run repeats the same numbers,
		/// unlike Unity, which seeds its generator differently at each start.
		/// </summary>
		internal static System.Random generator = new System.Random(1);

		/// <summary>Between min and max, both included.</summary>
		public static float value { get { return generator.Next(0, (1 << 24) + 1) / (float)(1 << 24); } }

		/// <summary>The int range excludes max.</summary>
		public static int Range(int min, int max) {
			return min < max ? generator.Next(min, max) : min;
		}

		public static float Range(float min, float max) {
			return min + (max - min) * value;
		}
	}

	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
		}
	}

	/// <summary>Keys with flat tangents: halfway in time is halfway in value; outside the keys, the end key's value.</summary>
	public class AnimationCurve {
		readonly List<Keyframe> keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = new List<Keyframe>(keys);
			this.keys.Sort((a, b) => a.time.CompareTo(b.time));
		}

		/// <summary>The new key's index, or -1 where a key has that time.</summary>
		public int AddKey(float time, float value) {
			if (keys.Exists(k => k.time == time)) {
				return -1;
			}
			int i = keys.FindIndex(k => k.time > time);
			i = i < 0 ? keys.Count : i;
			keys.Insert(i, new Keyframe(time, value));
			return i;
		}

		public float Evaluate(float time) {
			if (time <= keys[0].time) {
				return keys[0].value;
			}
			for (int i = 1; i < keys.Count; i++) {
				if (time < keys[i].time) {
					Keyframe a = keys[i - 1], b = keys[i];
					float s = (time - a.time) / (b.time - a.time);
					return a.value + (b.value - a.value) * s * s * (3 - 2 * s);
				}
			}
			return keys[keys.Count - 1].value;
		}
	}
}
