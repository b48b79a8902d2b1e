// A plain stand-in for the Unity engine, which is not rebuilt: only the members called here, with real
// math. Debug.Log and Gizmos print a line each; Engine runs the scripts as the engine would.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static float Distance(Vector3 a, Vector3 b) {
			Vector3 v = a - b;
			return MathF.Sqrt(v.x * v.x + v.y * v.y + v.z * v.z);
		}
		public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta) {
			float distance = Distance(current, target);
			if (distance <= maxDistanceDelta) return target;
			return target - (target - current) * (1 - maxDistanceDelta / distance);
		}
		public override string ToString() => FormattableString.Invariant($"({x:F2}, {y:F2}, {z:F2})");
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		/// Looks along `forward` with no roll against the world up.
		public static Quaternion LookRotation(Vector3 forward) => Euler(new Vector3(
			-MathF.Atan2(forward.y, MathF.Sqrt(forward.x * forward.x + forward.z * forward.z)), MathF.Atan2(forward.x, forward.z), 0) * (180 / MathF.PI));

		public static Quaternion Slerp(Quaternion a, Quaternion b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			float dot = a.x * b.x + a.y * b.y + a.z * b.z + a.w * b.w;
			if (dot < 0) { dot = -dot; b = new Quaternion(-b.x, -b.y, -b.z, -b.w); }
			float wa = 1 - t, wb = t;
			if (dot < 0.9995f) {
				float angle = MathF.Acos(dot);
				wa = MathF.Sin(wa * angle) / MathF.Sin(angle);
				wb = MathF.Sin(t * angle) / MathF.Sin(angle);
			}
			Quaternion q = new Quaternion(a.x * wa + b.x * wb, a.y * wa + b.y * wb, a.z * wa + b.z * wb, a.w * wa + b.w * wb);
			float length = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return new Quaternion(q.x / length, q.y / length, q.z / length, q.w / length);
		}

		/// Degrees, turned about z, then x, then y.
		internal static Quaternion Euler(Vector3 e) => Multiply(Multiply(Turn(0, 1, 0, e.y), Turn(1, 0, 0, e.x)), Turn(0, 0, 1, e.z));

		internal static Quaternion Multiply(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		static Quaternion Turn(float x, float y, float z, float degrees) {
			float half = degrees * MathF.PI / 360, s = MathF.Sin(half);
			return new Quaternion(x * s, y * s, z * s, MathF.Cos(half));
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color yellow => new Color(1f, 0.92f, 0.016f, 1f);
		public override string ToString() => FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
	}

	public class Transform {
		readonly List<Transform> children = new();
		public GameObject gameObject { get; internal set; }
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = new Quaternion(0, 0, 0, 1);
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];

		public Vector3 forward {
			get {
				Quaternion q = rotation;
				return new Vector3(2 * (q.x * q.z + q.w * q.y), 2 * (q.y * q.z - q.w * q.x), 1 - 2 * (q.x * q.x + q.y * q.y));
			}
		}

		/// <summary>
		/// The child is added to the new parent but not removed from an old parent's list in this
		/// stub. SetParent(null) throws NullReferenceException here, whereas Unity detaches the
		/// object.
		/// </summary>
		public void SetParent(Transform parent) => parent.children.Add(this);

		/// About the object's own axes.
		public void Rotate(Vector3 eulerAngles) => rotation = Quaternion.Multiply(rotation, Quaternion.Euler(eulerAngles));
	}

	public class GameObject {
		readonly List<MonoBehaviour> components = new();
		public GameObject(string name) { this.name = name; transform = new Transform { gameObject = this }; }
		public readonly string name;
		public Transform transform { get; }
		public T GetComponent<T>() where T : class => components.OfType<T>().FirstOrDefault();
		public T AddComponent<T>() where T : MonoBehaviour, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			Engine.behaviours.Add(component);
			return component;
		}
	}

	public class MonoBehaviour {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public void Invoke(string methodName, float time) => Engine.invokes.Add((Engine.time + time, this, methodName));
	}

	/// Start before the first Update, Update each frame, Invokes when due, OnDrawGizmos on a repaint.
	public static class Engine {
		internal static readonly List<MonoBehaviour> behaviours = new();
		internal static readonly List<(double due, MonoBehaviour target, string method)> invokes = new();
		static readonly HashSet<MonoBehaviour> started = new();
		internal static double time;

		public static void NewScene() {
			behaviours.Clear(); invokes.Clear(); started.Clear();
			time = 0;
		}

		/// <summary>
		/// This stub never calls Awake, OnEnable, FixedUpdate or LateUpdate, unlike Unity.
		/// </summary>
		public static void Frame(float deltaTime) {
			time += deltaTime;
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				if (started.Add(behaviour)) Call(behaviour, "Start");
			// A fresh snapshot is taken here, so a component added during another's Start gets
			// Update this frame and Start only next frame. Unity runs Start before the first
			// Update.
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				Call(behaviour, "Update");
			foreach (var invoke in invokes.Where(invoke => invoke.due <= time).OrderBy(invoke => invoke.due).ToList()) {
				invokes.Remove(invoke);
				Call(invoke.target, invoke.method);
			}
		}

		public static void DrawGizmos() {
			foreach (MonoBehaviour behaviour in behaviours.ToArray())
				Call(behaviour, "OnDrawGizmos");
		}

		/// <summary>
		/// A missing method is silently skipped by the ?. here, whereas Unity's Invoke logs an
		/// error.
		/// </summary>
		static void Call(MonoBehaviour behaviour, string method) =>
			behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(behaviour, null);
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Random {
		static readonly System.Random generator = new();
		public static int Range(int minInclusive, int maxExclusive) => generator.Next(minInclusive, maxExclusive);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Gizmos {
		public static Color color { get; set; }
		public static void DrawSphere(Vector3 center, float radius) => Draw("DrawSphere", center, radius);
		public static void DrawCube(Vector3 center, Vector3 size) => Draw("DrawCube", center, size);
		public static void DrawLine(Vector3 from, Vector3 to) => Draw("DrawLine", from, to);
		static void Draw(string call, object first, object second) =>
			Console.WriteLine(FormattableString.Invariant($"Gizmos.{call}({first}, {second}) color {color}"));
	}

	// For the inspector, which is not here.
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
}
