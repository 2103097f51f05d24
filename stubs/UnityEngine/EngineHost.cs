// Stand-in for UnityEngine (engine, not rebuilt): the frame loop, lifecycle messages, coroutines, Destroy, Instantiate and the host API.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	// What the host (example/, tests) uses to play Unity's part.
	public static class EngineHost
	{
		public const float FrameStep = 1f / 30f;

		// Builds the scene named by Application.LoadLevel (called at the end of the frame).
		public static Action<string> LevelLoader;
		public static bool QuitRequested;
		public static readonly List<string> OpenedUrls = new List<string>();
		// Exceptions thrown by engine messages (logged and swallowed, as Unity does).
		public static readonly List<Exception> Exceptions = new List<Exception>();

		// Destroys every object at once (OnDisable/OnDestroy run, as when the app quits) and clears
		// time, coroutines, PlayerPrefs cache; sets the data folder.
		public static void Reset(string dataPath)
		{
			foreach (GameObject go in Engine.sRoots.ToArray())
			{
				Engine.DestroyNow(go);
			}
			Engine.sRoots.Clear();
			Engine.sBehaviours.Clear();
			Engine.sCoroutines.Clear();
			Engine.sInvokes.Clear();
			Engine.sDestroyQueue.Clear();
			Engine.sPendingLevel = null;
			Time.sTime = 0;
			Time.sFrameCount = 0;
			Input.sKeysUp.Clear();
			Input.sGyro.enabled = false;
			Screen.orientation = ScreenOrientation.Portrait;
			Application.sPersistentDataPath = dataPath;
			if (!string.IsNullOrEmpty(dataPath))
			{
				System.IO.Directory.CreateDirectory(dataPath);
			}
			PlayerPrefs.Reset();
			Resources.Reset();
			Random.Reset();
			LevelLoader = null;
			QuitRequested = false;
			OpenedUrls.Clear();
			Exceptions.Clear();
		}

		// The Android back key (or another key) is released during the next frame.
		public static void KeyUp(KeyCode key)
		{
			Input.sKeysUp.Add(key);
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		// One frame: Start, Update, Invoke, coroutines, end of frame, Destroy, level load.
		public static void Frame()
		{
			Time.sTime += FrameStep;
			Time.sFrameCount++;

			Behaviour[] behaviours = Engine.sBehaviours.ToArray();
			foreach (Behaviour b in behaviours)
			{
				if (b.mLive && !b.mStarted && !b.mDestroyed)
				{
					b.mStarted = true;
					Engine.Call(b, "Start");
				}
			}
			foreach (Behaviour b in behaviours)
			{
				if (b.mLive && b.mStarted && !b.mDestroyed)
				{
					Engine.Call(b, "Update");
				}
			}
			Engine.RunInvokes();
			Engine.ResumeCoroutines(false);
			Engine.ResumeCoroutines(true);
			Engine.RunDestroyQueue();
			Input.sKeysUp.Clear();

			if (Engine.sPendingLevel != null)
			{
				string level = Engine.sPendingLevel;
				Engine.sPendingLevel = null;
				foreach (GameObject go in Engine.sRoots.ToArray())
				{
					if (!go.mDontDestroy)
					{
						Engine.DestroyNow(go);
					}
				}
				if (LevelLoader != null)
				{
					LevelLoader(level);
				}
			}
		}
	}

	internal static class Engine
	{
		internal sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Method;
			public double Due;
		}

		internal static readonly List<GameObject> sRoots = new List<GameObject>();
		internal static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static readonly List<Invocation> sInvokes = new List<Invocation>();
		internal static readonly List<KeyValuePair<Object, double>> sDestroyQueue = new List<KeyValuePair<Object, double>>();
		internal static string sPendingLevel;
		static readonly Dictionary<(Type, string), MethodInfo> sMethods = new Dictionary<(Type, string), MethodInfo>();

		// ---- messages ----

		static MethodInfo FindMethod(Type type, string name)
		{
			if (!sMethods.TryGetValue((type, name), out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					}
				}
				sMethods[(type, name)] = found;
			}
			return found;
		}

		internal static void Call(Behaviour b, string name)
		{
			if (!(b is MonoBehaviour mb))
			{
				return;
			}
			MethodInfo m = FindMethod(b.GetType(), name);
			if (m == null)
			{
				return;
			}
			object result = Invoke(m, b, null);
			if (result is IEnumerator routine)
			{
				StartCoroutine(mb, routine);
			}
		}

		static object Invoke(MethodInfo m, object target, object[] args)
		{
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Report(e);
			}
			return null;
		}

		internal static void Report(Exception e)
		{
			EngineHost.Exceptions.Add(e);
			Debug.LogException(e);
		}

		// SendMessage: every MonoBehaviour of an active object; a one-argument method takes the value,
		// a method without parameters is called too.
		internal static void Send(GameObject go, string name, object value, bool hasValue, SendMessageOptions options)
		{
			bool received = false;
			if (go.activeInHierarchy)
			{
				foreach (Component c in go.mComponents.ToArray())
				{
					if (!(c is MonoBehaviour) || c.mDestroyed)
					{
						continue;
					}
					MethodInfo target = null;
					object[] args = null;
					for (Type t = c.GetType(); t != null && target == null; t = t.BaseType)
					{
						foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						{
							if (m.Name != name || m.IsGenericMethodDefinition)
							{
								continue;
							}
							ParameterInfo[] ps = m.GetParameters();
							if (ps.Length == 1 && hasValue && (value == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsInstanceOfType(value)))
							{
								target = m;
								args = new object[] { value };
								break;
							}
							if (ps.Length == 0 && target == null)
							{
								target = m;
								args = null;
							}
						}
					}
					if (target != null)
					{
						received = true;
						Invoke(target, c, args);
					}
				}
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + name + " has no receiver!");
			}
		}

		// ---- lifecycle ----

		internal static void Added(Component c)
		{
			if (c is Behaviour b && c.mGameObject.mInScene)
			{
				sBehaviours.Add(b);
				if (c.mGameObject.activeInHierarchy)
				{
					Wake(b);
				}
			}
		}

		// Awake (once), then OnEnable when enabled, while the object stays active.
		static void Wake(Behaviour b)
		{
			if (!b.mAwoken)
			{
				b.mAwoken = true;
				Call(b, "Awake");
			}
			if (b.mEnabled && !b.mLive && !b.mDestroyed && b.mGameObject.activeInHierarchy)
			{
				b.mLive = true;
				Call(b, "OnEnable");
			}
		}

		static void Sleep(Behaviour b)
		{
			if (b.mLive)
			{
				b.mLive = false;
				if (b is MonoBehaviour mb)
				{
					StopCoroutines(mb, null, null);
				}
				Call(b, "OnDisable");
			}
		}

		internal static void Activate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (c is Behaviour b && !c.mDestroyed)
				{
					Wake(b);
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				if (go.activeInHierarchy && child.mGameObject.mActiveSelf)
				{
					Activate(child.mGameObject);
				}
			}
		}

		internal static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is Behaviour b)
				{
					Sleep(b);
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Deactivate(child.mGameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if ((object)b.mGameObject == null || !b.mGameObject.mInScene || !b.mAwoken)
			{
				return;
			}
			if (b.mEnabled)
			{
				Wake(b);
			}
			else
			{
				if (b.mLive)
				{
					// Disabling a behaviour keeps its coroutines running (Unity).
					b.mLive = false;
					Call(b, "OnDisable");
				}
			}
		}

		// Scene objects in hierarchy order; only active ones unless includeInactive.
		internal static IEnumerable<GameObject> SceneObjects(bool includeInactive)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in sRoots.ToArray())
			{
				Walk(root, includeInactive, list);
			}
			return list;
		}

		static void Walk(GameObject go, bool includeInactive, List<GameObject> list)
		{
			if (go.mDestroyed || (!includeInactive && !go.mActiveSelf))
			{
				return;
			}
			list.Add(go);
			foreach (Transform child in go.mTransform.mChildren)
			{
				Walk(child.mGameObject, includeInactive, list);
			}
		}

		// ---- destroy ----

		internal static void QueueDestroy(Object obj, float delay)
		{
			sDestroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.sTime + delay));
		}

		internal static void RunDestroyQueue()
		{
			List<KeyValuePair<Object, double>> due = sDestroyQueue.FindAll(kv => kv.Value <= Time.sTime + 1e-4);
			sDestroyQueue.RemoveAll(kv => kv.Value <= Time.sTime + 1e-4);
			foreach (KeyValuePair<Object, double> kv in due)
			{
				DestroyNow(kv.Key);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.mDestroyed)
			{
				return;
			}
			if (obj is GameObject go)
			{
				Transform t = go.mTransform;
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				if ((object)t.mParent != null)
				{
					t.mParent.mChildren.Remove(t);
					t.mParent = null;
				}
				sRoots.Remove(go);
				Dispose(go);
			}
			else if (obj is Transform tr)
			{
				DestroyNow(tr.mGameObject);
			}
			else if (obj is Component c)
			{
				if (c is Behaviour b)
				{
					Sleep(b);
					if (b.mAwoken)
					{
						Call(b, "OnDestroy");
					}
					sBehaviours.Remove(b);
				}
				c.mDestroyed = true;
				c.mGameObject?.mComponents.Remove(c);
			}
			else
			{
				obj.mDestroyed = true;
			}
		}

		static void Dispose(GameObject go)
		{
			go.mDestroyed = true;
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is Behaviour b)
				{
					if (b.mAwoken)
					{
						Call(b, "OnDestroy");
					}
					sBehaviours.Remove(b);
				}
				c.mDestroyed = true;
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Dispose(child.mGameObject);
			}
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null)
			{
				return null;
			}
			if ((object)owner.mGameObject == null || !owner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			sCoroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void StopCoroutines(MonoBehaviour owner, IEnumerator routine, Coroutine which)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (ReferenceEquals(c.mOwner, owner) && (routine == null || c.mRoutine == routine) && (which == null || c == which))
				{
					c.mDone = true;
					sCoroutines.Remove(c);
				}
			}
		}

		// Runs the coroutine to its next yield; a finished nested routine resumes its parent at once.
		static void Step(Coroutine c)
		{
			c.mWait = Coroutine.Wait.None;
			while (!c.mDone)
			{
				if (c.mStack.Count == 0 || c.mOwner.mDestroyed)
				{
					Finish(c);
					return;
				}
				IEnumerator top = c.mStack.Peek();
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					Report(e);
					Finish(c);
					return;
				}
				if (!more)
				{
					c.mStack.Pop();
					continue;
				}
				object y = top.Current;
				if (y is IEnumerator nested)
				{
					c.mStack.Push(nested);
					continue;
				}
				if (y is Coroutine other)
				{
					if (other.mDone)
					{
						continue;
					}
					c.mWait = Coroutine.Wait.Other;
					c.mOther = other;
					return;
				}
				if (y is WaitForSeconds w)
				{
					c.mWait = Coroutine.Wait.Seconds;
					c.mUntil = Time.sTime + w.mSeconds;
					return;
				}
				if (y is WaitForEndOfFrame)
				{
					c.mWait = Coroutine.Wait.EndOfFrame;
					return;
				}
				c.mWait = Coroutine.Wait.NextFrame;
				c.mFrame = Time.sFrameCount;
				return;
			}
		}

		// A coroutine that waits on this one resumes at once.
		static void Finish(Coroutine c)
		{
			c.mDone = true;
			sCoroutines.Remove(c);
			foreach (Coroutine w in sCoroutines.ToArray())
			{
				if (!w.mDone && w.mWait == Coroutine.Wait.Other && w.mOther == c)
				{
					Step(w);
				}
			}
		}

		internal static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (c.mDone)
				{
					continue;
				}
				if (c.mOwner.mDestroyed)
				{
					Finish(c);
					continue;
				}
				bool resume;
				if (endOfFrame)
				{
					resume = c.mWait == Coroutine.Wait.EndOfFrame;
				}
				else
				{
					resume = (c.mWait == Coroutine.Wait.NextFrame && c.mFrame < Time.sFrameCount)
						|| (c.mWait == Coroutine.Wait.Seconds && Time.sTime + 1e-4 >= c.mUntil)
						|| (c.mWait == Coroutine.Wait.Other && c.mOther.mDone);
				}
				if (resume)
				{
					Step(c);
				}
			}
		}

		// ---- Invoke ----

		internal static void AddInvoke(MonoBehaviour owner, string method, float time)
		{
			sInvokes.Add(new Invocation { Owner = owner, Method = method, Due = Time.sTime + time });
		}

		internal static void CancelInvoke(MonoBehaviour owner, string method)
		{
			sInvokes.RemoveAll(i => ReferenceEquals(i.Owner, owner) && (method == null || i.Method == method));
		}

		internal static void RunInvokes()
		{
			foreach (Invocation i in sInvokes.ToArray())
			{
				if (i.Owner.mDestroyed)
				{
					sInvokes.Remove(i);
					continue;
				}
				if (i.Due > Time.sTime + 1e-4 || !sInvokes.Contains(i))
				{
					continue;
				}
				sInvokes.Remove(i);
				if (i.Owner.mLive)
				{
					Call(i.Owner, i.Method);
				}
			}
		}

		// ---- Instantiate ----

		internal static Object Clone(Object original)
		{
			if (original is GameObject go)
			{
				return CloneHierarchy(go);
			}
			if (original is Component c)
			{
				GameObject copy = CloneHierarchy(c.mGameObject);
				return copy.mComponents[c.mGameObject.mComponents.IndexOf(c)];
			}
			throw new NotSupportedException("The stand-in instantiates GameObjects and Components only");
		}

		// Copies the hierarchy (serialized fields; references inside it point to the copies), then
		// puts it in the scene: Awake/OnEnable run after the whole copy is built.
		static GameObject CloneHierarchy(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyObjects(original, null, map);
			copy.mName = original.mName + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (kv.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)kv.Value, map);
				}
			}
			Transform src = original.mTransform;
			copy.mTransform.localPosition = src.localPosition;
			copy.mTransform.localRotation = src.localRotation;
			copy.mTransform.localScale = src.localScale;
			sRoots.Add(copy);
			Register(copy);
			if (copy.activeInHierarchy)
			{
				Activate(copy);
			}
			return copy;
		}

		static GameObject CopyObjects(GameObject original, Transform parent, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(original.mName, false);
			copy.mActiveSelf = original.mActiveSelf;
			copy.tag = original.tag;
			map[original] = copy;
			map[original.mTransform] = copy.mTransform;
			Transform t = copy.mTransform;
			Transform src = original.mTransform;
			if ((object)parent != null)
			{
				t.mParent = parent;
				parent.mChildren.Add(t);
				t.localPosition = src.localPosition;
				t.localRotation = src.localRotation;
				t.localScale = src.localScale;
			}
			foreach (Component c in original.mComponents)
			{
				if (c is Transform || c.mDestroyed)
				{
					continue;
				}
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				cc.mGameObject = copy;
				copy.mComponents.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in src.mChildren)
			{
				CopyObjects(child.mGameObject, t, map);
			}
			return copy;
		}

		// Marks a built hierarchy as part of the scene (it has no lifecycle yet).
		internal static void Register(GameObject go)
		{
			go.mInScene = true;
			foreach (Component c in go.mComponents)
			{
				if (c is Behaviour b)
				{
					sBehaviours.Add(b);
				}
			}
			foreach (Transform child in go.mTransform.mChildren)
			{
				Register(child.mGameObject);
			}
		}

		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			if (from is Behaviour fb)
			{
				((Behaviour)to).mEnabled = fb.mEnabled;
			}
			for (Type t = from.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (Serialized(f))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map));
					}
				}
			}
		}

		// Unity copies public and [SerializeField] fields; auto-property backing fields are copied too.
		static bool Serialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute), false))
			{
				return false;
			}
			return f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.EndsWith(">k__BackingField");
		}

		static object CopyValue(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
			{
				return map.TryGetValue(o, out Object mapped) ? mapped : o;
			}
			if (value is Array array)
			{
				Array copy = (Array)array.Clone();
				for (int i = 0; i < copy.Length; i++)
				{
					copy.SetValue(CopyValue(copy.GetValue(i), map), i);
				}
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list)
				{
					copy.Add(CopyValue(item, map));
				}
				return copy;
			}
			return value;
		}
	}
}
