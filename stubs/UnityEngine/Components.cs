// Stand-in for UnityEngine (engine, not rebuilt): Component, Behaviour, MonoBehaviour, Transform, Renderer, Material, Collider, Camera.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject
		{
			get { return mGameObject; }
		}

		public Transform transform
		{
			get { return mGameObject.mTransform; }
		}

		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }

		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			Engine.Send(mGameObject, methodName, value, options);
		}
	}

	public class Behaviour : Component
	{
		internal bool mEnabled = true;
		internal bool mAwoken;
		internal bool mLive;
		internal bool mStarted;

		public bool enabled
		{
			get { return mEnabled; }
			set
			{
				if (mEnabled == value)
				{
					return;
				}
				mEnabled = value;
				Engine.EnabledChanged(this);
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Engine.StartCoroutine(this, routine);
		}
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform mParent;
		internal readonly List<Transform> mChildren = new List<Transform>();

		// The world position, rotation and scale stay.
		public Transform parent
		{
			get { return mParent; }
			set
			{
				if (value == mParent)
				{
					return;
				}
				GameObject go = mGameObject;
				Vector3 pos = position;
				Quaternion rot = rotation;
				Vector3 scale = lossyScale;
				bool before = go.activeInHierarchy;
				if ((object)mParent != null)
				{
					mParent.mChildren.Remove(this);
				}
				else
				{
					Engine.sRoots.Remove(go);
				}
				mParent = value;
				if ((object)value != null)
				{
					value.mChildren.Add(this);
				}
				else if (go.mInScene)
				{
					Engine.sRoots.Add(go);
				}
				position = pos;
				rotation = rot;
				Vector3 ps = (object)value != null ? value.lossyScale : Vector3.one;
				localScale = new Vector3(Div(scale.x, ps.x), Div(scale.y, ps.y), Div(scale.z, ps.z));
				Engine.ActiveChanged(go, before);
			}
		}

		static float Div(float a, float b)
		{
			return b == 0 ? a : a / b;
		}

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 lossyScale
		{
			get { return (object)mParent == null ? localScale : Vector3.Scale(mParent.lossyScale, localScale); }
		}

		public Quaternion rotation
		{
			get { return (object)mParent == null ? localRotation : mParent.rotation * localRotation; }
			set { localRotation = (object)mParent == null ? value : Quaternion.Inverse(mParent.rotation) * value; }
		}

		public Vector3 eulerAngles
		{
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value); }
		}

		public Vector3 position
		{
			get { return (object)mParent == null ? localPosition : mParent.TransformPoint(localPosition); }
			set { localPosition = (object)mParent == null ? value : mParent.InverseTransformPoint(value); }
		}

		public Vector3 TransformPoint(Vector3 p)
		{
			return position + rotation * Vector3.Scale(lossyScale, p);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(Div(local.x, s.x), Div(local.y, s.y), Div(local.z, s.z));
		}

		public void LookAt(Vector3 worldPosition)
		{
			Vector3 dir = worldPosition - position;
			if (dir.magnitude > 1e-6f)
			{
				rotation = Quaternion.LookRotation(dir);
			}
		}

		public int childCount
		{
			get { return mChildren.Count; }
		}

		public Transform GetChild(int index)
		{
			return mChildren[index];
		}

		// Child by name or by path "A/B" (inactive children included; "" = this one).
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				if (part.Length == 0)
				{
					continue;
				}
				t = t.mChildren.Find(c => c.mGameObject.mName == part);
				if ((object)t == null)
				{
					return null;
				}
			}
			return t;
		}

		public Transform FindChild(string name)
		{
			return Find(name);
		}

		public IEnumerator GetEnumerator()
		{
			return mChildren.ToArray().GetEnumerator();
		}
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Vector2 mainTextureOffset;

		// Shader values are kept (they draw nothing in the stand-in); an unset one reads as zero.
		Dictionary<string, Vector4> mVectors = new Dictionary<string, Vector4>();

		public void SetVector(string propertyName, Vector4 vector)
		{
			mVectors[propertyName] = vector;
		}

		public Vector4 GetVector(string propertyName)
		{
			Vector4 vector;
			mVectors.TryGetValue(propertyName, out vector);
			return vector;
		}
	}

	public class Renderer : Component
	{
		Material mMaterial;

		// The renderer's own material, made on first use.
		public Material material
		{
			get
			{
				// This stub starts the material blank, with no texture or vectors, unlike Unity,
				// which copies the renderer's shared material on first access.
				if ((object)mMaterial == null)
				{
					mMaterial = new Material();
				}
				return mMaterial;
			}
		}
	}

	public class Collider : Component
	{
		/// <summary>
		/// A plain field that nothing here reads, unlike Unity, where a disabled collider drops out
		/// of physics and raycasts.
		/// </summary>
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
	}

	/// <summary>
	/// Empty in this stub, unlike Unity's Camera, which renders the scene and carries projection
	/// settings such as fieldOfView.
	/// </summary>
	public class Camera : Behaviour
	{
	}
}
