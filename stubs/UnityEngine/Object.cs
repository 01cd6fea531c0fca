// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, ScriptableObject): only the members the game's scripts call,
// working for real (hierarchy, components, cloning, destruction, lookups). No renderer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		string m_Name;

		public virtual string name { get { return m_Name; } set { m_Name = value; } }
		public HideFlags hideFlags { get; set; }

		static bool IsNull(Object _o) { return ReferenceEquals(_o, null) || _o.m_Destroyed; }
		public static bool operator ==(Object _a, Object _b)
		{
			if (IsNull(_a) || IsNull(_b)) return IsNull(_a) && IsNull(_b);
			return ReferenceEquals(_a, _b);
		}
		public static bool operator !=(Object _a, Object _b) { return !(_a == _b); }
		public static implicit operator bool(Object _o) { return !IsNull(_o); }
		/// <summary>
		/// Gives only the name, where Unity's ToString adds the type in parentheses after it.
		/// </summary>
		public override string ToString() { return name; }

		public static void Destroy(Object _o) { Destroy(_o, 0f); }
		public static void Destroy(Object _o, float _t) { if (_o) EngineHost.QueueDestroy(_o, Time.time + _t); }
		public static void DestroyImmediate(Object _o) { if (_o) EngineHost.DestroyNow(_o); }
		public static void DontDestroyOnLoad(Object _o)
		{
			GameObject go = _o as GameObject ?? (_o as Component)?.gameObject;
			// Marks the root of the hierarchy even when called on a child, whereas Unity applies
			// DontDestroyOnLoad only to root objects and warns for others.
			if (go != null) go.transform.root.gameObject.m_Persistent = true;
		}

		public static Object Instantiate(Object _original) { return Cloner.Clone(_original); }
		public static T Instantiate<T>(T _original) where T : Object { return (T)Cloner.Clone(_original); }

		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object FindObjectOfType(Type _type) { return EngineHost.ActiveComponents(_type).FirstOrDefault(); }
		public static T[] FindObjectsOfType<T>() where T : Object { return EngineHost.ActiveComponents(typeof(T)).Cast<T>().ToArray(); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_Persistent, m_Asset;
		Transform m_Transform;

		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string _name, params Type[] _components)
		{
			name = _name;
			m_Asset = EngineHost.CreatingAsset;
			// Every object gets a RectTransform here, where Unity gives a plain Transform unless a
			// RectTransform is asked for.
			m_Transform = new RectTransform();
			m_Transform.m_GameObject = this;
			m_Components.Add(m_Transform);
			EngineHost.Register(this);
			foreach (Type t in _components) AddComponent(t);
		}

		public Transform transform { get { return m_Transform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy { get { return m_ActiveSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool _value)
		{
			if (m_ActiveSelf == _value) return;
			bool was = activeInHierarchy;
			m_ActiveSelf = _value;
			EngineHost.HierarchyActiveChanged(this, was);
		}

		public void SetActiveRecursively(bool _value)
		{
			foreach (Transform t in transform) t.gameObject.SetActiveRecursively(_value);
			SetActive(_value);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type _type)
		{
			Component c = (Component)Activator.CreateInstance(_type, true);
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type _type) { return m_Components.FirstOrDefault(c => !c.m_Destroyed && _type.IsInstanceOfType(c)); }
		internal IEnumerable<Component> Components { get { return m_Components.ToArray(); } }

		public override string name { get { return base.name; } set { base.name = value; } }

		public static GameObject Find(string _name)
		{
			string[] parts = _name.TrimStart('/').Split(new[] { '/' }, 2);
			foreach (GameObject go in EngineHost.LiveObjects())
			{
				if (!go.activeInHierarchy || go.name != parts[0]) continue;
				if (parts.Length == 1) return go;
				Transform t = go.transform.Find(parts[1]);
				if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string _tag)
		{
			// A tag that is not defined gives null in this stub, unlike Unity, which throws.
			return EngineHost.LiveObjects().FirstOrDefault(go => go.activeInHierarchy && go.tag == _tag);
		}
	}

	public class Component : Object
	{
		internal GameObject m_GameObject;
		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject.transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public override string name { get { return m_GameObject != null ? m_GameObject.name : base.name; } set { if (m_GameObject != null) m_GameObject.name = value; else base.name = value; } }
		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public Component GetComponent(Type _type) { return m_GameObject.GetComponent(_type); }
	}

	public class Behaviour : Component
	{
		bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set
			{
				if (m_Enabled == value) return;
				m_Enabled = value;
				if (gameObject != null && gameObject.activeInHierarchy && this is MonoBehaviour mb && mb.m_Awoken)
					EngineHost.Send(this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool m_Awoken, m_Started;

		public Coroutine StartCoroutine(IEnumerator _routine) { return EngineHost.StartCoroutine(this, _routine); }
		public void StopCoroutine(Coroutine _routine) { _routine.m_Done = true; }
		public static void print(object _message) { Debug.Log(_message); }
	}

	public class ScriptableObject : Object { }

	public sealed class Coroutine
	{
		internal MonoBehaviour m_Owner;
		internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
		internal float m_ResumeAt;
		internal bool m_EndOfFrame, m_Done;
		internal Coroutine m_WaitFor;
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float m_Seconds;
		public WaitForSeconds(float _seconds) { m_Seconds = _seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string _menu) { } }
	public enum HideFlags { None = 0, HideAndDontSave = 61 }
}
