// A plain stand-in for the game engine (not the engine itself): objects, components, the scene
// and the hierarchy, with only what the scripts in src/ and the example's host call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Keeps a list of live scene objects, each owning a component list whose first entry is its
	/// Transform; Instantiate deep-copies a hierarchy and remaps references, and Destroy drops
	/// objects from that list and marks them dead for the bool test.
	/// </summary>
	public class Object
	{
		public string name;
		internal bool destroyed;

		public static implicit operator bool(Object o)
		{
			return o is Component c ? (bool)c.gameObject : o != null && !o.destroyed;
		}

		// Clones a GameObject (or a Component's GameObject) with its children into the scene; the
		// clone's references to objects inside the original point to their clones.
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			// The rotation argument is ignored here, unlike Unity, which gives the clone that
			// rotation.
			GameObject root = original is Component c ? c.gameObject : (GameObject)original;
			var map = new Dictionary<Object, Object>();
			GameObject clone = Clone(root, map);
			clone.name = root.name + "(Clone)";
			clone.transform.position = position;
			foreach (Component comp in map.Values.OfType<Component>())
			{
				for (Type t = comp.GetType(); t != typeof(Object); t = t.BaseType)
				{
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						object v = f.GetValue(comp);
						if (v is Object o && map.ContainsKey(o))
						{
							f.SetValue(comp, map[o]);
						}
						else if (v is Object[] array)
						{
							array = (Object[])array.Clone();
							for (int i = 0; i < array.Length; i++)
							{
								if (array[i] != null && map.ContainsKey(array[i]))
								{
									array[i] = map[array[i]];
								}
							}
							f.SetValue(comp, array);
						}
					}
				}
			}
			return map[original];
		}

		private static GameObject Clone(GameObject original, Dictionary<Object, Object> map)
		{
			var clone = new GameObject(original.name) { tag = original.tag, layer = original.layer };
			clone.SetActive(original.activeSelf);
			map[original] = clone;
			map[original.transform] = clone.transform;
			clone.transform.localPosition = original.transform.localPosition;
			clone.transform.localScale = original.transform.localScale;
			clone.transform.up = original.transform.up;
			foreach (Component comp in original.components.Skip(1))
			{
				var copy = (Component)comp.MemberwiseClone();
				clone.components.Add(copy);
				map[comp] = copy;
			}
			foreach (Transform child in original.transform)
			{
				Clone(child.gameObject, map).transform.parent = clone.transform;
			}
			return clone;
		}

		/// <summary>
		/// Only GameObjects are handled, and at once; Unity also destroys components and defers
		/// destruction to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj)
		{
			(obj as GameObject)?.RemoveFromScene(true);
		}
	}

	public sealed class GameObject : Object
	{
		// The objects of the scene now running; the host reads it, and builds a level anew into it.
		public static readonly List<GameObject> SceneObjects = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public int layer;
		public bool activeSelf { get; private set; } = true;

		public GameObject(string name)
		{
			this.name = name;
			AddComponent<Transform>();
			SceneObjects.Add(this);
		}

		public Transform transform { get { return (Transform)components[0]; } }

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			// Unlike Unity, no OnEnable or OnDisable runs on the scripts.
			activeSelf = value;
		}

		public T AddComponent<T>() where T : Component, new()
		{
			var component = new T { gameObject = this };
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		// Takes this object and its children out of the scene: a prefab, or a destroyed object.
		public void RemoveFromScene(bool destroy = false)
		{
			SceneObjects.Remove(this);
			destroyed |= destroy;
			foreach (Transform child in transform)
			{
				child.gameObject.RemoveFromScene(destroy);
			}
		}

		// Calls that method, public or not, on each script of this object, as the engine does.
		public void SendMessage(string methodName, object value = null)
		{
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour>().ToList())
			{
				MethodInfo method = script.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				method?.Invoke(script, method.GetParameters().Length == 0 ? null : new[] { value });
			}
		}

		public static GameObject FindWithTag(string tag)
		{
			return SceneObjects.FirstOrDefault(go => go.tag == tag && go.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			return FindWithTag(tag);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public Transform transform { get { return gameObject.transform; } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		public static void print(object message)
		{
			Console.WriteLine(message);
		}
	}

	public sealed class Transform : Component, IEnumerable<Transform>
	{
		private readonly List<Transform> m_Children = new List<Transform>();
		private Transform m_Parent;

		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Vector3 up = new Vector3(0, 1, 0);

		public Vector3 position
		{
			// Parent rotation and scale are not applied here, unlike Unity.
			get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
			set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
		}

		// Setting the parent keeps the local position.
		public Transform parent
		{
			get { return m_Parent; }
			set
			{
				m_Parent?.m_Children.Remove(this);
				m_Parent = value;
				value?.m_Children.Add(this);
			}
		}

		public Transform FindChild(string name)
		{
			return m_Children.FirstOrDefault(child => child.gameObject.name == name);
		}

		public IEnumerator<Transform> GetEnumerator()
		{
			return m_Children.ToList().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
