// Stand-in for the Unity engine's math types: Vector2, Vector3, Quaternion, Color, Rect, Bounds, Mathf (no engine on this machine).
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Vector2
	{
		public float x;
		public float y;

		public Vector2 (float x, float y)
		{
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }

		public float sqrMagnitude { get { return x * x + y * y; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector2 normalized
		{
			get {
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public static float Distance (Vector2 a, Vector2 b)
		{
			return (a - b).magnitude;
		}

		public static Vector2 Lerp (Vector2 a, Vector2 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t);
		}

		public static Vector2 operator + (Vector2 a, Vector2 b) { return new Vector2(a.x + b.x, a.y + b.y); }
		public static Vector2 operator - (Vector2 a, Vector2 b) { return new Vector2(a.x - b.x, a.y - b.y); }
		public static Vector2 operator - (Vector2 a) { return new Vector2(-a.x, -a.y); }
		public static Vector2 operator * (Vector2 a, float d) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator * (float d, Vector2 a) { return new Vector2(a.x * d, a.y * d); }
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2(a.x / d, a.y / d); }
		public static bool operator == (Vector2 a, Vector2 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector2 a, Vector2 b) { return !(a == b); }

		public static implicit operator Vector3 (Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2(v.x, v.y); }

		public override bool Equals (object other) { return other is Vector2 && x == ((Vector2)other).x && y == ((Vector2)other).y; }
		public override int GetHashCode () { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1})", x, y);
		}
	}

	public struct Vector3
	{
		public float x;
		public float y;
		public float z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public Vector3 (float x, float y)
		{
			this.x = x;
			this.y = y;
			z = 0f;
		}

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }

		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public float magnitude { get { return (float)Math.Sqrt(sqrMagnitude); } }

		public Vector3 normalized
		{
			get {
				float m = magnitude;
				return m > 1E-05f ? this / m : zero;
			}
		}

		public void Normalize ()
		{
			this = normalized;
		}

		public static float Distance (Vector3 a, Vector3 b)
		{
			return (a - b).magnitude;
		}

		public static float Dot (Vector3 a, Vector3 b)
		{
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross (Vector3 a, Vector3 b)
		{
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public static Vector3 Scale (Vector3 a, Vector3 b)
		{
			return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		}

		public static Vector3 Lerp (Vector3 a, Vector3 b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
		}

		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta)
		{
			Vector3 diff = target - current;
			float dist = diff.magnitude;
			if (dist <= maxDistanceDelta || dist == 0f)
				return target;
			return current + diff / dist * maxDistanceDelta;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator - (Vector3 a) { return new Vector3(-a.x, -a.y, -a.z); }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3(a.x / d, a.y / d, a.z / d); }
		/// Nearly equal, as the engine compares vectors.
		public static bool operator == (Vector3 a, Vector3 b) { return (a - b).sqrMagnitude < 9.99999944E-11f; }
		public static bool operator != (Vector3 a, Vector3 b) { return !(a == b); }

		public override bool Equals (object other) { return other is Vector3 && x == ((Vector3)other).x && y == ((Vector3)other).y && z == ((Vector3)other).z; }
		public override int GetHashCode () { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	/// <summary>
	/// Rotation kept as its Euler angles (degrees). Enough for the 2D game: rotating a vector uses
	/// the engine's Z, X, Y order.
	/// </summary>
	public struct Quaternion
	{
		/// <summary>
		/// Only this Euler triple is kept; Unity's x, y, z and w components and the
		/// quaternion-by-quaternion product are absent here.
		/// </summary>
		internal Vector3 euler;

		/// <summary>
		/// The default value, with all angles zero, is the identity here; in Unity a default
		/// Quaternion has all four components zero and is not a rotation.
		/// </summary>
		public static Quaternion identity { get { return new Quaternion(); } }

		public static Quaternion Euler (Vector3 euler)
		{
			Quaternion q = new Quaternion();
			q.euler = euler;
			return q;
		}

		public static Quaternion Euler (float x, float y, float z)
		{
			return Euler(new Vector3(x, y, z));
		}

		/// Angles in 0..360, as the engine reports them.
		public Vector3 eulerAngles
		{
			// Each angle is the stored one wrapped into range (for example -90 gives 270), whereas
			// Unity derives the angles anew from the rotation, so it may report a different but
			// equivalent triple.
			get { return new Vector3(Wrap(euler.x), Wrap(euler.y), Wrap(euler.z)); }
			set { euler = value; }
		}

		static float Wrap (float a)
		{
			a %= 360f;
			return a < 0f ? a + 360f : a;
		}

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			double rz = q.euler.z * Math.PI / 180.0, rx = q.euler.x * Math.PI / 180.0, ry = q.euler.y * Math.PI / 180.0;
			double x = v.x * Math.Cos(rz) - v.y * Math.Sin(rz);
			double y = v.x * Math.Sin(rz) + v.y * Math.Cos(rz);
			double z = v.z;
			double y2 = y * Math.Cos(rx) - z * Math.Sin(rx);
			double z2 = y * Math.Sin(rx) + z * Math.Cos(rx);
			double x3 = x * Math.Cos(ry) + z2 * Math.Sin(ry);
			double z3 = -x * Math.Sin(ry) + z2 * Math.Cos(ry);
			return new Vector3((float)x3, (float)y2, (float)z3);
		}

		/// <summary>
		/// Compares the wrapped Euler triples, so two triples that describe one rotation compare
		/// unequal; Unity's compares the rotations themselves by their dot product.
		/// </summary>
		public static bool operator == (Quaternion a, Quaternion b) { return a.eulerAngles == b.eulerAngles; }
		public static bool operator != (Quaternion a, Quaternion b) { return !(a == b); }
		public override bool Equals (object other) { return other is Quaternion && this == (Quaternion)other; }
		public override int GetHashCode () { return eulerAngles.GetHashCode(); }
		public override string ToString () { return "Euler" + eulerAngles.ToString(); }
	}

	public struct Color
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color (float r, float g, float b, float a)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public Color (float r, float g, float b) : this(r, g, b, 1f)
		{
		}

		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color green { get { return new Color(0f, 1f, 0f, 1f); } }
		public static Color blue { get { return new Color(0f, 0f, 1f, 1f); } }
		public static Color yellow { get { return new Color(1f, 0.921568632f, 0.0156862754f, 1f); } }
		public static Color cyan { get { return new Color(0f, 1f, 1f, 1f); } }
		public static Color magenta { get { return new Color(1f, 0f, 1f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		public static Color grey { get { return gray; } }
		public static Color clear { get { return new Color(0f, 0f, 0f, 0f); } }

		public static Color Lerp (Color a, Color b, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}

		public static Color operator + (Color x, Color y) { return new Color(x.r + y.r, x.g + y.g, x.b + y.b, x.a + y.a); }
		public static Color operator - (Color x, Color y) { return new Color(x.r - y.r, x.g - y.g, x.b - y.b, x.a - y.a); }
		public static Color operator * (Color x, Color y) { return new Color(x.r * y.r, x.g * y.g, x.b * y.b, x.a * y.a); }
		public static Color operator * (Color x, float d) { return new Color(x.r * d, x.g * d, x.b * d, x.a * d); }
		/// <summary>
		/// Exact per channel here; Unity's Color equality tolerates a tiny difference, as its
		/// vector equality does.
		/// </summary>
		public static bool operator == (Color x, Color y) { return x.r == y.r && x.g == y.g && x.b == y.b && x.a == y.a; }
		public static bool operator != (Color x, Color y) { return !(x == y); }
		public override bool Equals (object other) { return other is Color && this == (Color)other; }
		public override int GetHashCode () { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
		}
	}

	public struct Rect
	{
		public float x;
		public float y;
		public float width;
		public float height;

		public Rect (float left, float top, float width, float height)
		{
			x = left;
			y = top;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center { get { return new Vector2(x + width / 2f, y + height / 2f); } }

		public bool Contains (Vector2 point)
		{
			return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
		}

		public static bool operator == (Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator != (Rect a, Rect b) { return !(a == b); }
		public override bool Equals (object other) { return other is Rect && this == (Rect)other; }
		public override int GetHashCode () { return x.GetHashCode() ^ (width.GetHashCode() << 2) ^ (y.GetHashCode() >> 2) ^ (height.GetHashCode() >> 1); }

		public override string ToString ()
		{
			return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
		}
	}

	public struct Bounds
	{
		Vector3 boundsCenter;
		Vector3 boundsExtents;

		public Bounds (Vector3 center, Vector3 size)
		{
			boundsCenter = center;
			boundsExtents = size * 0.5f;
		}

		public Vector3 center { get { return boundsCenter; } set { boundsCenter = value; } }
		public Vector3 extents { get { return boundsExtents; } set { boundsExtents = value; } }
		public Vector3 size { get { return boundsExtents * 2f; } set { boundsExtents = value * 0.5f; } }
		public Vector3 min { get { return boundsCenter - boundsExtents; } }
		public Vector3 max { get { return boundsCenter + boundsExtents; } }

		public bool Contains (Vector3 point)
		{
			Vector3 lo = min, hi = max;
			return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
		}

		public override string ToString ()
		{
			return "Center: " + boundsCenter + ", Extents: " + boundsExtents;
		}
	}

	/// <summary>
	/// Holds only part of Unity's Mathf: functions such as Tan, Acos, Log, InverseLerp, Repeat and
	/// SmoothDamp are absent.
	/// </summary>
	public struct Mathf
	{
		public const float PI = (float)Math.PI;
		public const float Infinity = float.PositiveInfinity;
		public const float NegativeInfinity = float.NegativeInfinity;
		public const float Deg2Rad = (float)(Math.PI / 180.0);
		public const float Rad2Deg = (float)(180.0 / Math.PI);
		public static readonly float Epsilon = float.Epsilon;

		public static float Abs (float f) { return Math.Abs(f); }
		public static int Abs (int value) { return Math.Abs(value); }
		public static float Sin (float f) { return (float)Math.Sin(f); }
		public static float Cos (float f) { return (float)Math.Cos(f); }
		public static float Asin (float f) { return (float)Math.Asin(f); }
		public static float Atan (float f) { return (float)Math.Atan(f); }
		public static float Atan2 (float y, float x) { return (float)Math.Atan2(y, x); }
		public static float Sqrt (float f) { return (float)Math.Sqrt(f); }
		public static float Pow (float f, float p) { return (float)Math.Pow(f, p); }
		public static float Round (float f) { return (float)Math.Round(f, MidpointRounding.ToEven); }
		public static int RoundToInt (float f) { return (int)Math.Round(f, MidpointRounding.ToEven); }
		public static float Floor (float f) { return (float)Math.Floor(f); }
		public static int FloorToInt (float f) { return (int)Math.Floor(f); }
		public static float Ceil (float f) { return (float)Math.Ceiling(f); }
		public static int CeilToInt (float f) { return (int)Math.Ceiling(f); }
		/// 1 for zero and positive numbers, -1 for negative ones, as the engine.
		public static float Sign (float f) { return f >= 0f ? 1f : -1f; }
		public static float Min (float a, float b) { return a < b ? a : b; }
		public static int Min (int a, int b) { return a < b ? a : b; }
		public static float Max (float a, float b) { return a > b ? a : b; }
		public static int Max (int a, int b) { return a > b ? a : b; }

		public static float Clamp (float value, float min, float max)
		{
			if (value < min)
				return min;
			return value > max ? max : value;
		}

		public static int Clamp (int value, int min, int max)
		{
			if (value < min)
				return min;
			return value > max ? max : value;
		}

		public static float Clamp01 (float value)
		{
			return Clamp(value, 0f, 1f);
		}

		public static float Lerp (float a, float b, float t)
		{
			return a + (b - a) * Clamp01(t);
		}

		public static float MoveTowards (float current, float target, float maxDelta)
		{
			if (Math.Abs(target - current) <= maxDelta)
				return target;
			return current + Sign(target - current) * maxDelta;
		}

		public static bool Approximately (float a, float b)
		{
			return Math.Abs(b - a) < Math.Max(1E-06f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8f);
		}
	}
}
