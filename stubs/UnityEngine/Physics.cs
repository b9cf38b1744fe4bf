// A plain stand-in for the game engine (not the engine itself): bodies, colliders, layers and a
// ray cast against box colliders. No physics runs here: the host moves objects and reports contacts.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;
		public float gravityScale = 1;
		public float drag;
		public float mass = 1;

		public void AddForce(Vector2 force)
		{
			velocity += force * (Time.fixedDeltaTime / mass);
		}
	}

	public class Collider2D : Component
	{
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center;
		public Vector2 size = new Vector2(1, 1);
	}

	public class Collision2D
	{
		public GameObject gameObject;
	}

	public struct RaycastHit2D
	{
		public Transform transform;
		public Vector2 point;
	}

	public struct LayerMask
	{
		private static readonly List<string> s_Names = new List<string> { "Default" };

		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		public static int NameToLayer(string layerName)
		{
			if (!s_Names.Contains(layerName))
			{
				s_Names.Add(layerName);
			}
			return s_Names.IndexOf(layerName);
		}
	}

	public static class Physics2D
	{
		// The first box (position + center ± size / 2) of an active object on a layer in the mask
		// that the ray meets within distance; an origin inside a box hits there.
		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
		{
			RaycastHit2D best = new RaycastHit2D();
			float bestT = float.PositiveInfinity;
			Vector2 dir = direction.normalized;
			foreach (GameObject go in GameObject.SceneObjects)
			{
				BoxCollider2D box = go.GetComponent<BoxCollider2D>();
				if (box == null || !go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
				{
					continue;
				}
				Vector3 p = go.transform.position;
				float near = 0, far = distance;
				if (Slab(origin.x, dir.x, p.x + box.center.x, box.size.x, ref near, ref far)
					&& Slab(origin.y, dir.y, p.y + box.center.y, box.size.y, ref near, ref far) && near < bestT)
				{
					bestT = near;
					best.transform = go.transform;
					best.point = origin + dir * near;
				}
			}
			return best;
		}

		// Narrows [near, far] to where the ray lies between the box's two sides on one axis.
		private static bool Slab(float origin, float dir, float center, float size, ref float near, ref float far)
		{
			float min = center - size / 2, max = center + size / 2;
			if (dir == 0)
			{
				return origin >= min && origin <= max;
			}
			float t1 = (min - origin) / dir, t2 = (max - origin) / dir;
			near = System.Math.Max(near, System.Math.Min(t1, t2));
			far = System.Math.Min(far, System.Math.Max(t1, t2));
			return near <= far;
		}
	}
}
