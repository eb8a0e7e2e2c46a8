// Stand-in for the Unity engine's scene objects (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform) and its frame loop. Not Unity: a plain replacement, written
// from the game's calls, that lets the game's scripts run without the engine. EngineHost is the
// host's side: it runs frames, empties the scene and holds the assets that Resources.Load returns.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;
		string mName = "";

		public virtual string name { get { return mName; } set { mName = value; } }

		internal virtual bool IsDead { get { return mDestroyed; } }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.IsDead; }

		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>
		/// Unity destroys the object at the end of the frame, but this stub destroys it at once:
		/// OnDisable and OnDestroy run inside this call, and the object compares equal to null as
		/// soon as the call returns.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj)) return;
			GameObject go = obj as GameObject;
			if (go != null) { EngineHost.DestroyTree(go); return; }
			Component c = (Component)obj;
			EngineHost.DestroyComponent(c);
			c.gameObject.mComponents.Remove(c);
		}

		public static Object Instantiate(Object original)
		{
			return EngineHost.Clone(original);
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = EngineHost.Clone(original);
			Transform t = copy is GameObject ? ((GameObject)copy).transform : ((Component)copy).transform;
			t.position = position;
			t.rotation = rotation;
			return copy;
		}

		/// <summary>
		/// Gives the name alone, whereas Unity's ToString also appends the type in parentheses.
		/// </summary>
		public override string ToString() { return name; }
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		readonly Transform mTransform;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			this.name = name;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			EngineHost.sObjects.Add(this);
		}

		public Transform transform { get { return mTransform; } }

		public GameObject gameObject { get { return this; } }

		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get { return mActiveSelf && (mTransform.mParent == null || mTransform.mParent.gameObject.activeInHierarchy); }
		}

		internal bool InScene { get { return !IsDead && !mTransform.root.gameObject.mIsAsset; } }

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) return;
			bool was = activeInHierarchy;
			mActiveSelf = value;
			if (was != activeInHierarchy) EngineHost.Propagate(this, !was);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type);
			c.mGameObject = this;
			mComponents.Add(c);
			// As Unity's serializer leaves them: public arrays and lists are empty, not null.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
			{
				if (f.GetValue(c) != null) continue;
				if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && InScene) EngineHost.Register(mb, activeInHierarchy);
			return c;
		}

		/// <summary>A stand-in component type that the object lacks is added, as a loaded scene would hold it.</summary>
		public T GetComponent<T>()
		{
			foreach (Component c in mComponents) if (c is T) return (T)(object)c;
			Type t = typeof(T);
			if (t.Assembly == typeof(GameObject).Assembly && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
				return (T)(object)AddComponent(t);
			return default(T);
		}

		/// <summary>Unlike GetComponent, adds nothing.</summary>
		public bool TryGetComponent<T>(out T component)
		{
			component = mComponents.OfType<T>().FirstOrDefault();
			return component != null;
		}

		public void SendMessage(string methodName)
		{
			bool received = false;
			foreach (MonoBehaviour mb in mComponents.OfType<MonoBehaviour>().ToList())
				received |= mb.Call(methodName);
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A name without '/' is matched only against active root objects, whereas Unity searches
		/// every active object. Under a found root, a missing child path is made by Transform.Find
		/// instead of giving null, also unlike Unity.
		/// </summary>
		public static GameObject Find(string path)
		{
			string[] parts = path.Split(new[] { '/' }, 2);
			GameObject root = EngineHost.sObjects.FirstOrDefault(o => !o.IsDead && !o.mIsAsset && o.transform.mParent == null && o.mActiveSelf && o.name == parts[0]);
			if (root == null) return null;
			GameObject found = parts.Length == 1 ? root : root.transform.Find(parts[1]).gameObject;
			return found.activeInHierarchy ? found : null;
		}
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public override string name { get { return mGameObject.name; } set { mGameObject.name = value; } }
		internal override bool IsDead { get { return mDestroyed || mGameObject == null || mGameObject.mDestroyed; } }

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public void SendMessage(string methodName) { mGameObject.SendMessage(methodName); }
	}

	public class Behaviour : Component
	{
		bool mEnabled = true;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value) return;
				mEnabled = value;
				MonoBehaviour mb = this as MonoBehaviour;
				if (mb != null && mb.mAwoken && gameObject.activeInHierarchy && gameObject.InScene)
					mb.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mAwoken;
		internal bool mStarted;
		internal readonly List<Coroutine> mCoroutines = new List<Coroutine>();
		internal readonly List<KeyValuePair<string, float>> mInvokes = new List<KeyValuePair<string, float>>();

		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> sMethods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>Calls a parameterless method by name, public or private; false when the type has none.</summary>
		internal bool Call(string methodName)
		{
			KeyValuePair<Type, string> key = new KeyValuePair<Type, string>(GetType(), methodName);
			MethodInfo m;
			if (!sMethods.TryGetValue(key, out m))
			{
				for (Type t = GetType(); m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = t.GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
				sMethods[key] = m;
			}
			if (m == null) return false;
			try { m.Invoke(this, null); }
			catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
			return true;
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			Coroutine co = new Coroutine(routine);
			mCoroutines.Add(co);
			co.Step(this);
			return co;
		}

		public void StopAllCoroutines() { mCoroutines.Clear(); }

		public void Invoke(string methodName, float time)
		{
			mInvokes.Add(new KeyValuePair<string, float>(methodName, time));
		}
	}

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float mSeconds;
		public WaitForSeconds(float seconds) { mSeconds = seconds; }
	}

	public sealed class Coroutine : YieldInstruction
	{
		readonly IEnumerator mRoutine;
		internal bool mDone;
		internal object mWait;
		internal float mWaited;
		internal int mYieldFrame;

		internal Coroutine(IEnumerator routine) { mRoutine = routine; }

		internal void Step(MonoBehaviour owner)
		{
			if (!mRoutine.MoveNext()) { mDone = true; return; }
			mWait = mRoutine.Current;
			mWaited = 0;
			mYieldFrame = EngineHost.sFrame;
			if (mWait is IEnumerator) mWait = owner.StartCoroutine((IEnumerator)mWait);
		}

		/// <summary>True when the awaited thing is over this frame.</summary>
		internal bool Ready()
		{
			if (mYieldFrame == EngineHost.sFrame) return false;
			WaitForSeconds wait = mWait as WaitForSeconds;
			if (wait != null)
			{
				mWaited += Time.deltaTime;
				return mWaited >= wait.mSeconds;
			}
			Coroutine other = mWait as Coroutine;
			return other == null || other.mDone;
		}
	}

	public class Transform : Component
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		public Transform parent
		{
			get { return mParent; }
			set { SetParent(value); }
		}

		public Transform root { get { return mParent == null ? this : mParent.root; } }

		public int childCount { get { return mChildren.Count; } }

		public Transform GetChild(int index) { return mChildren[index]; }

		/// <summary>
		/// Adds the parent's world position without rotating or scaling the local offset, whereas
		/// Unity applies the parent's rotation and scale. The setter undoes only that sum.
		/// </summary>
		public Vector3 position
		{
			get { return mParent == null ? localPosition : mParent.position + localPosition; }
			set { localPosition = mParent == null ? value : value - mParent.position; }
		}

		public Quaternion rotation
		{
			get { return mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		/// <summary>Keeps the world position and rotation, as Unity does.</summary>
		public void SetParent(Transform newParent)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Attach(newParent);
			position = pos;
			rotation = rot;
		}

		internal void Attach(Transform newParent)
		{
			bool was = gameObject.activeInHierarchy;
			if (mParent != null) mParent.mChildren.Remove(this);
			mParent = newParent;
			if (newParent != null) newParent.mChildren.Add(this);
			if (was != gameObject.activeInHierarchy) EngineHost.Propagate(gameObject, !was);
		}

		/// <summary>
		/// Finds a child by a '/' path, inactive children too. A part of the path that is not
		/// there is made as a blank, active object, as the scene would hold it.
		/// </summary>
		public Transform Find(string path)
		{
			Transform t = this;
			foreach (string part in path.Split('/'))
			{
				Transform child = t.mChildren.FirstOrDefault(c => c.name == part);
				if (child == null)
				{
					child = new GameObject(part).transform;
					child.Attach(t);
				}
				t = child;
			}
			return t;
		}
	}

	/// <summary>
	/// The host's side of the stand-in: the scene's objects, the frame loop, the assets.
	/// </summary>
	public static class EngineHost
	{
		internal static readonly List<GameObject> sObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> sBehaviours = new List<MonoBehaviour>();
		static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();
		internal static int sFrame;

		/// <summary>Set by Application.Quit: the host's loop ends.</summary>
		public static bool QuitRequested;

		/// <summary>The labels that the last frame's OnGUI drew.</summary>
		public static readonly List<string> GuiLabels = new List<string>();

		/// <summary>Makes an asset root: outside the scene, nothing on it wakes or updates.</summary>
		public static GameObject CreateAsset(string path)
		{
			GameObject go = new GameObject(path);
			go.mIsAsset = true;
			AddAsset(path, go);
			return go;
		}

		/// <summary>Hands an asset to Resources.Load under the path.</summary>
		public static void AddAsset(string path, Object asset)
		{
			sAssets[path] = asset;
		}

		internal static Object LoadAsset(string path)
		{
			Object asset;
			return sAssets.TryGetValue(path, out asset) ? asset : null;
		}

		/// <summary>Runs one frame of the given length.</summary>
		public static void RunFrame(float seconds)
		{
			sFrame++;
			Time.Advance(seconds);
			List<MonoBehaviour> all = sBehaviours.ToList();
			foreach (MonoBehaviour b in all)
			{
				if (Runs(b) && !b.mStarted) { b.mStarted = true; b.Call("Start"); }
			}
			ForStarted(all, "Update");
			foreach (MonoBehaviour b in all)
			{
				if (b.IsDead) continue;
				for (int i = 0; i < b.mInvokes.Count; i++)
				{
					KeyValuePair<string, float> inv = b.mInvokes[i];
					float left = inv.Value - Time.deltaTime;
					if (left > 0) { b.mInvokes[i] = new KeyValuePair<string, float>(inv.Key, left); continue; }
					b.mInvokes.RemoveAt(i--);
					b.Call(inv.Key);
				}
				foreach (Coroutine co in b.mCoroutines.ToList())
				{
					if (!b.mCoroutines.Contains(co) || b.IsDead) continue;
					if (co.Ready()) co.Step(b);
					if (co.mDone) b.mCoroutines.Remove(co);
				}
			}
			ForStarted(all, "LateUpdate");
			GuiLabels.Clear();
			// OnGUI is called once per frame here, whereas Unity calls it for each GUI event,
			// often several times a frame.
			ForStarted(all, "OnGUI");
			Input.EndFrame();
			sBehaviours.RemoveAll(b => b.IsDead);
			sObjects.RemoveAll(o => o.mDestroyed);
		}

		static bool Runs(MonoBehaviour b)
		{
			return !b.IsDead && b.enabled && b.mAwoken && b.gameObject.activeInHierarchy;
		}

		static void ForStarted(List<MonoBehaviour> all, string method)
		{
			foreach (MonoBehaviour b in all) if (b.mStarted && Runs(b)) b.Call(method);
		}

		/// <summary>Empties the scene, the assets and the services' state, with OnDisable and OnDestroy, for a new test, as a new run of the program would.</summary>
		public static void Clear()
		{
			foreach (GameObject go in sObjects.ToList())
				if (!go.IsDead && go.transform.mParent == null) DestroyTree(go);
			sObjects.Clear();
			sBehaviours.Clear();
			sAssets.Clear();
			GuiLabels.Clear();
			QuitRequested = false;
			Time.Reset();
			Input.Reset();
			Resources.sTexts.Clear();
			GooglePlayManager.Reset();
			Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		}

		internal static void Register(MonoBehaviour mb, bool wake)
		{
			sBehaviours.Add(mb);
			if (!wake) return;
			mb.mAwoken = true;
			mb.Call("Awake");
			if (mb.enabled && !mb.IsDead && mb.gameObject.activeInHierarchy) mb.Call("OnEnable");
		}

		/// <summary>Runs Awake, OnEnable or OnDisable down a tree whose active state has changed.</summary>
		internal static void Propagate(GameObject go, bool nowActive)
		{
			if (!go.InScene) return;
			foreach (MonoBehaviour mb in go.mComponents.OfType<MonoBehaviour>().ToList())
			{
				if (nowActive)
				{
					if (!mb.mAwoken) { mb.mAwoken = true; mb.Call("Awake"); }
					if (mb.enabled && go.activeInHierarchy) mb.Call("OnEnable");
				}
				else
				{
					if (mb.mAwoken && mb.enabled) mb.Call("OnDisable");
					mb.StopAllCoroutines();
				}
			}
			foreach (Transform child in go.transform.mChildren.ToList())
				if (child.gameObject.mActiveSelf) Propagate(child.gameObject, nowActive);
		}

		internal static void DestroyComponent(Component c)
		{
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb != null && mb.mAwoken && c.gameObject.InScene)
			{
				if (mb.enabled && c.gameObject.activeInHierarchy) mb.Call("OnDisable");
				mb.Call("OnDestroy");
			}
			c.mDestroyed = true;
		}

		internal static void DestroyTree(GameObject go)
		{
			foreach (Transform child in go.transform.mChildren.ToList()) DestroyTree(child.gameObject);
			foreach (Component c in go.mComponents.ToList()) DestroyComponent(c);
			go.transform.Attach(null);
			go.mDestroyed = true;
		}

		/// <summary>
		/// Instantiate: copies the hierarchy with its components. Fields that point into the copied
		/// hierarchy point at the copies, also inside lists, arrays and [Serializable] classes.
		/// </summary>
		internal static Object Clone(Object original)
		{
			GameObject srcRoot = original is GameObject ? (GameObject)original : ((Component)original).gameObject;
			Dictionary<object, object> map = new Dictionary<object, object>();
			GameObject copy = CloneTree(srcRoot, null, map);
			copy.name = srcRoot.name + "(Clone)";
			foreach (KeyValuePair<object, object> pair in map.ToList())
			{
				Component src = pair.Key as Component;
				if (src != null && !(src is Transform)) CopyFields(src, pair.Value, src.GetType(), map);
			}
			WakeTree(copy);
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject src, Transform parent, Dictionary<object, object> map)
		{
			GameObject dst = new GameObject(src.name);
			dst.mActiveSelf = src.mActiveSelf;
			map[src] = dst;
			map[src.transform] = dst.transform;
			dst.transform.Attach(parent);
			dst.transform.localPosition = src.transform.localPosition;
			dst.transform.localRotation = src.transform.localRotation;
			dst.transform.localScale = src.transform.localScale;
			foreach (Component c in src.mComponents)
			{
				if (c is Transform) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType());
				d.mGameObject = dst;
				dst.mComponents.Add(d);
				map[c] = d;
			}
			foreach (Transform child in src.transform.mChildren) CloneTree(child.gameObject, dst.transform, map);
			return dst;
		}

		static void WakeTree(GameObject go)
		{
			foreach (MonoBehaviour mb in go.mComponents.OfType<MonoBehaviour>().ToList())
				Register(mb, go.activeInHierarchy);
			foreach (Transform child in go.transform.mChildren.ToList()) WakeTree(child.gameObject);
		}

		static void CopyFields(object src, object dst, Type type, Dictionary<object, object> map)
		{
			bool stub = type.Assembly == typeof(EngineHost).Assembly;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					// Public or [SerializeField] readonly fields are copied here too, although
					// Unity's serializer skips readonly fields.
					if ((f.Attributes & FieldAttributes.NotSerialized) != 0 || !(stub || f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null || value is string || value.GetType().IsValueType) return value;
			object mapped;
			if (value is Object) return map.TryGetValue(value, out mapped) ? mapped : value;
			Type type = value.GetType();
			if (value is Array)
			{
				Array src = (Array)value;
				Array dst = Array.CreateInstance(type.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) dst.SetValue(Remap(src.GetValue(i), map), i);
				return dst;
			}
			if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList dst = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) dst.Add(Remap(item, map));
				return dst;
			}
			if (type.IsDefined(typeof(SerializableAttribute), false) && type.IsClass)
			{
				object dst = Activator.CreateInstance(type);
				CopyFields(value, dst, type, map);
				return dst;
			}
			// A dictionary, or a class without [Serializable], is shared by the original and the
			// copy here. Unity does not serialize such a field, so in Unity the copy keeps the
			// value its own field initializer gives.
			return value;
		}
	}
}
