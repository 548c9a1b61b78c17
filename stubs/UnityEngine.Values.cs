// Stand-in for the Unity engine (UnityEngine), which cannot be had here: its value types, settings
// and static services, with only the members that this project's scripts call. Written from those
// calls; plain, not the engine's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(0, 0, 0); } }
		public static Vector3 one { get { return new Vector3(1, 1, 1); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }

		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }

		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }

		public Vector3 normalized { get { float m = magnitude; return m > 0 ? this * (1 / m) : zero; } }

		public static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }

		public override string ToString() { return string.Format("({0:0.0}, {1:0.0}, {2:0.0})", x, y, z); }
	}

	/// <summary>
	/// Held as Euler angles; the scripts only copy rotations.
	/// </summary>
	public struct Quaternion
	{
		public Vector3 eulerAngles;
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b)
		{
			this.r = r;
			this.g = g;
			this.b = b;
			a = 1;
		}

		public static Color Lerp(Color from, Color to, float t)
		{
			t = Math.Clamp(t, 0, 1);
			return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t);
		}
	}

	/// <summary>
	/// An axis-aligned box.
	/// </summary>
	public struct Bounds
	{
		public Vector3 center, size;

		public Bounds(Vector3 center, Vector3 size)
		{
			this.center = center;
			this.size = size;
		}

		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }

		public bool Contains(Vector3 p) { return SqrDistance(p) == 0; }

		public bool Intersects(Bounds other)
		{
			for(int i = 0; i < 3; i++)
			{
				if(min[i] > other.max[i] || other.min[i] > max[i]) return false;
			}
			return true;
		}

		public float SqrDistance(Vector3 p)
		{
			float sum = 0;
			for(int i = 0; i < 3; i++)
			{
				float d = Math.Max(Math.Max(min[i] - p[i], p[i] - max[i]), 0);
				sum += d * d;
			}
			return sum;
		}

		/// <summary>
		/// Slab test: the distance along a unit direction at which the ray enters the box.
		/// </summary>
		public bool IntersectRay(Vector3 origin, Vector3 direction, out float distance)
		{
			float near = 0, far = float.MaxValue;
			distance = 0;
			for(int i = 0; i < 3; i++)
			{
				if(Math.Abs(direction[i]) < 1e-6f)
				{
					if(origin[i] < min[i] || origin[i] > max[i]) return false;
					continue;
				}
				float t1 = (min[i] - origin[i]) / direction[i], t2 = (max[i] - origin[i]) / direction[i];
				near = Math.Max(near, Math.Min(t1, t2));
				far = Math.Min(far, Math.Max(t1, t2));
				if(near > far) return false;
			}
			distance = near;
			return true;
		}
	}

	public enum RigidbodyConstraints { None = 0, FreezePositionX = 1, FreezePositionY = 2, FreezePositionZ = 4, FreezeRotation = 8 }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum RuntimePlatform { LinuxPlayer, IPhonePlayer, Android }
	public enum LightShadows { None, Hard, Soft }
	public enum AudioRolloffMode { Logarithmic, Linear }
	public enum KeyCode { B, T }

	public class HideInInspector : Attribute { }

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>
	/// Game time, advanced by Engine.RunFrame.
	/// </summary>
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get { return (float)Engine.now; } }
	}

	public static class Random
	{
		static readonly System.Random generator = new System.Random();

		public static int Range(int min, int max) { return generator.Next(min, max); }
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();

		public static bool GetKeyDown(KeyCode key) { return pressed.Contains(key); }
	}

	/// <summary>
	/// Kept in memory for the life of the process.
	/// </summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue = 0) { int v; return ints.TryGetValue(key, out v) ? v : defaultValue; }
		public static void SetInt(string key, int value) { ints[key] = value; }
		public static void DeleteAll() { ints.Clear(); }
	}

	public static class RenderSettings
	{
		public static Material skybox;
		public static Color ambientLight;
	}

	public static class Application
	{
		public static string loadedLevelName { get; private set; } = string.Empty;

		/// <summary>
		/// Settable by the host, which plays the device.
		/// </summary>
		public static RuntimePlatform platform { get; set; }

		/// <summary>
		/// Destroys the whole old scene and its timers; the caller then builds the new one.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach(GameObject o in Engine.objects.ToArray())
			{
				Engine.Kill(o);
			}
			Engine.routines.Clear();
			Engine.invokes.Clear();
			Engine.destroys.Clear();
			loadedLevelName = name;
		}
	}
}
