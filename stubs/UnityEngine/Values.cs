// Stand-in for the Unity engine (value types, Mathf, Random), written for this project.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		// Unity's == is approximate: equal when closer than 1e-5.
		public static bool operator ==(Vector2 a, Vector2 b) { float dx = a.x - b.x, dy = a.y - b.y; return dx * dx + dy * dy < 1e-10f; }
		public static bool operator !=(Vector2 a, Vector2 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector2 v && x == v.x && y == v.y; }
		public override int GetHashCode() { return HashCode.Combine(x, y); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0); }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y) : this(x, y, 0) { }
		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			float length = Mathf.Sqrt(axis.x * axis.x + axis.y * axis.y + axis.z * axis.z);
			if (length < 1e-6f) return identity;
			float s = Mathf.Sin(angle * Mathf.Deg2Rad / 2) / length;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, Mathf.Cos(angle * Mathf.Deg2Rad / 2));
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b) : this(r, g, b, 1) { }
		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color black { get { return new Color(0, 0, 0, 1); } }
		public static Color white { get { return new Color(1, 1, 1, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}
		public Rect(Rect source) : this(source.x, source.y, source.width, source.height) { }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public bool Contains(Vector2 point) { return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax; }
		public bool Contains(Vector3 point) { return Contains(new Vector2(point.x, point.y)); }
		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object other) { return other is Rect r && this == r; }
		public override int GetHashCode() { return HashCode.Combine(x, y, width, height); }
	}

	// Row-major 4x4 matrix; never changed in place, so copies stay independent.
	public struct Matrix4x4 {
		float[] m;
		float this[int row, int column] { get { return m == null ? 0 : m[row * 4 + column]; } }
		internal static Matrix4x4 Rows(params float[] values) { return new Matrix4x4 { m = values }; }
		public static Matrix4x4 identity { get { return Rows(1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1); } }
		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b) {
			var r = new float[16];
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					for (int k = 0; k < 4; k++) r[i * 4 + j] += a[i, k] * b[k, j];
			return Rows(r);
		}
	}

	public static class Mathf {
		public const float Deg2Rad = (float)(Math.PI / 180);
		public static float Lerp(float a, float b, float t) { return a + (b - a) * Clamp01(t); }
		public static float Clamp01(float value) { return value < 0 ? 0 : value > 1 ? 1 : value; }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
		public static float Sin(float f) { return (float)Math.Sin(f); }
		public static float Cos(float f) { return (float)Math.Cos(f); }
		public static float Atan2(float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Abs(float f) { return Math.Abs(f); }
		/// <summary>
		/// This is private here, while Unity's Mathf.Repeat is public.
		/// </summary>
		static float Repeat(float t, float length) { return Math.Clamp(t - Floor(t / length) * length, 0, length); }
		public static float PingPong(float t, float length) {
			t = Repeat(t, length * 2);
			return length - Abs(t - length);
		}

		// SmoothDamp's critically damped spring, towards the target angle reached by the shortest turn.
		public static float SmoothDampAngle(float current, float target, ref float currentVelocity, float smoothTime) {
			float delta = Repeat(target - current, 360);
			target = current + (delta > 180 ? delta - 360 : delta);
			float dt = Time.deltaTime;
			float omega = 2 / Math.Max(0.0001f, smoothTime);
			float x = omega * dt;
			float exp = 1 / (1 + x + 0.48f * x * x + 0.235f * x * x * x);
			float change = current - target;
			float temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * exp;
			float output = target + (change + temp) * exp;
			if (target - current > 0 == output > target) {
				output = target;
				currentVelocity = 0;
			}
			return output;
		}
	}

	public static class Random {
		static System.Random generator = new System.Random();
		// 0 to 1 with both ends included, as in Unity.
		public static float value { get { return generator.Next(0, 1000001) / 1000000f; } }
		public static void InitState(int seed) { generator = new System.Random(seed); }
	}
}
