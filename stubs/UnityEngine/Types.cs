// A stand-in for the Unity engine, not the engine: its math, time, input, application, prefs and
// resources, with only what the game's scripts, the example and the tests call.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static readonly Vector3 up = new Vector3(0, 1, 0);
		public static readonly Vector3 zero = new Vector3(0, 0, 0);

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator *(Vector3 a, float f) {
			return new Vector3(a.x * f, a.y * f, a.z * f);
		}

		public static float Dot(Vector3 a, Vector3 b) {
			return a.x * b.x + a.y * b.y + a.z * b.z;
		}

		public static Vector3 Cross(Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}

		public Vector3 normalized {
			get { return this * (1 / MathF.Sqrt(Dot(this, this))); }
		}
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion(float x, float y, float z, float w) {
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static readonly Quaternion identity = new Quaternion(0, 0, 0, 1);

		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			float half = angle * MathF.PI / 360;
			var v = axis.normalized * MathF.Sin(half);
			return new Quaternion(v.x, v.y, v.z, MathF.Cos(half));
		}

		public static Quaternion FromToRotation(Vector3 fromDirection, Vector3 toDirection) {
			var from = fromDirection.normalized;
			var to = toDirection.normalized;
			float dot = Vector3.Dot(from, to);
			if (dot < -0.99999f) {
				var axis = Vector3.Cross(new Vector3(1, 0, 0), from);
				return AngleAxis(180, Vector3.Dot(axis, axis) < 1e-6f ? Vector3.Cross(new Vector3(0, 1, 0), from) : axis);
			}
			var c = Vector3.Cross(from, to);
			var q = new Quaternion(c.x, c.y, c.z, 1 + dot);
			float length = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		/// <summary>
		/// a * b turns by b first, then by a.
		/// </summary>
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) {
			this.x = x;
			this.y = y;
			this.width = width;
			this.height = height;
		}

		public float xMin { get { return x; } }
		public float xMax { get { return x + width; } }
		public float yMin { get { return y; } }
		public float yMax { get { return y + height; } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}

		public static readonly Color red = new Color(1, 0, 0, 1);
		public static readonly Color yellow = new Color(1, 0.92f, 0.016f, 1);
	}

	/// <summary>
	/// A renderer's part: it draws nothing here.
	/// </summary>
	public static class Gizmos {
		public static Color color;

		public static void DrawLine(Vector3 from, Vector3 to) {
		}
	}

	public static class Mathf {
		public static float Max(float a, float b) {
			return Math.Max(a, b);
		}

		public static float Lerp(float a, float b, float t) {
			return a + (b - a) * Math.Clamp(t, 0, 1);
		}
	}

	public static class Time {
		public static float timeScale = 1;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Random {
		static readonly System.Random random = new System.Random();

		/// <summary>
		/// The int form excludes max.
		/// </summary>
		public static int Range(int min, int max) {
			return random.Next(min, max);
		}

		public static float Range(float min, float max) {
			return min + (float)random.NextDouble() * (max - min);
		}
	}

	public enum KeyCode {
		Escape
	}

	public static class Input {
		internal static HashSet<object> pressed = new HashSet<object>();

		public static bool GetKeyDown(KeyCode key) {
			return pressed.Contains(key);
		}

		public static bool GetButtonDown(string buttonName) {
			return pressed.Contains(buttonName);
		}
	}

	public static class Application {
		public static string loadedLevelName;
		/// <summary>The host's record of a Quit, not Unity's API.</summary>
		public static bool quitRequested;

		/// <summary>
		/// Destroys every object not kept by DontDestroyOnLoad.
		/// </summary>
		public static void LoadLevel(string name) {
			foreach (var gameObject in GameObject.scene.ToArray()) {
				if (!gameObject.kept) {
					Object.Destroy(gameObject);
				}
			}
			loadedLevelName = name;
		}

		public static void Quit() {
			quitRequested = true;
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, string> values = new Dictionary<string, string>();

		public static string GetString(string key, string defaultValue) {
			return values.GetValueOrDefault(key, defaultValue);
		}

		public static void SetString(string key, string value) {
			values[key] = value;
		}
	}

	public static class Resources {
		/// <summary>
		/// A new T whose public fields are read from Resources/path.json beside the program.
		/// </summary>
		public static T Load<T>(string path) where T : Object {
			var json = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json"));
			return JsonSerializer.Deserialize<T>(json, new JsonSerializerOptions { IncludeFields = true });
		}
	}

	public struct Keyframe {
		public float time, value;

		public Keyframe(float time, float value) {
			this.time = time;
			this.value = value;
		}
	}

	public class AnimationCurve {
		public Keyframe[] keys;

		public AnimationCurve(params Keyframe[] keys) {
			this.keys = keys;
		}

		public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd) {
			return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
		}

		/// <summary>
		/// Straight lines between the keys, held flat before the first and after the last.
		/// </summary>
		public float Evaluate(float time) {
			for (int i = 1; i < keys.Length; i++) {
				if (time < keys[i].time) {
					var a = keys[i - 1];
					var b = keys[i];
					return Mathf.Lerp(a.value, b.value, (time - a.time) / (b.time - a.time));
				}
			}
			return keys[keys.Length - 1].value;
		}
	}
}
