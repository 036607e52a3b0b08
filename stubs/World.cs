// Stand-in for the game engine (not the engine): the scene, its frame loop, messages, coroutines,
// instantiate and destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal class Invocation
		{
			internal MonoBehaviour owner;
			internal string method;
			internal float due, rate;
		}

		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static readonly List<Invocation> invokes = new List<Invocation>();
		static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Object> pendingDestroys = new List<Object>();
		static readonly Dictionary<string, MethodInfo> messageCache = new Dictionary<string, MethodInfo>();
		internal static readonly List<KeyValuePair<string, Action>> scenes = new List<KeyValuePair<string, Action>>();
		static int pendingLevel = -1;
		static AsyncOperation pendingAsync;
		internal static bool inFrame;
		static double fixedTime;

		internal static void Reset()
		{
			foreach (GameObject go in objects) go.destroyed = true;
			foreach (Component c in components) c.destroyed = true;
			objects.Clear();
			components.Clear();
			coroutines.Clear();
			invokes.Clear();
			delayedDestroys.Clear();
			pendingDestroys.Clear();
			scenes.Clear();
			pendingLevel = -1;
			pendingAsync = null;
			inFrame = false;
			fixedTime = 0;
		}

		internal static void Frame()
		{
			inFrame = true;
			try
			{
				WakeAll();
				StartAll();
				// FixedUpdate once for each whole fixed step of scaled time passed, the rest carried.
				fixedTime += Time.deltaTime;
				for (; Time.fixedDeltaTime > 0f && fixedTime >= Time.fixedDeltaTime; fixedTime -= Time.fixedDeltaTime)
					Broadcast("FixedUpdate");
				// Physics moves once per frame by the whole deltaTime, after all the FixedUpdate
				// calls, unlike Unity, which steps physics by fixedDeltaTime after each
				// FixedUpdate.
				Physics.Step(Time.deltaTime);
				Broadcast("Update");
				RunCoroutines();
				foreach (Component c in components.ToArray())
					if (!c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy) c.EngineTick(Time.deltaTime, Time.unscaledDeltaTime);
				RunInvokes();
				Broadcast("LateUpdate");
				ProcessDestroys();
				ProcessLoad();
			}
			finally
			{
				inFrame = false;
			}
		}

		// --- lifetime: awake, enable, start, disable ---

		static void WakeAll()
		{
			foreach (GameObject go in objects.ToArray())
				if (go.InScene && go.activeInHierarchy) WakeObject(go);
		}

		internal static void Wake(GameObject root)
		{
			if (!root.InScene) return;
			foreach (GameObject go in Hierarchy(root))
				if (go.activeInHierarchy) WakeObject(go);
		}

		static void WakeObject(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				if (c.destroyed || !go.activeInHierarchy) continue;
				if (!c.awoken)
				{
					c.awoken = true;
					Notify(c, "Awake");
				}
				if (c.IsEnabled && !c.enableNotified && !c.destroyed)
				{
					c.enableNotified = true;
					Notify(c, "OnEnable");
					c.EngineEnable();
				}
			}
		}

		internal static void Deactivate(GameObject root)
		{
			foreach (GameObject go in Hierarchy(root))
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
					if (!c.enableNotified) continue;
					c.enableNotified = false;
					Notify(c, "OnDisable");
					c.EngineDisable();
				}
			}
		}

		static void StartAll()
		{
			bool any = true;
			while (any)
			{
				any = false;
				foreach (Component c in components.ToArray())
				{
					if (c is MonoBehaviour mb && mb.awoken && !mb.started && Live(mb))
					{
						mb.started = true;
						any = true;
						Notify(mb, "Start");
					}
				}
			}
		}

		static bool Live(MonoBehaviour mb)
		{
			return !mb.destroyed && mb.enabledFlag && mb.gameObject.InScene && mb.gameObject.activeInHierarchy;
		}

		// The behaviours live when the loop begins; one enabled while it runs gets the message from
		// the next frame on.
		static void Broadcast(string message)
		{
			List<MonoBehaviour> live = new List<MonoBehaviour>();
			foreach (Component c in components)
				if (c is MonoBehaviour mb && mb.started && Live(mb)) live.Add(mb);
			foreach (MonoBehaviour mb in live)
				if (Live(mb)) Notify(mb, message);
		}

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (GameObject go in Hierarchy(child.gameObject)) yield return go;
		}

		internal static IEnumerable<Component> LiveComponents(Type type)
		{
			foreach (Component c in components.ToArray())
				if (type.IsInstanceOfType(c) && !c.destroyed && c.gameObject.InScene && c.gameObject.activeInHierarchy) yield return c;
		}

		// --- messages ---

		internal static MethodInfo FindMessage(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			if (messageCache.TryGetValue(key, out MethodInfo found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = m; break; }
			messageCache[key] = found;
			return found;
		}

		internal static bool Notify(Component c, string message, object value = null)
		{
			if (!(c is MonoBehaviour mb)) return false;
			MethodInfo m = FindMessage(mb.GetType(), message);
			if (m == null) return false;
			ParameterInfo[] ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				Type p = ps[0].ParameterType;
				args = new[] { value != null && !p.IsInstanceOfType(value) ? Convert.ChangeType(value, p) : value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
			}
			try
			{
				object result = m.Invoke(mb, args);
				if (result is IEnumerator routine) StartCoroutine(mb, routine, null);
			}
			catch (TargetInvocationException e)
			{
				LogException(e.InnerException);
			}
			return true;
		}

		internal static void SendMessage(GameObject go, string message, object value)
		{
			bool received = false;
			foreach (Component c in go.components.ToArray())
				if (!c.destroyed) received |= Notify(c, message, value);
			if (!received) Debug.LogError("SendMessage " + message + " has no receiver!");
		}

		internal static void LogException(Exception e)
		{
			Debug.LogError(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace);
		}

		// --- coroutines and invokes ---

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			object current;
			try
			{
				if (!c.routine.MoveNext())
				{
					c.done = true;
					return;
				}
				current = c.routine.Current;
			}
			catch (Exception e)
			{
				c.done = true;
				LogException(e);
				return;
			}
			c.yieldFrame = Time.frameCount;
			c.waitUntil = current is WaitForSeconds w ? Time.time + w.seconds : float.MinValue;
			c.waitOn = current as Coroutine;
			c.waitFor = current as AsyncOperation;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed) c.done = true;
				else if (Time.frameCount > c.yieldFrame && Time.time >= c.waitUntil && (c.waitOn == null || c.waitOn.done) && (c.waitFor == null || c.waitFor.isDone)) Advance(c);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(Predicate<Coroutine> match)
		{
			foreach (Coroutine c in coroutines) if (match(c)) c.done = true;
		}

		static void RunInvokes()
		{
			foreach (Invocation inv in invokes.ToArray())
			{
				if (inv.owner.destroyed) { invokes.Remove(inv); continue; }
				if (Time.time < inv.due || !inv.owner.gameObject.activeInHierarchy) continue;
				Notify(inv.owner, inv.method);
				if (inv.rate > 0) inv.due += inv.rate;
				else invokes.Remove(inv);
			}
		}

		// --- destroy ---

		internal static void Destroy(Object obj, float t)
		{
			if (obj == null) return;
			if (t > 0) delayedDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
			else if (!pendingDestroys.Contains(obj)) pendingDestroys.Add(obj);
		}

		static void ProcessDestroys()
		{
			foreach (KeyValuePair<Object, float> d in delayedDestroys.ToArray())
			{
				if (Time.time < d.Value) continue;
				delayedDestroys.Remove(d);
				Destroy(d.Key, 0);
			}
			while (pendingDestroys.Count > 0)
			{
				Object[] batch = pendingDestroys.ToArray();
				pendingDestroys.Clear();
				foreach (Object o in batch) DestroyNow(o);
			}
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
		}

		static void DestroyNow(Object obj)
		{
			if (obj.destroyed) return;
			List<Component> gone = new List<Component>();
			// A Transform, or an object that is neither a GameObject nor a Component, such as a
			// Material, is left as it is with no message, whereas Unity logs an error for a
			// Transform and destroys a material.
			if (obj is GameObject root)
			{
				foreach (GameObject go in Hierarchy(root)) gone.AddRange(go.components);
			}
			else if (obj is Component comp && !(comp is Transform)) gone.Add(comp);
			else return;
			foreach (Component c in gone)
			{
				if (!c.enableNotified) continue;
				c.enableNotified = false;
				Notify(c, "OnDisable");
				c.EngineDisable();
			}
			foreach (Component c in gone)
				if (c.awoken) Notify(c, "OnDestroy");
			foreach (Component c in gone)
			{
				c.destroyed = true;
				if (c is MonoBehaviour mb) StopCoroutines(co => co.owner == mb);
				if (obj is Component) c.gameObject.components.Remove(c);
			}
			if (obj is GameObject g)
			{
				foreach (GameObject go in Hierarchy(g)) go.destroyed = true;
				if (g.transform.parentTransform != null) g.transform.parentTransform.children.Remove(g.transform);
			}
		}

		// --- level loading ---

		internal static int SceneIndex(string name)
		{
			return scenes.FindIndex(s => s.Key == name);
		}

		internal static void RequestLoad(int index, AsyncOperation op)
		{
			pendingLevel = index;
			pendingAsync = op;
		}

		static void ProcessLoad()
		{
			if (pendingLevel < 0) return;
			// An asynchronous load finishes at the end of the frame after the one that requested
			// it, with progress held at 0.9 for one frame whatever the scene; Unity loads in the
			// background over real time and holds a scene whose allowSceneActivation is off at
			// 0.9.
			if (pendingAsync != null && pendingAsync.progress < 0.9f)
			{
				pendingAsync.progress = 0.9f;
				return;
			}
			int index = pendingLevel;
			AsyncOperation op = pendingAsync;
			pendingLevel = -1;
			pendingAsync = null;
			foreach (GameObject go in objects.ToArray())
				if (go.transform.parent == null && go.InScene && !go.dontDestroyOnLoad) DestroyNow(go);
			objects.RemoveAll(o => o.destroyed);
			components.RemoveAll(c => c.destroyed);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			inFrame = false;
			scenes[index].Value();
			if (op != null)
			{
				op.progress = 1f;
				op.isDone = true;
			}
		}

		// --- instantiate ---

		internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
		{
			if (ReferenceEquals(original, null)) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CloneHierarchy(source, null, map);
			copy.name = source.name + "(Clone)";
			if (position.HasValue) copy.transform.localPos = position.Value;
			if (rotation.HasValue) copy.transform.localRot = rotation.Value;
			foreach (KeyValuePair<Object, Object> pair in map)
				if (pair.Key is Component from && !(from is Transform)) CopyFields(from, (Component)pair.Value, map);
			if (inFrame && copy.activeInHierarchy) Wake(copy);
			return map[original];
		}

		static GameObject CloneHierarchy(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name, source.transform is RectTransform);
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.layer = source.layer;
			copy.tag = source.tag;
			copy.activeSelfFlag = source.activeSelfFlag;
			Transform from = source.transform, to = copy.transform;
			to.localPos = from.localPos;
			to.localRot = from.localRot;
			to.localScl = from.localScl;
			if (from is RectTransform rf) ((RectTransform)to).sizeDelta = rf.sizeDelta;
			if (parent != null)
			{
				to.parentTransform = parent;
				parent.children.Add(to);
			}
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component d = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)d).enabledFlag = b.enabledFlag;
				copy.Attach(d);
				map[c] = d;
			}
			foreach (Transform child in from.children) CloneHierarchy(child.gameObject, to, map);
			return copy;
		}

		static IEnumerable<FieldInfo> CopiedFields(Type type)
		{
			bool engine = type.Assembly == typeof(World).Assembly;
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsDefined(typeof(NonSerializedAttribute), false) && !f.IsInitOnly && (engine || f.IsPublic))
						yield return f;
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			foreach (FieldInfo f in CopiedFields(from.GetType())) f.SetValue(to, CopyValue(f.GetValue(from), map));
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			if (value is Array a)
			{
				Array copy = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(CopyValue(item, map));
				return copy;
			}
			// Any other reference, including an instance of a plain serializable class, is shared
			// between the original and the clone, whereas Unity's serializer gives the clone its
			// own copy.
			return value;
		}

		// Fields of a new script that the engine's serializer would not leave null.
		internal static void StartEmptyFields(Component c)
		{
			if (!(c is MonoBehaviour)) return;
			foreach (FieldInfo f in CopiedFields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t == typeof(string)) f.SetValue(c, "");
				else if (t == typeof(AnimationCurve)) f.SetValue(c, new AnimationCurve());
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
			}
		}
	}
}
