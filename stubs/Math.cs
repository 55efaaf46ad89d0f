// Stand-in for the Unity engine's math (namespace UnityEngine): Vector3, Quaternion, Color, Mathf
// and Random, in the engine's conventions (left-handed, degrees, Euler applied Z, X, then Y).
using System;
using SN = System.Numerics;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public Vector3(float x, float y) : this(x, y, 0) { }

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		public Vector3 normalized { get { float m = magnitude; return m > 1e-5f ? this / m : zero; } }

		public static float Distance(Vector3 a, Vector3 b) { return (a - b).magnitude; }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }

		// A critically damped spring toward target, reaching it in about smoothTime.
		public static Vector3 SmoothDamp(Vector3 current, Vector3 target, ref Vector3 currentVelocity, float smoothTime)
		{
			// Unlike Unity's SmoothDamp, which approximates the exponential with a polynomial,
			// limits the change by a maximum speed and snaps to the target when a step would pass
			// it, this stub uses the exact MathF.Exp and has no speed limit or overshoot check.
			float omega = 2f / MathF.Max(0.0001f, smoothTime), dt = Time.deltaTime;
			float decay = MathF.Exp(-omega * dt);
			Vector3 change = current - target, temp = (currentVelocity + omega * change) * dt;
			currentVelocity = (currentVelocity - omega * temp) * decay;
			return target + (change + temp) * decay;
		}

		internal SN.Vector3 N { get { return new SN.Vector3(x, y, z); } }
		internal static Vector3 From(SN.Vector3 v) { return new Vector3(v.X, v.Y, v.Z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator *(float d, Vector3 a) { return a * d; }
		public static Vector3 operator /(Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		public static bool operator ==(Vector3 a, Vector3 b) { return (a - b).magnitude < 1e-5f; }
		public static bool operator !=(Vector3 a, Vector3 b) { return !(a == b); }
		public override bool Equals(object other) { return other is Vector3 v && this == v; }
		public override int GetHashCode() { return N.GetHashCode(); }
		public override string ToString() { return "(" + x.ToString("0.00") + ", " + y.ToString("0.00") + ", " + z.ToString("0.00") + ")"; }
	}

	// Every rotation that comes out is a unit quaternion; one never set (all zeros) counts as identity.
	public struct Quaternion
	{
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }

		SN.Quaternion N
		{
			get
			{
				SN.Quaternion q = new SN.Quaternion(x, y, z, w);
				return q.Length() < 1e-6f ? SN.Quaternion.Identity : SN.Quaternion.Normalize(q);
			}
		}
		static Quaternion From(SN.Quaternion q) { q = SN.Quaternion.Normalize(q); return new Quaternion(q.X, q.Y, q.Z, q.W); }

		public static Quaternion Euler(float x, float y, float z)
		{
			const float rad = MathF.PI / 180;
			return From(SN.Quaternion.CreateFromYawPitchRoll(y * rad, x * rad, z * rad));
		}
		public static Quaternion Euler(Vector3 euler) { return Euler(euler.x, euler.y, euler.z); }

		public Vector3 eulerAngles
		{
			get
			{
				SN.Quaternion q = N;
				float m02 = 2 * (q.X * q.Z + q.W * q.Y), m22 = 1 - 2 * (q.X * q.X + q.Y * q.Y);
				float m12 = 2 * (q.Y * q.Z - q.W * q.X), m10 = 2 * (q.X * q.Y + q.W * q.Z), m11 = 1 - 2 * (q.X * q.X + q.Z * q.Z);
				return new Vector3(Degrees(MathF.Asin(Math.Clamp(-m12, -1, 1))), Degrees(MathF.Atan2(m02, m22)), Degrees(MathF.Atan2(m10, m11)));
			}
		}
		static float Degrees(float radians) { float d = radians * 180 / MathF.PI; return d < 0 ? d + 360 : d; }

		public static Quaternion Inverse(Quaternion q) { return From(SN.Quaternion.Inverse(q.N)); }

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection)
		{
			SN.Vector3 a = fromDirection.normalized.N, b = toDirection.normalized.N;
			float dot = SN.Vector3.Dot(a, b);
			if(dot > -0.99999f)
			{
				SN.Vector3 c = SN.Vector3.Cross(a, b);
				return From(new SN.Quaternion(c, 1 + dot));
			}
			// Opposite directions: half a turn about the axis square to them that is nearest to up.
			SN.Vector3 axis = SN.Vector3.UnitY - a * a.Y;
			if(axis.Length() < 1e-4f) axis = SN.Vector3.UnitX;
			return From(SN.Quaternion.CreateFromAxisAngle(SN.Vector3.Normalize(axis), MathF.PI));
		}

		public static Quaternion RotateTowards(Quaternion from, Quaternion to, float maxDegreesDelta)
		{
			SN.Quaternion a = from.N, b = to.N;
			float angle = 2 * MathF.Acos(Math.Min(1, MathF.Abs(SN.Quaternion.Dot(a, b)))) * 180 / MathF.PI;
			return angle <= maxDegreesDelta ? From(b) : From(SN.Quaternion.Slerp(a, b, maxDegreesDelta / angle));
		}

		internal static Quaternion Slerp(Quaternion a, Quaternion b, float t) { return From(SN.Quaternion.Slerp(a.N, b.N, t)); }

		public static Quaternion operator *(Quaternion a, Quaternion b) { return From(SN.Quaternion.Multiply(a.N, b.N)); }
		public static Vector3 operator *(Quaternion q, Vector3 v) { return Vector3.From(SN.Vector3.Transform(v.N, q.N)); }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color clear { get { return new Color(0, 0, 0, 0); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }

		/// <summary>
		/// Colours compare exactly, component by component, unlike Unity, which compares them as
		/// Vector4 values within a small tolerance.
		/// </summary>
		public static bool operator ==(Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator !=(Color x, Color y) { return !(x == y); }
		public override bool Equals(object other) { return other is Color c && this == c; }
		public override int GetHashCode() { return HashCode.Combine(r, g, b, a); }
	}

	public static class Mathf
	{
		public static float Atan2(float y, float x) { return MathF.Atan2(y, x); }
	}

	public static class Random
	{
		static System.Random generator = new System.Random();

		// In [0, 1].
		public static float value { get { return (float)generator.NextDouble(); } }
		// Both ends included.
		public static float Range(float min, float max) { return min + value * (max - min); }
		// The upper end excluded.
		public static int Range(int min, int max) { return max > min ? generator.Next(min, max) : min; }
	}
}
