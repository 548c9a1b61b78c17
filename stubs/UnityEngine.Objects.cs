// Stand-in for the Unity engine (UnityEngine), which cannot be had here: scene objects and their
// components, with only the members that this project's scripts call. Written from those calls;
// plain, not the engine's own code. UnityEngine.Engine.cs runs them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name = string.Empty;

		internal bool destroyed;

		internal virtual bool alive { get { return !destroyed; } }

		/// <summary>
		/// A destroyed object counts as null, as in the engine.
		/// </summary>
		public static implicit operator bool(Object o) { return !ReferenceEquals(o, null) && o.alive; }

		public static bool operator ==(Object a, Object b) { return !a || !b ? !a && !b : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public override bool Equals(object o) { return base.Equals(o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		/// <summary>
		/// Destroyed at the end of the frame in which t seconds have passed.
		/// </summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			Engine.destroys.Add(new KeyValuePair<Object, double>(obj, Engine.now + t));
		}

		/// <summary>
		/// Only a GameObject can be copied in this stub, since the cast throws for a component,
		/// unlike Unity, where instantiating a component copies its whole object and returns the
		/// copied component.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}

		/// <summary>
		/// Copies a GameObject with its children and components to the scene's root. References
		/// inside the copied hierarchy are pointed at the copies.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, copies);
			foreach(Component c in copies.Values.OfType<MonoBehaviour>())
			{
				for(Type type = c.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
				{
					foreach(var field in type.GetFields(Engine.Members | System.Reflection.BindingFlags.DeclaredOnly))
					{
						Object value = field.GetValue(c) as Object, mapped;
						if(!ReferenceEquals(value, null) && copies.TryGetValue(value, out mapped)) field.SetValue(c, mapped);
					}
				}
			}
			copy.transform.localPosition = position;
			copy.transform.localEulerAngles = rotation.eulerAngles;
			Engine.Wake(copy);
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
		{
			// The copy keeps the original's name in this stub, while Unity adds "(Clone)" to the
			// name of the object it instantiates.
			GameObject copy = new GameObject(original.name) { tag = original.tag, active = original.activeSelf };
			copies[original] = copy;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localEulerAngles = original.transform.localEulerAngles;
			copy.transform.localScale = original.transform.localScale;
			foreach(Component c in original.components.Skip(1))
			{
				Component k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				MonoBehaviour b = k as MonoBehaviour;
				if(b != null) b.awoken = b.started = false;
				copy.components.Add(k);
				copies[c] = k;
			}
			foreach(Transform child in original.transform)
			{
				Copy(child.gameObject, copies).transform.Attach(copy.transform);
			}
			return copy;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;

		public string tag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		public Light light { get { return GetComponent<Light>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		/// <summary>
		/// Finds an active object by name.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public void SetActive(bool value)
		{
			active = value;
			Engine.Wake(this);
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return transform.Hierarchy().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			Engine.Wake(this);
			return c;
		}

		/// <summary>
		/// Calls the named method, public or not, on every script of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			// The options argument is ignored in this stub, so a method that no script has is
			// skipped silently, unlike Unity, which reports an error for RequireReceiver when
			// nothing receives the message.
			foreach(MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray())
			{
				Engine.Call(b, methodName, value);
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		internal override bool alive { get { return !destroyed && gameObject; } }

		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal string name;
		internal double resumeAt;
		internal int frame;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.Run(new Coroutine { owner = this, routine = routine });
		}

		/// <summary>
		/// Only coroutines started this way can be stopped by StopCoroutine.
		/// </summary>
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Engine.Run(new Coroutine { owner = this, routine = (IEnumerator)Engine.Call(this, methodName, value), name = methodName });
		}

		public void StopCoroutine(string methodName)
		{
			Engine.routines.RemoveAll(r => r.owner == this && r.name == methodName);
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.invokes.Add(new Engine.Invoke { owner = this, name = methodName, next = Engine.now + time, rate = repeatRate });
		}

		public void CancelInvoke(string methodName)
		{
			Engine.invokes.RemoveAll(i => i.owner == this && i.name == methodName);
		}
	}

	/// <summary>
	/// Position, y rotation and scale, each through the parent.
	/// </summary>
	public sealed class Transform : Component, IEnumerable
	{
		Transform parentTransform;
		readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition;
		public Vector3 localEulerAngles;
		public Vector3 localScale = Vector3.one;

		/// <summary>
		/// Keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position, e = eulerAngles;
				Attach(value);
				position = p;
				eulerAngles = e;
			}
		}

		internal void Attach(Transform value)
		{
			if(!ReferenceEquals(parentTransform, null)) parentTransform.children.Remove(this);
			parentTransform = value;
			if(value) value.children.Add(this);
		}

		public Transform root { get { return parent ? parent.root : this; } }

		public Vector3 lossyScale { get { return parent ? Vector3.Scale(parent.lossyScale, localScale) : localScale; } }

		public Vector3 eulerAngles
		{
			get { return parent ? parent.eulerAngles + localEulerAngles : localEulerAngles; }
			set { localEulerAngles = parent ? value - parent.eulerAngles : value; }
		}

		public Quaternion rotation { get { return new Quaternion { eulerAngles = eulerAngles }; } }

		public Vector3 position
		{
			get { return parent ? parent.position + parent.TransformDirection(Vector3.Scale(parent.lossyScale, localPosition)) : localPosition; }
			set
			{
				if(!parent)
				{
					localPosition = value;
					return;
				}
				Vector3 local = Turn(value - parent.position, -parent.eulerAngles.y), scale = parent.lossyScale;
				localPosition = new Vector3(local.x / scale.x, local.y / scale.y, local.z / scale.z);
			}
		}

		public Vector3 forward { get { return TransformDirection(Vector3.forward); } }

		public Vector3 TransformDirection(Vector3 direction) { return Turn(direction, eulerAngles.y); }

		static Vector3 Turn(Vector3 v, float degrees)
		{
			double a = degrees * Math.PI / 180;
			return new Vector3((float)(v.x * Math.Cos(a) + v.z * Math.Sin(a)), v.y, (float)(v.z * Math.Cos(a) - v.x * Math.Sin(a)));
		}

		internal IEnumerable<GameObject> Hierarchy()
		{
			return new[] { gameObject }.Concat(children.SelectMany(c => c.Hierarchy()));
		}

		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1;
		public float drag;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { velocity += force * (Time.deltaTime / mass); }

		internal void Move(float dt)
		{
			// Bodies in this stub feel no gravity and never rotate, unlike Unity, where a
			// Rigidbody falls under gravity by default.
			velocity *= Math.Max(0, 1 - drag * dt);
			Vector3 step = velocity * dt;
			if((constraints & RigidbodyConstraints.FreezePositionX) != 0) step.x = 0;
			if((constraints & RigidbodyConstraints.FreezePositionY) != 0) step.y = 0;
			if((constraints & RigidbodyConstraints.FreezePositionZ) != 0) step.z = 0;
			transform.position += step;
		}
	}

	/// <summary>
	/// A box of the given size, scaled with its object.
	/// </summary>
	public class Collider : Behaviour
	{
		public Vector3 size = Vector3.one;

		public Bounds bounds { get { return new Bounds(transform.position, Vector3.Scale(size, transform.lossyScale)); } }
	}

	public class Collision
	{
		public GameObject gameObject;
		public Rigidbody rigidbody;
	}

	public struct RaycastHit
	{
		public Transform transform;
		public float distance;
	}

	public static class Physics
	{
		static HashSet<Tuple<Collider, Collider>> touching = new HashSet<Tuple<Collider, Collider>>();

		static Collider[] Colliders()
		{
			return Engine.Active<Collider>().Where(c => c.enabled).ToArray();
		}

		/// <summary>
		/// The nearest collider along the ray; one that holds the origin is not hit.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit { distance = maxDistance };
			foreach(Collider c in Colliders())
			{
				float d;
				if(!c.bounds.Contains(origin) && c.bounds.IntersectRay(origin, direction.normalized, out d) && d <= hitInfo.distance)
				{
					hitInfo = new RaycastHit { transform = c.transform, distance = d };
				}
			}
			return hitInfo.transform;
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().Where(c => c.bounds.SqrDistance(position) <= radius * radius).ToArray();
		}

		/// <summary>
		/// Moves the bodies, then sends OnCollisionEnter to both sides of each pair that starts to
		/// touch, where at least one side has a Rigidbody.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach(Rigidbody body in Engine.Active<Rigidbody>())
			{
				body.Move(dt);
			}
			Collider[] all = Colliders();
			HashSet<Tuple<Collider, Collider>> now = new HashSet<Tuple<Collider, Collider>>();
			for(int i = 0; i < all.Length; i++)
			{
				for(int j = i + 1; j < all.Length; j++)
				{
					Collider a = all[i], b = all[j];
					// Overlapping bodies are only reported in this stub and keep moving through
					// each other, while Unity also pushes colliding rigidbodies apart.
					if(a.gameObject == b.gameObject || !(a.rigidbody || b.rigidbody) || !a.bounds.Intersects(b.bounds)) continue;
					Tuple<Collider, Collider> pair = Tuple.Create(a, b);
					now.Add(pair);
					if(touching.Contains(pair)) continue;
					a.SendMessage("OnCollisionEnter", new Collision { gameObject = b.gameObject, rigidbody = b.rigidbody });
					b.SendMessage("OnCollisionEnter", new Collision { gameObject = a.gameObject, rigidbody = a.rigidbody });
				}
			}
			touching = now;
		}
	}

	public class Renderer : Behaviour
	{
		bool visible = true;

		/// <summary>
		/// Set by the host, which plays the camera; a change sends OnBecameVisible or
		/// OnBecameInvisible to the object.
		/// </summary>
		public bool isVisible
		{
			get { return visible; }
			set
			{
				if(visible == value) return;
				visible = value;
				// Unity's Renderer.isVisible is read-only and is set by the cameras, while this
				// stub lets any caller set it and fires the messages from that.
				SendMessage(value ? "OnBecameVisible" : "OnBecameInvisible");
			}
		}
	}

	public class Light : Behaviour
	{
		public Color color = new Color(1, 1, 1);
		public float intensity = 1;
		public LightShadows shadows = LightShadows.Soft;
	}

	public class Animation : Behaviour
	{
		string playing;

		public bool Play(string animation)
		{
			// Play always succeeds here and the animation never ends, so IsPlaying stays true
			// until another name is played, unlike Unity, where Play fails for a missing clip and
			// IsPlaying turns false when the clip finishes.
			playing = animation;
			return true;
		}

		public bool IsPlaying(string animation) { return playing == animation; }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Every clip in this stub lasts one second unless it is set otherwise, while Unity reports
		/// the real length of the clip's audio.
		/// </summary>
		public float length = 1;
	}

	/// <summary>
	/// Prints each clip it plays.
	/// </summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1;
		public bool playOnAwake = true;
		public bool mute;
		public AudioRolloffMode rolloffMode;

		public void Play() { PlayOneShot(clip); }

		public void PlayOneShot(AudioClip sound)
		{
			if(!mute) Console.WriteLine("Sound: " + sound.name);
		}
	}

	public class AudioListener : Behaviour { }

	public class Material : Object { }
}
