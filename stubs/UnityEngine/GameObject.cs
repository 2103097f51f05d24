// Stand-in for UnityEngine (engine, not rebuilt): GameObject (components, activation, tags, Find, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mInScene;
		internal bool mDontDestroy;
		string mTag = "Untagged";

		public GameObject(string name) : this(name, true)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, true)
		{
			foreach (Type t in components)
			{
				AddComponent(t);
			}
		}

		// inScene = false builds a prefab asset (Resources.Load): no lifecycle, not found by Find.
		internal GameObject(string name, bool inScene)
		{
			mName = name;
			mInScene = inScene;
			mTransform = new Transform();
			mTransform.mGameObject = this;
			mComponents.Add(mTransform);
			if (inScene)
			{
				Engine.sRoots.Add(this);
			}
		}

		public Transform transform
		{
			get { return mTransform; }
		}

		public GameObject gameObject
		{
			get { return this; }
		}

		public string tag
		{
			get { return mTag; }
			set { mTag = value; }
		}

		public bool CompareTag(string tag)
		{
			return mTag == tag;
		}

		public bool activeSelf
		{
			get { return mActiveSelf; }
		}

		public bool activeInHierarchy
		{
			get
			{
				if (!mInScene || mDestroyed || !mActiveSelf)
				{
					return false;
				}
				Transform p = mTransform.mParent;
				return (object)p == null || p.mGameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value || mDestroyed)
			{
				return;
			}
			bool before = activeInHierarchy;
			mActiveSelf = value;
			bool after = activeInHierarchy;
			if (!before && after)
			{
				Engine.Activate(this);
			}
			else if (before && !after)
			{
				Engine.Deactivate(this);
			}
		}

		public Component AddComponent(Type componentType)
		{
			Component c = (Component)Activator.CreateInstance(componentType, true);
			c.mGameObject = this;
			mComponents.Add(c);
			Engine.Added(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in mComponents)
			{
				if (type.IsInstanceOfType(c) && !c.mDestroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if ((t.Name == type || t.FullName == type) && !c.mDestroyed)
					{
						return c;
					}
				}
			}
			return null;
		}

		public Component[] GetComponents(Type type)
		{
			return mComponents.FindAll(c => type.IsInstanceOfType(c) && !c.mDestroyed).ToArray();
		}

		public Component GetComponentInChildren(Type type)
		{
			Component[] all = GetComponentsInChildren(type, false);
			return all.Length > 0 ? all[0] : null;
		}

		public T GetComponentInChildren<T>()
		{
			return (T)(object)GetComponentInChildren(typeof(T));
		}

		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			Collect(this, type, includeInactive, found);
			return found.ToArray();
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), includeInactive), c => (T)(object)c);
		}

		static void Collect(GameObject go, Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && go.mInScene && !go.activeInHierarchy)
			{
				return;
			}
			found.AddRange(go.GetComponents(type));
			foreach (Transform child in go.mTransform.mChildren.ToArray())
			{
				Collect(child.mGameObject, type, includeInactive, found);
			}
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public void SendMessage(string methodName)
		{
			Engine.Send(this, methodName, null, false, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, value, true, SendMessageOptions.RequireReceiver);
		}

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Send(this, methodName, value, true, options);
		}

		public void SendMessage(string methodName, SendMessageOptions options)
		{
			Engine.Send(this, methodName, null, false, options);
		}

		// By name, or by path "A/B/C" (an active object named C under B under A; "/A/..." = A is a root).
		public static GameObject Find(string name)
		{
			if (name == null)
			{
				return null;
			}
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject go in Engine.SceneObjects(false))
			{
				if (go.mName != parts[parts.Length - 1])
				{
					continue;
				}
				Transform t = go.mTransform;
				int i = parts.Length - 2;
				for (; i >= 0; i--)
				{
					t = t.mParent;
					if ((object)t == null || t.mGameObject.mName != parts[i])
					{
						break;
					}
				}
				if (i < 0 && (!name.StartsWith("/") || (object)t.mParent == null))
				{
					return go;
				}
			}
			return null;
		}

		public static GameObject FindWithTag(string tag)
		{
			GameObject[] all = FindGameObjectsWithTag(tag);
			return all.Length > 0 ? all[0] : null;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			List<GameObject> found = new List<GameObject>();
			foreach (GameObject go in Engine.SceneObjects(false))
			{
				if (go.mTag == tag)
				{
					found.Add(go);
				}
			}
			return found.ToArray();
		}
	}
}
