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
			Engine.sDestroyQueue.Clear();
			Engine.sPendingLevel = null;
			Time.sTime = 0;
			Time.sFrameCount = 0;
			Input.gyro.enabled = false;
			WebCamTexture.HostCameraCount = 2;
			Screen.orientation = ScreenOrientation.Portrait;
			Input.HostKeyUp = null;
			Application.persistentDataPath = dataPath;
			System.IO.Directory.CreateDirectory(dataPath);
			PlayerPrefs.Reset();
			Resources.Reset();
			LevelLoader = null;
			QuitRequested = false;
			Exceptions.Clear();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n; i++)
			{
				Frame();
			}
		}

		// One frame: Start, Update, coroutines, end of frame, Destroy, level load.
		public static void Frame()
		{
			Time.sTime += FrameStep;
			Time.sFrameCount++;

			Behaviour[] behaviours = Engine.sBehaviours.ToArray();
			foreach (Behaviour b in behaviours)
			{
				if (b.mLive && !b.mStarted)
				{
					b.mStarted = true;
					Engine.Call(b, "Start");
				}
			}
			foreach (Behaviour b in behaviours)
			{
				if (b.mLive && b.mStarted)
				{
					Engine.Call(b, "Update");
				}
			}
			Engine.ResumeCoroutines(false);
			Engine.ResumeCoroutines(true);
			Input.HostKeyUp = null;
			Object[] destroyed = Engine.sDestroyQueue.ToArray();
			Engine.sDestroyQueue.Clear();
			foreach (Object obj in destroyed)
			{
				Engine.DestroyNow(obj);
			}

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
		internal static readonly List<GameObject> sRoots = new List<GameObject>();
		internal static readonly List<Behaviour> sBehaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> sCoroutines = new List<Coroutine>();
		internal static readonly List<Object> sDestroyQueue = new List<Object>();
		internal static string sPendingLevel;
		static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

		// ---- messages ----

		// The instance method of that name (any access, base classes too) taking that many arguments.
		static MethodInfo FindMethod(Type type, string name, int arguments)
		{
			if (!sMethods.TryGetValue((type, name, arguments), out MethodInfo found))
			{
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == arguments && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					}
				}
				sMethods[(type, name, arguments)] = found;
			}
			return found;
		}

		internal static void Call(Behaviour b, string name)
		{
			MethodInfo m = FindMethod(b.GetType(), name, 0);
			if (m != null && Invoke(m, b, null) is IEnumerator routine)
			{
				StartCoroutine((MonoBehaviour)b, routine);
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
		internal static void Send(GameObject go, string name, object value, SendMessageOptions options)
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
					MethodInfo m = FindMethod(c.GetType(), name, 1);
					object[] args = { value };
					if (m == null)
					{
						m = FindMethod(c.GetType(), name, 0);
						args = null;
					}
					if (m != null)
					{
						received = true;
						Invoke(m, c, args);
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
			if (b.mEnabled && !b.mLive && b.mGameObject.activeInHierarchy)
			{
				b.mLive = true;
				Call(b, "OnEnable");
			}
		}

		// OnDisable; deactivating the object stops the behaviour's coroutines, disabling it does not.
		static void Sleep(Behaviour b, bool stopCoroutines)
		{
			if (b.mLive)
			{
				b.mLive = false;
				if (stopCoroutines)
				{
					StopCoroutines(b);
				}
				Call(b, "OnDisable");
			}
		}

		// After SetActive or a new parent: Awake/OnEnable or OnDisable down the hierarchy.
		internal static void ActiveChanged(GameObject go, bool before)
		{
			bool after = go.activeInHierarchy;
			if (!before && after)
			{
				Activate(go);
			}
			else if (before && !after)
			{
				Deactivate(go);
			}
		}

		static void Activate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (!go.activeInHierarchy)
				{
					return;
				}
				if (c is Behaviour b)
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

		static void Deactivate(GameObject go)
		{
			foreach (Component c in go.mComponents.ToArray())
			{
				if (c is Behaviour b)
				{
					Sleep(b, true);
				}
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Deactivate(child.mGameObject);
			}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!b.mAwoken)
			{
				return;
			}
			if (b.mEnabled)
			{
				Wake(b);
			}
			else
			{
				Sleep(b, false);
			}
		}

		// Active scene objects in hierarchy order (roots in creation order, depth first).
		internal static List<GameObject> SceneObjects()
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject root in sRoots)
			{
				Walk(root, list);
			}
			return list;
		}

		static void Walk(GameObject go, List<GameObject> list)
		{
			if (go.mActiveSelf)
			{
				list.Add(go);
				foreach (Transform child in go.mTransform.mChildren)
				{
					Walk(child.mGameObject, list);
				}
			}
		}

		// ---- destroy ----

		internal static void DestroyNow(Object obj)
		{
			if (obj is GameObject go && !go.mDestroyed)
			{
				if (go.activeInHierarchy)
				{
					Deactivate(go);
				}
				Transform t = go.mTransform;
				if ((object)t.mParent != null)
				{
					t.mParent.mChildren.Remove(t);
				}
				sRoots.Remove(go);
				Dispose(go);
			}
			obj.mDestroyed = true;
		}

		static void Dispose(GameObject go)
		{
			go.mDestroyed = true;
			foreach (Component c in go.mComponents)
			{
				if (c is Behaviour b)
				{
					if (b.mAwoken)
					{
						Call(b, "OnDestroy");
					}
					sBehaviours.Remove(b);
					StopCoroutines(b);
				}
				c.mDestroyed = true;
			}
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Dispose(child.mGameObject);
			}
		}

		// ---- coroutines ----

		// Runs at once to the first yield.
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (!owner.mGameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(owner, routine);
			sCoroutines.Add(c);
			Step(c);
			return c;
		}

		static void StopCoroutines(Behaviour owner)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				if (ReferenceEquals(c.mOwner, owner))
				{
					c.mDone = true;
					sCoroutines.Remove(c);
				}
			}
		}

		// Runs the coroutine to its next yield: null = next frame, WaitForSeconds by Time.time,
		// WaitForEndOfFrame = end of this frame.
		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.mRoutine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more)
			{
				c.mDone = true;
				sCoroutines.Remove(c);
			}
			else if (c.mRoutine.Current is WaitForSeconds w)
			{
				c.mWait = Coroutine.Wait.Seconds;
				c.mUntil = Time.sTime + w.mSeconds;
			}
			else if (c.mRoutine.Current is WaitForEndOfFrame)
			{
				c.mWait = Coroutine.Wait.EndOfFrame;
			}
			else
			{
				c.mWait = Coroutine.Wait.NextFrame;
				c.mFrame = Time.sFrameCount;
			}
		}

		internal static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in sCoroutines.ToArray())
			{
				bool resume = endOfFrame ? c.mWait == Coroutine.Wait.EndOfFrame
					: (c.mWait == Coroutine.Wait.NextFrame && c.mFrame < Time.sFrameCount)
						|| (c.mWait == Coroutine.Wait.Seconds && Time.sTime + 1e-4 >= c.mUntil);
				if (resume && !c.mDone)
				{
					Step(c);
				}
			}
		}

		// ---- Instantiate ----

		// Copies the hierarchy (serialized fields; references inside it point to the copies), then
		// puts it in the scene: Awake/OnEnable run after the whole copy is built.
		internal static GameObject Clone(GameObject original)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject copy = CopyObjects(original, null, map);
			copy.mName = original.mName + "(Clone)";
			foreach (KeyValuePair<Object, Object> kv in map)
			{
				if (kv.Key is Component from && !(from is Transform))
				{
					CopyFields(from, (Component)kv.Value, map);
				}
			}
			sRoots.Add(copy);
			ActiveChanged(copy, false);
			return copy;
		}

		// The copies are in the scene but wake only when Clone activates the root.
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
			}
			t.localPosition = src.localPosition;
			t.localRotation = src.localRotation;
			t.localScale = src.localScale;
			foreach (Component c in original.mComponents)
			{
				if (!(c is Transform))
				{
					map[c] = copy.AddComponent(c.GetType());
				}
			}
			copy.mInScene = true;
			foreach (Component c in copy.mComponents)
			{
				if (c is Behaviour b)
				{
					sBehaviours.Add(b);
				}
			}
			foreach (Transform child in src.mChildren)
			{
				CopyObjects(child.mGameObject, t, map);
			}
			return copy;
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
					// Unity copies public and [SerializeField] fields; auto-property backing fields are copied too.
					if (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), false) || f.Name.EndsWith(">k__BackingField")))
					{
						f.SetValue(to, CopyValue(f.GetValue(from), map));
					}
				}
			}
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
