// Stand-in for Unity's UnityEngine (not rebuilt): objects, components and the life cycle that the frame loop runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if(an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : (o == null && IsNull(this)); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		public static void Destroy(Object o)
		{
			if(o) Scene.DestroyQueue.Add(o);
		}
		/// <summary>
		/// The delay is ignored here, so the object is destroyed at the next flush just as with the
		/// plain form, unlike Unity, which waits the given number of seconds first.
		/// </summary>
		public static void Destroy(Object o, float delay) { Destroy(o); }

		internal virtual void DestroyNow() { destroyed = true; }

		public static Object Instantiate(Object original) { return Scene.Clone(original); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object o = Scene.Clone(original);
			Transform t = o is GameObject ? ((GameObject)o).transform : ((Component)o).transform;
			t.position = position;
			t.rotation = rotation;
			return o;
		}
		public static T Instantiate<T>(T original) where T : Object { return (T)Scene.Clone(original); }

		public static Object[] FindObjectsOfType(Type type)
		{
			if(typeof(GameObject).IsAssignableFrom(type)) return Scene.Objects.Where(g => g.activeInHierarchy).ToArray();
			Component[] found = Scene.Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();
			Array typed = Array.CreateInstance(type, found.Length);
			Array.Copy(found, typed, found.Length);
			return (Object[])typed;
		}
		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }
	public enum Space { World, Self }

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		Transform ownTransform;
		bool activeSelfValue = true;
		public string tag = "Untagged";
		public int layer;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			ownTransform = new Transform();
			Attach(ownTransform);
			Scene.Objects.Add(this);
			foreach(Type t in types) AddComponent(t);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return activeSelfValue; } }
		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public bool active { get { return activeSelfValue; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if(value == activeSelfValue) return;
			List<Behaviour> before = transform.SelfAndDescendants().SelectMany(t => Scene.Live(t.gameObject)).ToList();
			activeSelfValue = value;
			List<Behaviour> after = transform.SelfAndDescendants().SelectMany(t => Scene.Live(t.gameObject)).ToList();
			foreach(Behaviour b in before.Except(after)) Scene.Call(b, "OnDisable");
			foreach(Behaviour b in after.Except(before)) Scene.Enable(b);
		}
		public void SetActiveRecursively(bool value)
		{
			foreach(Transform t in transform.SelfAndDescendants().ToList()) t.gameObject.SetActive(value);
		}

		void Attach(Component c)
		{
			c.owner = this;
			components.Add(c);
		}

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			if(c is MonoBehaviour) Scene.Defaults(c, 0);
			Attach(c);
			foreach(RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if(GetComponent(r.requiredType) == null) AddComponent(r.requiredType);
			Scene.Added(c);
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string typeName) { return AddComponent(Scene.FindType(typeName)); }

		public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(string typeName)
		{
			return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == typeName);
		}
		public Component[] GetComponents(Type type) { return components.Where(c => !c.destroyed && type.IsInstanceOfType(c)).ToArray(); }
		public T[] GetComponents<T>() { return components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray(); }
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents<T>()).ToArray();
		}
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			return transform.SelfAndDescendants().Where(t => includeInactive || t.gameObject.activeInHierarchy)
				.SelectMany(t => t.gameObject.GetComponents(type)).ToArray();
		}

		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			foreach(Component c in components.ToList())
				if(c is MonoBehaviour && !c.destroyed) received |= Scene.Call(c, method, value);
			if(!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + method + " has no receiver on " + name);
		}
		public void SendMessage(string method, SendMessageOptions options) { SendMessage(method, null, options); }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Light light { get { return GetComponent<Light>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		public static GameObject Find(string name)
		{
			if(name.Contains("/"))
			{
				string[] parts = name.Trim('/').Split('/');
				GameObject root = Scene.Objects.FirstOrDefault(g => g.activeInHierarchy && g.transform.parent == null && g.name == parts[0]);
				Transform t = root ? root.transform : null;
				for(int i = 1; t != null && i < parts.Length; i++) t = t.Find(parts[i]);
				return t != null && t.gameObject.activeInHierarchy ? t.gameObject : null;
			}
			return Scene.Objects.FirstOrDefault(g => g.activeInHierarchy && g.name == name);
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectsWithTag(tag).FirstOrDefault(); }
		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			return Scene.Objects.Where(g => g.activeInHierarchy && g.tag == tag).ToArray();
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			GameObject g = new GameObject(type.ToString());
			g.AddComponent<MeshFilter>().sharedMesh = Mesh.Primitive(type);
			g.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Diffuse")) { name = "Default-Diffuse" };
			// Only the sphere gets a matching collider in this stub and every other shape gets a
			// box, unlike Unity, which gives the capsule and cylinder a capsule collider and the
			// plane and quad a mesh collider.
			if(type == PrimitiveType.Sphere) g.AddComponent<SphereCollider>();
			else g.AddComponent<BoxCollider>().size = type == PrimitiveType.Plane ? new Vector3(10, 0, 10) : Vector3.one;
			return g;
		}

		internal override void DestroyNow()
		{
			foreach(Transform child in transform.Children.ToList()) child.gameObject.DestroyNow();
			foreach(Component c in components.ToList()) if(!c.destroyed) c.DestroyNow();
			base.DestroyNow();
			if(transform.parent != null) transform.parent.Children.Remove(transform);
			Scene.Objects.Remove(this);
		}
	}

	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner != null ? owner.name : base.name; } set { if(owner != null) owner.name = value; else base.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }
		public bool active { get { return owner.active; } set { owner.active = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public Component GetComponent(string typeName) { return owner.GetComponent(typeName); }
		public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
		public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return owner.GetComponentsInChildren(type, includeInactive); }
		public void SendMessage(string method, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(method, value, options); }

		public Renderer renderer { get { return owner.renderer; } }
		public Animation animation { get { return owner.animation; } }
		public Light light { get { return owner.light; } }
		public Rigidbody rigidbody { get { return owner.rigidbody; } }
		public Collider collider { get { return owner.collider; } }
		public Camera camera { get { return owner.camera; } }
		public AudioSource audio { get { return owner.audio; } }
		public ParticleSystem particleSystem { get { return owner.particleSystem; } }

		internal override void DestroyNow()
		{
			if(this is Behaviour && Scene.Live(owner).Contains((Behaviour)this)) Scene.Call(this, "OnDisable");
			Scene.Call(this, "OnDestroy");
			base.DestroyNow();
			owner.components.Remove(this);
		}
	}

	public class Behaviour : Component
	{
		bool enabledValue = true;
		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if(value == enabledValue) return;
				bool was = owner != null && Scene.Live(owner).Contains(this);
				enabledValue = value;
				bool now = owner != null && Scene.Live(owner).Contains(this);
				if(was && !now) Scene.Call(this, "OnDisable");
				if(now && !was) Scene.Enable(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public bool useGUILayout = true;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public Type requiredType;
		public RequireComponent(Type type) { requiredType = type; }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }
	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	/// <summary>Everything alive in the scene, the life cycle calls and the clone of Instantiate.</summary>
	static class Scene
	{
		internal static List<GameObject> Objects = new List<GameObject>();
		internal static List<Object> DestroyQueue = new List<Object>();
		internal static bool Loading;
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static IEnumerable<Behaviour> Live(GameObject g)
		{
			if(!g.activeInHierarchy) return Enumerable.Empty<Behaviour>();
			return g.components.OfType<Behaviour>().Where(b => b.enabled && !b.destroyed);
		}

		internal static Type FindType(string name)
		{
			foreach(Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type t = a.GetType(name) ?? a.GetType("UnityEngine." + name);
				if(t != null) return t;
			}
			return null;
		}

		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo m;
			if(methods.TryGetValue((type, name), out m)) return m;
			for(Type t = type; m == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.Where(x => x.Name == name && x.GetParameters().Length <= 1).OrderBy(x => x.GetParameters().Length).FirstOrDefault();
			methods[(type, name)] = m;
			return m;
		}

		internal static bool Call(Component c, string name, object arg = null)
		{
			if(!(c is MonoBehaviour) || c.destroyed) return false;
			MethodInfo m = Method(c.GetType(), name);
			if(m == null) return false;
			try
			{
				m.Invoke(c, m.GetParameters().Length == 1 ? new object[] { arg } : null);
			}
			catch(TargetInvocationException e)
			{
				string at = (e.InnerException.StackTrace ?? "").Split('\n')[0].Trim();
				Debug.LogError(e.InnerException.GetType().Name + " in " + c.GetType().Name + "." + name + ": " + e.InnerException.Message + " (" + at + ")");
			}
			return true;
		}

		internal static void Added(Component c)
		{
			if(Loading || !c.gameObject.activeInHierarchy) return;
			Awake(c);
			if(c is Behaviour && ((Behaviour)c).enabled) Call(c, "OnEnable");
		}

		static void Awake(Component c)
		{
			MonoBehaviour m = c as MonoBehaviour;
			if(m == null || m.awoken) return;
			m.awoken = true;
			Call(m, "Awake");
		}

		internal static void Enable(Behaviour b)
		{
			if(Loading) return;
			Awake(b);
			Call(b, "OnEnable");
		}

		internal static void EndLoading()
		{
			Loading = false;
			List<Component> all = Objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components).ToList();
			foreach(Component c in all) Awake(c);
			foreach(Component c in all) if(c is Behaviour && ((Behaviour)c).enabled && !c.destroyed) Call(c, "OnEnable");
		}

		internal static List<MonoBehaviour> Running()
		{
			return Objects.ToList().SelectMany(g => Live(g)).OfType<MonoBehaviour>().ToList();
		}

		internal static void Each(string method)
		{
			foreach(MonoBehaviour m in Running())
			{
				if(!m.enabled || m.destroyed || !m.gameObject.activeInHierarchy) continue;
				if(!m.started)
				{
					m.started = true;
					Awake(m);
					Call(m, "Start");
				}
				if(method == "OnGUI") GUI.matrix = Matrix4x4.identity;
				Call(m, method);
			}
		}

		internal static void Flush()
		{
			List<Object> queue = DestroyQueue.ToList();
			DestroyQueue.Clear();
			foreach(Object o in queue) if(!o.destroyed) o.DestroyNow();
		}

		/// <summary>As the inspector does: serialized fields left null get an empty string, array or list, or a new serializable object.</summary>
		internal static void Defaults(object o, int depth)
		{
			if(depth > 7) return;
			for(Type t = o.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(f.IsInitOnly || f.IsNotSerialized || (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) || f.GetValue(o) != null) continue;
					Type ft = f.FieldType;
					if(ft == typeof(string)) f.SetValue(o, "");
					else if(ft.IsArray && Serialized(ft.GetElementType())) f.SetValue(o, Array.CreateInstance(ft.GetElementType(), 0));
					else if(ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) && Serialized(ft.GetGenericArguments()[0])) f.SetValue(o, Activator.CreateInstance(ft));
					else if(Plain(ft))
					{
						object v = Activator.CreateInstance(ft);
						Defaults(v, depth + 1);
						f.SetValue(o, v);
					}
				}
		}
		static bool Plain(Type t) { return t.IsClass && !t.IsAbstract && t.IsSerializable && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null && !t.IsArray && t != typeof(string); }
		static bool Serialized(Type t) { return t.IsPrimitive || t.IsEnum || t == typeof(string) || t.IsValueType || typeof(Object).IsAssignableFrom(t) || Plain(t); }

		internal static Object Clone(Object original)
		{
			GameObject source = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			bool wasLoading = Loading;
			Loading = true;
			GameObject copy = CopyTree(source, null, map);
			foreach(KeyValuePair<Object, Object> pair in map)
				if(pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
			Loading = wasLoading;
			if(!Loading)
				foreach(Transform t in copy.transform.SelfAndDescendants().ToList())
					foreach(Component c in t.gameObject.components.ToList()) Added(c);
			copy.name = source.name + "(Clone)";
			return original is GameObject ? (Object)copy : map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.tag = source.tag;
			copy.layer = source.layer;
			copy.active = source.activeSelf;
			if(parent != null) copy.transform.SetParentLocal(parent);
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			copy.transform.localScale = source.transform.localScale;
			if(parent == null)
			{
				copy.transform.position = source.transform.position;
				copy.transform.rotation = source.transform.rotation;
			}
			foreach(Component c in source.components)
			{
				if(c is Transform || c.destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.owner = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach(Transform child in source.transform.Children.ToList()) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for(Type t = from.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach(FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if(f.Name == "awoken" || f.Name == "started") continue;
					object v = f.GetValue(from);
					Object o = v as Object;
					if(o != null && map.ContainsKey(o)) v = map[o];
					else if(v is Array && v.GetType().GetElementType().IsSubclassOf(typeof(Object)))
					{
						Array a = (Array)((Array)v).Clone();
						for(int i = 0; i < a.Length; i++)
						{
							Object e = a.GetValue(i) as Object;
							if(e != null && map.ContainsKey(e)) a.SetValue(map[e], i);
						}
						v = a;
					}
					else if(v is List<AnimationState>)
						v = ((List<AnimationState>)v).Select(a => new AnimationState { clip = a.clip, name = a.name, time = a.time, speed = a.speed, weight = a.weight, playing = a.playing }).ToList();
					// Lists and plain serializable objects stay shared with the original, and
					// fields that are not serialized are copied too, unlike Unity's Instantiate,
					// which gives the clone its own copy of serialized data and leaves
					// unserialized fields at their defaults.
					f.SetValue(to, v);
				}
		}

		internal static void Clear()
		{
			foreach(GameObject g in Objects.ToList())
			{
				g.destroyed = true;
				foreach(Component c in g.components) c.destroyed = true;
			}
			Objects.Clear();
			DestroyQueue.Clear();
			methods.Clear();
		}
	}
}
