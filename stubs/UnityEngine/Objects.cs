// Plain stand-in for the Unity engine: objects, components and the scene they live in.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) { }
	}

	public class ExecuteInEditMode : Attribute { }

	public class SerializeField : Attribute { }

	public class HideInInspector : Attribute { }

	public enum HideFlags { HideInInspector }

	public class Object
	{
		public HideFlags hideFlags;
		internal bool destroyed;

		// True for a live object, false for null or a destroyed one.
		public static implicit operator bool(Object obj) => obj != null && !obj.destroyed;

		public static Object Instantiate(Object original)
		{
			// Arrays are copied in and out of a Mesh, so a shallow copy is an independent one.
			Object copy = (Object)original.MemberwiseClone();
			copy.destroyed = false;
			return copy;
		}

		public static void DestroyImmediate(Object obj)
		{
			obj.destroyed = true;
			if (obj is Component component)
				component.gameObject.components.Remove(component);
			if (obj is GameObject gameObject)
				foreach (GameObject member in gameObject.Family())
				{
					Engine.scene.Remove(member);
					member.destroyed = true;
					member.components.ForEach(c => c.destroyed = true);
				}
		}
	}

	public class GameObject : Object
	{
		public int layer;
		public bool isStatic;
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component>();

		// The name is not kept: nothing reads it.
		public GameObject(string name)
		{
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}

		// Adds the component and calls its Awake at once.
		public T AddComponent<T>() where T : Component, new()
		{
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			Engine.Call(component, "Awake");
			return component;
		}

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public Component GetComponent(string type) => components.FirstOrDefault(c => c.GetType().Name == type);
		public T[] GetComponentsInChildren<T>() => Family().SelectMany(g => g.components.OfType<T>()).ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

		// This object and all its descendants, depth first.
		internal List<GameObject> Family()
		{
			List<GameObject> family = new List<GameObject> { this };
			foreach (GameObject child in Engine.scene.Where(g => g.transform.parent == transform).ToList())
				family.AddRange(child.Family());
			return family;
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
		public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
	}

	public class MonoBehaviour : Component
	{
		internal bool started;
	}

	public class Transform : Component
	{
		Transform _parent;
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;

		public Transform root => _parent == null ? this : _parent.root;

		// Setting the parent keeps the world position and rotation.
		public Transform parent
		{
			get => _parent;
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				_parent = value;
				position = worldPosition;
				rotation = worldRotation;
			}
		}

		public Vector3 position
		{
			get => _parent == null ? localPosition : _parent.TransformPoint(localPosition);
			set => localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => _parent == null ? localRotation : _parent.rotation * localRotation;
			set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
		}

		public Vector3 TransformPoint(Vector3 point) => position + rotation * point;
		public Vector3 InverseTransformPoint(Vector3 point) => Quaternion.Inverse(rotation) * (point - position);
	}

	public class Camera : Component
	{
		public float fieldOfView = 60;

		// The first live camera in the scene.
		public static Camera main => Engine.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c);

		// Perspective projection along the camera's +z: x and y from 0 to 1 across the screen, z the depth.
		public Vector3 WorldToViewportPoint(Vector3 point)
		{
			Vector3 local = transform.InverseTransformPoint(point);
			float halfHeight = local.z * (float)Math.Tan(fieldOfView * Math.PI / 360);
			float halfWidth = halfHeight * Screen.width / Screen.height;
			return new Vector3(0.5f + local.x / (2 * halfWidth), 0.5f + local.y / (2 * halfHeight), local.z);
		}
	}

	public class Light : Component { }

	public class Renderer : Component
	{
		public Material sharedMaterial;

		// The shared material: no script here edits it, so no copy is made as in the engine.
		public Material material => sharedMaterial;
	}

	public class MeshRenderer : Renderer { }

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public enum TextureWrapMode { Repeat }

	public class Texture : Object
	{
		public int width, height;
		public TextureWrapMode wrapMode;
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height)
		{
			this.width = width;
			this.height = height;
		}
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
		Mesh own;

		// The first access gives the filter its own copy of the shared mesh; later ones return it.
		public Mesh mesh
		{
			get
			{
				if (own != sharedMesh)
					own = sharedMesh = (Mesh)Instantiate(sharedMesh);
				return own;
			}
			set => own = sharedMesh = value;
		}
	}

	public class Mesh : Object
	{
		Vector3[] _vertices = new Vector3[0], _normals = new Vector3[0];
		Vector2[] _uv = new Vector2[0];
		int[] _triangles = new int[0];

		// As in the engine, a vertex array smaller than the triangles reference is refused.
		public Vector3[] vertices
		{
			get => (Vector3[])_vertices.Clone();
			set
			{
				if (_triangles.Any(index => index >= value.Length))
					Debug.LogError("Mesh.vertices is too small: the triangles reference more vertices.");
				else
					_vertices = (Vector3[])value.Clone();
			}
		}
		public Vector3[] normals { get => (Vector3[])_normals.Clone(); set => _normals = (Vector3[])value.Clone(); }
		public Vector2[] uv { get => (Vector2[])_uv.Clone(); set => _uv = (Vector2[])value.Clone(); }
		public int[] triangles { get => (int[])_triangles.Clone(); set => _triangles = (int[])value.Clone(); }

		public Bounds bounds
		{
			get
			{
				Bounds bounds = new Bounds(_vertices.FirstOrDefault(), Vector3.zero);
				foreach (Vector3 vertex in _vertices)
					bounds.Encapsulate(vertex);
				return bounds;
			}
		}

		public void Clear()
		{
			_vertices = _normals = new Vector3[0];
			_uv = new Vector2[0];
			_triangles = new int[0];
		}
	}
}
