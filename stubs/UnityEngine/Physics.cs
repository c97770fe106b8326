// Stand-in for Unity's physics queries (UnityEngine.Physics, Physics2D, Ray, RaycastHit,
// Collider, Collider2D). There are no shapes: while the runner's click is on, every query
// reports the object the pointer is on (Engine.Pointed), whatever the point or ray.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; set; }
		public Vector3 direction { get; set; }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit
	{
		internal Transform m_Transform;

		public Transform transform { get { return m_Transform; } }
	}

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class Collider2D : Behaviour { }

	public static class Physics
	{
		/// <summary>Hits the pointed object (unless its Collider is disabled).</summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			GameObject go = Engine.Pointed;
			if (go == null) return false;
			Collider c = (Collider)go.Find(typeof(Collider));
			if (c != null && !c.enabled) return false;
			hitInfo.m_Transform = go.transform;
			return true;
		}
	}

	public static class Physics2D
	{
		public static Collider2D OverlapPoint(Vector2 point)
		{
			Collider2D[] all = OverlapPointAll(point);
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>The pointed object's enabled 2D colliders.</summary>
		public static Collider2D[] OverlapPointAll(Vector2 point)
		{
			GameObject go = Engine.Pointed;
			if (go == null) return new Collider2D[0];
			System.Collections.Generic.List<Collider2D> hits = new System.Collections.Generic.List<Collider2D>();
			foreach (Component c in go.components)
			{
				Collider2D collider = c as Collider2D;
				if (collider != null && collider.enabled) hits.Add(collider);
			}
			return hits.ToArray();
		}
	}
}
