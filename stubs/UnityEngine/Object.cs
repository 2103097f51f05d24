// Stand-in for UnityEngine (engine, not rebuilt): Object (Unity null, Destroy, Instantiate), attributes, yield instructions.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Object
	{
		internal bool mDestroyed;
		internal string mName = "";

		public string name
		{
			get
			{
				Component c = this as Component;
				return (object)c != null ? c.mGameObject.mName : mName;
			}
			set
			{
				Component c = this as Component;
				if ((object)c != null)
				{
					c.mGameObject.mName = value;
				}
				else
				{
					mName = value;
				}
			}
		}

		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				Engine.sDestroyQueue.Add(obj);
			}
		}

		public static void DestroyImmediate(Object obj)
		{
			Engine.DestroyNow(obj);
		}

		// Marks the root of the object's hierarchy.
		public static void DontDestroyOnLoad(Object target)
		{
			Transform t = (target as GameObject ?? ((Component)target).mGameObject).mTransform;
			while ((object)t.mParent != null)
			{
				t = t.mParent;
			}
			t.mGameObject.mDontDestroy = true;
		}

		/// <summary>
		/// Instantiate casts its argument to GameObject, so passing a Component throws
		/// InvalidCastException in this stub, unlike Unity, which clones the component's whole
		/// GameObject and returns the copied component.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			return Engine.Clone((GameObject)original);
		}

		static bool IsNull(Object o)
		{
			return (object)o == null || o.mDestroyed;
		}

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x);
			bool yNull = IsNull(y);
			if (xNull || yNull)
			{
				return xNull && yNull;
			}
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y)
		{
			return !(x == y);
		}

		public static implicit operator bool(Object exists)
		{
			return !IsNull(exists);
		}
	}

	public class UnityException : Exception
	{
		public UnityException(string message) : base(message)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute
	{
	}

	[AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	public enum SendMessageOptions
	{
		RequireReceiver = 0,
		DontRequireReceiver = 1
	}

	public sealed class WaitForSeconds
	{
		internal readonly float mSeconds;

		public WaitForSeconds(float seconds)
		{
			mSeconds = seconds;
		}
	}

	public sealed class WaitForEndOfFrame
	{
	}

	// A running coroutine and what it waits for.
	public sealed class Coroutine
	{
		internal enum Wait { NextFrame, Seconds, EndOfFrame }

		internal readonly MonoBehaviour mOwner;
		internal readonly IEnumerator mRoutine;
		internal Wait mWait;
		internal int mFrame;
		internal double mUntil;
		internal bool mDone;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine)
		{
			mOwner = owner;
			mRoutine = routine;
		}
	}
}
