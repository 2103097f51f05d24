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

		/// <summary>
		/// This stub accepts any string, unlike Unity, which throws when the tag isn't defined in
		/// the Tag Manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";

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
			bool before = activeInHierarchy;
			mActiveSelf = value;
			Engine.ActiveChanged(this, before);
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
			return mComponents.Find(c => type.IsInstanceOfType(c));
		}

		public T GetComponent<T>()
		{
			return (T)(object)GetComponent(typeof(T));
		}

		// By the simple name of the component's class or a base class.
		public Component GetComponent(string type)
		{
			foreach (Component c in mComponents)
			{
				for (Type t = c.GetType(); t != null; t = t.BaseType)
				{
					if (t.Name == type)
					{
						return c;
					}
				}
			}
			return null;
		}

		// This object's or an active child's, depth first.
		public T GetComponentInChildren<T>()
		{
			return (T)(object)ComponentInChildren(typeof(T));
		}

		Component ComponentInChildren(Type type)
		{
			Component found = activeInHierarchy ? GetComponent(type) : null;
			for (int i = 0; (object)found == null && i < mTransform.mChildren.Count; i++)
			{
				found = mTransform.mChildren[i].mGameObject.ComponentInChildren(type);
			}
			return found;
		}

		public Renderer renderer
		{
			get { return GetComponent<Renderer>(); }
		}

		public void SendMessage(string methodName, object value)
		{
			Engine.Send(this, methodName, value, SendMessageOptions.RequireReceiver);
		}

		// By name, or by path "A/B/C" (an active object named C under B under A).
		public static GameObject Find(string name)
		{
			string[] parts = name.Split('/');
			foreach (GameObject go in Engine.SceneObjects())
			{
				Transform t = go.mTransform;
				for (int i = parts.Length - 1; (object)t != null && t.mGameObject.mName == parts[i]; i--)
				{
					if (i == 0)
					{
						return go;
					}
					t = t.mParent;
				}
			}
			return null;
		}

		/// <summary>
		/// An undefined tag just gives null in this stub, whereas Unity throws for a tag that isn't
		/// defined.
		/// </summary>
		public static GameObject FindWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects())
			{
				if (go.tag == tag)
				{
					return go;
				}
			}
			return null;
		}
	}
}
