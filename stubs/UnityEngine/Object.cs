// Stand-in for the engine (UnityEngine): objects, components and their life cycle, run by Host.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }

	/// <summary>Adding a component adds the components it requires first.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public readonly Type[] types;
		public RequireComponent(Type t) { types = new[] { t }; }
		public RequireComponent(Type t, Type t2) { types = new[] { t, t2 }; }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	/// <summary>Base of everything the engine owns. A destroyed object equals null.</summary>
	public class Object
	{
		static int _nextId;
		readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);
		internal bool destroyed;
		string _name = "";

		public virtual string name { get { return _name; } set { _name = value; } }
		public int GetInstanceID() { return _id; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = a is null || a.destroyed, bn = b is null || b.destroyed;
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		/// <summary>
		/// Equals compares references only in this stub, so a destroyed object never equals null
		/// through Equals here; in Unity, Equals follows the same rule as ==, where a destroyed
		/// object equals null.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return _id; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		/// <summary>Clones the object's whole hierarchy; references inside it point at the clones.</summary>
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static Object Instantiate(Object original) { return Cloner.Clone(original); }

		public static void Destroy(Object o)
		{
			if (o is null || o.destroyed) return;
			if (o is GameObject go) Host.DestroyObject(go);
			else if (o is Component c) Host.DestroyComponent(c);
			else o.destroyed = true;
		}
		/// <summary>
		/// In this stub DestroyImmediate only calls Destroy, so the two act the same; in Unity,
		/// Destroy waits until the end of the current frame while DestroyImmediate destroys at
		/// once.
		/// </summary>
		public static void DestroyImmediate(Object o) { Destroy(o); }

		/// <summary>Keeps the object (and its children) when a level loads.</summary>
		public static void DontDestroyOnLoad(Object o)
		{
			GameObject go = o as GameObject ?? (o as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.persistent = true;
		}
	}

	/// <summary>A scene object: a transform and components.</summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool persistent, isAsset;
		bool _active = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Host.Register(this);
		}

		public Transform transform { get; }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return _active; } }
		public bool activeInHierarchy { get { return _active && !isAsset && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (_active == value) return;
			bool was = activeInHierarchy;
			_active = value;
			if (was != activeInHierarchy) Host.ActiveChanged(this, !was);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type t) { return components.FirstOrDefault(c => t.IsInstanceOfType(c) && !c.destroyed); }
		public T[] GetComponents<T>() { return components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var found = new List<T>();
			foreach (GameObject go in transform.Subtree().Select(t => t.gameObject))
				if (includeInactive || go.activeInHierarchy || (go.isAsset && go.activeSelf)) found.AddRange(go.GetComponents<T>());
			return found.ToArray();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes<RequireComponent>(true))
				foreach (Type need in r.types)
					if (GetComponent(need) == null) AddComponent(need);
			var c = (Component)Activator.CreateInstance(t, true);
			c.gameObject = this;
			components.Add(c);
			if (activeInHierarchy) Host.Wake(c);
			return c;
		}

		/// <summary>Calls the named method on every component that has it, as the engine's SendMessage.</summary>
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!activeInHierarchy) return;
			bool received = false;
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour && !c.destroyed) received |= Host.Call(c, method, value, true);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}

		/// <summary>
		/// This stub compares the whole name only; Unity's GameObject.Find also accepts a
		/// slash-separated path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) { return Host.Objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy); }
	}

	/// <summary>Part of a GameObject.</summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type t) { return gameObject.GetComponent(t); }
		public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string method, object value = null) { gameObject.SendMessage(method, value); }
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		internal bool awake, started, enableCalled;
		[SerializeField] bool m_Enabled = true;

		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (awake && gameObject.activeInHierarchy) Host.EnableChanged(this);
			}
		}
	}

	/// <summary>A game script: messages by name and coroutines.</summary>
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName)
		{
			return Host.StartCoroutine(this, (IEnumerator)Host.FindMethod(GetType(), methodName, null).Invoke(this, null));
		}

		public void StopAllCoroutines() { Host.StopCoroutines(this); }
	}

	/// <summary>Position, rotation and scale in a parent-child hierarchy.</summary>
	public sealed class Transform : Component, IEnumerable
	{
		Transform _parent;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent
		{
			get { return _parent; }
			set
			{
				// The world position, rotation and scale stay as they were.
				Vector3 pos = position, scale = lossyScale;
				Quaternion rot = rotation;
				bool was = gameObject.activeInHierarchy;
				_parent?.children.Remove(this);
				_parent = value;
				_parent?.children.Add(this);
				position = pos;
				rotation = rot;
				Vector3 ps = _parent == null ? Vector3.one : _parent.lossyScale;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				if (was != gameObject.activeInHierarchy) Host.ActiveChanged(gameObject, !was);
			}
		}

		static float Div(float a, float b) { return b == 0 ? a : a / b; }

		public Transform root { get { return _parent == null ? this : _parent.root; } }
		public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }

		internal IEnumerable<Transform> Subtree()
		{
			yield return this;
			foreach (Transform c in children.ToList())
				foreach (Transform t in c.Subtree()) yield return t;
		}

		public Vector3 lossyScale { get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); } }

		public Vector3 position
		{
			get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
			set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
			set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 s = lossyScale, l = Quaternion.Inverse(rotation) * (p - position);
			return new Vector3(Div(l.x, s.x), Div(l.y, s.y), Div(l.z, s.z));
		}

		/// <summary>
		/// This stub looks only at direct children by name; Unity's Transform.Find also accepts a
		/// slash-separated path down through grandchildren.
		/// </summary>
		public Transform Find(string n) { return children.FirstOrDefault(c => c.name == n); }
	}
}
