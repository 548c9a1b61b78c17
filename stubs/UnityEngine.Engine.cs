// Stand-in for the Unity engine (UnityEngine), which cannot be had here: the loop that runs the
// scene's scripts as the engine would. Engine.RunFrame and Engine.PressKey are for the host alone,
// which plays the engine's part. Plain, not the engine's own code.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

		internal class Invoke
		{
			internal MonoBehaviour owner;
			internal string name;
			internal double next;
			internal float rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly List<Invoke> invokes = new List<Invoke>();
		internal static readonly List<KeyValuePair<Object, double>> destroys = new List<KeyValuePair<Object, double>>();
		static readonly Dictionary<Tuple<Type, string>, MethodInfo> methods = new Dictionary<Tuple<Type, string>, MethodInfo>();

		// Timers are due a little early, so that float frame times add up to their delays.
		const double Slack = 1e-4;

		internal static double now;
		static int frame;

		/// <summary>
		/// The key counts as pressed down during the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			Input.pressed.Add(key);
		}

		/// <summary>
		/// Runs one frame of dt seconds: Start, FixedUpdate and physics, Update, invokes,
		/// coroutines, LateUpdate, then the destroys that are due.
		/// </summary>
		public static void RunFrame(float dt)
		{
			frame++;
			now += dt;
			Time.deltaTime = dt;
			Each("Start", b => !b.started && (b.started = true));
			Each("FixedUpdate");
			Physics.Step(dt);
			Each("Update");
			foreach(Invoke i in invokes.ToArray())
			{
				if(!invokes.Contains(i) || now + Slack < i.next) continue;
				if(!i.owner || !i.owner.gameObject.activeInHierarchy)
				{
					invokes.Remove(i);
					continue;
				}
				i.next += i.rate;
				Call(i.owner, i.name);
			}
			foreach(Coroutine r in routines.ToArray())
			{
				if(routines.Contains(r) && r.frame < frame && now + Slack >= r.resumeAt) Step(r);
			}
			Each("LateUpdate");
			foreach(KeyValuePair<Object, double> d in destroys.ToArray())
			{
				if(d.Value > now + Slack) continue;
				destroys.Remove(d);
				Kill(d.Key);
			}
			Input.pressed.Clear();
		}

		static void Each(string message, Func<MonoBehaviour, bool> when = null)
		{
			foreach(MonoBehaviour b in Active<MonoBehaviour>())
			{
				if(b && b.enabled && b.gameObject.activeInHierarchy && (when == null || when(b))) Call(b, message);
			}
		}

		/// <summary>
		/// The components of a type on the objects that are active in the hierarchy.
		/// </summary>
		internal static T[] Active<T>() where T : Component
		{
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		/// <summary>
		/// Awake, once, for each script of an object that has become active in the hierarchy.
		/// </summary>
		internal static void Wake(GameObject o)
		{
			foreach(GameObject g in o.transform.Hierarchy().Where(g => g.activeInHierarchy).ToArray())
			{
				foreach(MonoBehaviour b in g.components.OfType<MonoBehaviour>().Where(b => !b.awoken).ToArray())
				{
					b.awoken = true;
					Call(b, "Awake");
				}
			}
		}

		internal static Coroutine Run(Coroutine r)
		{
			routines.Add(r);
			Step(r);
			return r;
		}

		/// <summary>
		/// Runs a coroutine to its next yield; it ends with its script or when the object is
		/// inactive.
		/// </summary>
		static void Step(Coroutine r)
		{
			if(!r.owner || !r.owner.gameObject.activeInHierarchy || !r.routine.MoveNext())
			{
				routines.Remove(r);
				return;
			}
			r.frame = frame;
			WaitForSeconds wait = r.routine.Current as WaitForSeconds;
			r.resumeAt = now + (wait != null ? wait.seconds : 0);
		}

		internal static void Kill(Object o)
		{
			GameObject g = o as GameObject;
			if(ReferenceEquals(g, null))
			{
				Component c = (Component)o;
				c.destroyed = true;
				c.gameObject.components.Remove(c);
				return;
			}
			g.transform.Attach(null);
			foreach(GameObject x in g.transform.Hierarchy().ToArray())
			{
				x.destroyed = true;
				objects.Remove(x);
			}
		}

		/// <summary>
		/// Calls a method of a script by name, public or not, with the value when it takes one.
		/// </summary>
		internal static object Call(MonoBehaviour target, string name, object value = null)
		{
			Tuple<Type, string> key = Tuple.Create(target.GetType(), name);
			MethodInfo m;
			if(!methods.TryGetValue(key, out m))
			{
				methods[key] = m = target.GetType().GetMethod(name, Members);
			}
			if(m == null) return null;
			return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
		}
	}
}
