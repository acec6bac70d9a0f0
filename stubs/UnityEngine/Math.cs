// Stand-in for the Unity engine, which cannot run here: only what this project calls.
// The vector and rotation maths hand on to System.Numerics.
using System;
using SN = System.Numerics;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y)
		{
			this.x = x;
			this.y = y;
		}
	}

	/// <summary>
	/// Unlike Unity's Vector3, this one defines no == or != operator, which in Unity treats nearly
	/// equal vectors as equal.
	/// </summary>
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		internal Vector3(SN.Vector3 v) : this(v.X, v.Y, v.Z)
		{
		}

		internal SN.Vector3 N => new SN.Vector3(x, y, z);

		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 forward => new Vector3(0, 0, 1);
		public static Vector3 left => new Vector3(-1, 0, 0);

		public float magnitude => N.Length();

		public Vector3 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static float Distance(Vector3 a, Vector3 b) => SN.Vector3.Distance(a.N, b.N);

		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(SN.Vector3.Lerp(a.N, b.N, Math.Clamp(t, 0, 1)));

		/// <summary>
		/// Scale is internal here, while Unity's Vector3.Scale is public.
		/// </summary>
		internal static Vector3 Scale(Vector3 a, Vector3 b) => new Vector3(a.N * b.N);

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.N + b.N);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.N - b.N);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.N);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.N * d);
		public static Vector3 operator *(float d, Vector3 a) => new Vector3(a.N * d);
		public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.N / d);
	}

	public struct Quaternion
	{
		SN.Quaternion q;

		Quaternion(SN.Quaternion q)
		{
			this.q = q;
		}

		public static Quaternion identity => new Quaternion(SN.Quaternion.Identity);

		/// <summary>Degrees about z, then x, then y.</summary>
		public static Quaternion Euler(Vector3 angles)
		{
			float toRadians = MathF.PI / 180;
			return new Quaternion(SN.Quaternion.CreateFromYawPitchRoll(angles.y * toRadians, angles.x * toRadians, angles.z * toRadians));
		}

		/// <summary>The rotation whose forward is the given direction and whose up is as near worldUp as it can be.</summary>
		public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			if (forward.magnitude < 1e-5f)
			{
				return identity;
			}
			SN.Vector3 z = SN.Vector3.Normalize(forward.N);
			SN.Vector3 x = SN.Vector3.Cross(upwards.N, z);
			x = x.Length() < 1e-5f ? SN.Vector3.Cross(SN.Vector3.UnitX, z) : SN.Vector3.Normalize(x);
			SN.Vector3 y = SN.Vector3.Cross(z, x);
			SN.Matrix4x4 basis = new SN.Matrix4x4(x.X, x.Y, x.Z, 0, y.X, y.Y, y.Z, 0, z.X, z.Y, z.Z, 0, 0, 0, 0, 1);
			return new Quaternion(SN.Quaternion.Normalize(SN.Quaternion.CreateFromRotationMatrix(basis)));
		}

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) => new Quaternion(SN.Quaternion.Slerp(a.q, b.q, Math.Clamp(t, 0, 1)));

		public static Quaternion Lerp(Quaternion a, Quaternion b, float t) => new Quaternion(SN.Quaternion.Lerp(a.q, b.q, Math.Clamp(t, 0, 1)));

		/// <summary>
		/// Inverse is internal here, while Unity's Quaternion.Inverse is public.
		/// </summary>
		internal static Quaternion Inverse(Quaternion a) => new Quaternion(SN.Quaternion.Inverse(a.q));

		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(a.q * b.q);

		public static Vector3 operator *(Quaternion a, Vector3 v) => new Vector3(SN.Vector3.Transform(v.N, a.q));
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
	}

	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}
}
