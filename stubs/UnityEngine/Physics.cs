// Stand-in for the engine: plain physics. Rigid spheres move at each fixed step, are kept out of
// solid boxes and spheres, and report collisions and triggers. Not the engine's own code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PhysicMaterialCombine { Average, Multiply, Minimum, Maximum }

	public class PhysicMaterial : Object
	{
		public float dynamicFriction = 0.4f;
		public float staticFriction = 0.4f;
		public float bouncyness;
		public PhysicMaterialCombine frictionCombine;
		public PhysicMaterialCombine bounceCombine;
	}

	public class Mesh : Object
	{
		public int[] triangles;
	}

	public class Rigidbody : Component
	{
		public float mass = 1;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		internal Vector3 m_Force;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public void AddForce(Vector3 force) { m_Force += force; }
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material = new PhysicMaterial();

		// Closest point of this collider's surface or inside to p, and whether p is inside.
		internal virtual Vector3 ClosestPoint(Vector3 p, out bool inside) { inside = false; return p; }
		internal virtual bool Raycast(Vector3 origin, Vector3 dir, float max, out RaycastHit hit) { hit = new RaycastHit(); return false; }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		public Vector3 center;

		float WorldRadius { get { Vector3 s = transform.localScale; return radius * Math.Max(s.x, Math.Max(s.y, s.z)); } }

		internal override Vector3 ClosestPoint(Vector3 p, out bool inside)
		{
			Vector3 c = transform.TransformPoint(center);
			Vector3 d = p - c;
			inside = d.magnitude <= WorldRadius;
			return inside ? p : c + Vector3.Normalize(d) * WorldRadius;
		}

		internal override bool Raycast(Vector3 origin, Vector3 dir, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 c = transform.TransformPoint(center);
			float r = WorldRadius;
			Vector3 oc = origin - c;
			if (oc.sqrMagnitude <= r * r) return false;
			float b = Vector3.Dot(oc, dir);
			float disc = b * b - (oc.sqrMagnitude - r * r);
			if (disc < 0) return false;
			float t = -b - (float)Math.Sqrt(disc);
			if (t < 0 || t > max) return false;
			hit.point = origin + dir * t;
			hit.normal = Vector3.Normalize(hit.point - c);
			hit.distance = t;
			hit.collider = this;
			return true;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		public Vector3 center;

		internal override Vector3 ClosestPoint(Vector3 p, out bool inside)
		{
			Vector3 l = transform.InverseTransformPoint(p) - center;
			Vector3 h = size * 0.5f;
			inside = Math.Abs(l.x) <= h.x && Math.Abs(l.y) <= h.y && Math.Abs(l.z) <= h.z;
			Vector3 q = new Vector3(Mathf.Clamp(l.x, -h.x, h.x), Mathf.Clamp(l.y, -h.y, h.y), Mathf.Clamp(l.z, -h.z, h.z));
			return transform.TransformPoint(q + center);
		}

		internal override bool Raycast(Vector3 origin, Vector3 dir, float max, out RaycastHit hit)
		{
			hit = new RaycastHit();
			Vector3 o = transform.InverseTransformPoint(origin) - center;
			Vector3 e = transform.InverseTransformPoint(origin + dir) - center - o;
			Vector3 h = size * 0.5f;
			float[] os = { o.x, o.y, o.z }, es = { e.x, e.y, e.z }, hs = { h.x, h.y, h.z };
			float near = float.NegativeInfinity, far = float.PositiveInfinity;
			int axis = -1;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(es[i]) < 1e-9f)
				{
					if (Math.Abs(os[i]) > hs[i]) return false;
					continue;
				}
				float t1 = (-hs[i] - os[i]) / es[i], t2 = (hs[i] - os[i]) / es[i];
				if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
				if (t1 > near) { near = t1; axis = i; }
				far = Math.Min(far, t2);
			}
			if (near > far || near < 0 || near > max || axis < 0) return false;
			Vector3 n = Vector3.zero;
			float sign = -Math.Sign(es[axis]);
			if (axis == 0) n.x = sign; else if (axis == 1) n.y = sign; else n.z = sign;
			hit.point = origin + dir * near;
			hit.normal = Vector3.Normalize(transform.TransformDirection(n));
			hit.distance = near;
			hit.collider = this;
			return true;
		}
	}

	/// <summary>
	/// Mesh colliders keep the base answers, so rays never hit them and spheres never touch them,
	/// unlike Unity, where both meet the mesh.
	/// </summary>
	public class MeshCollider : Collider
	{
		public Mesh sharedMesh;
	}

	public struct ContactPoint
	{
		public Vector3 point;
		public Vector3 normal;
	}

	public class Collision
	{
		public Collider collider;
		public ContactPoint[] contacts;
		public Vector3 relativeVelocity;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public Vector3 normal;
		public float distance;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
	}

	public static class Physics
	{
		// Pairs that touched at the previous step, for Enter against Stay.
		static HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance)
		{
			return Raycast(origin, direction, out hitInfo, distance, ~(1 << 2));
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 dir = Vector3.Normalize(direction);
			bool found = false;
			foreach (Collider c in (Collider[])Object.FindObjectsOfType(typeof(Collider)))
			{
				RaycastHit hit;
				if ((layerMask & (1 << c.gameObject.layer)) == 0 || !c.Raycast(origin, dir, distance, out hit)) continue;
				if (!found || hit.distance < hitInfo.distance) hitInfo = hit;
				found = true;
			}
			return found;
		}

		internal static void Step()
		{
			float dt = Time.fixedDeltaTime;
			Collider[] colliders = (Collider[])Object.FindObjectsOfType(typeof(Collider));
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			foreach (Rigidbody body in (Rigidbody[])Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				// No gravity is added, unlike Unity, where a rigidbody falls by default.
				body.velocity += body.m_Force / body.mass * dt;
				body.m_Force = Vector3.zero;
				body.transform.position += body.velocity * dt;
				SphereCollider ball = body.GetComponent<SphereCollider>();
				// A body without a sphere collider only moves and is neither pushed out nor sent
				// collisions, whereas Unity collides every rigidbody shape.
				if (ball == null) continue;
				foreach (Collider other in colliders)
				{
					if (other == ball || other.m_Destroyed || other.gameObject.m_Destroyed || other.gameObject == body.gameObject) continue;
					Vector3 centre = ball.transform.TransformPoint(ball.center);
					bool inside;
					Vector3 closest = other.ClosestPoint(centre, out inside);
					Vector3 away = centre - closest;
					float r = ball.radius;
					if (!inside && away.magnitude > r) continue;
					var pair = (ball, other);
					touching.Add(pair);
					bool enter = !s_Touching.Contains(pair) || other.transform.MovedSinceStep();
					if (other.isTrigger || ball.isTrigger)
					{
						string message = enter ? "OnTriggerEnter" : "OnTriggerStay";
						Engine.Send(other.gameObject, message, ball, true);
						Engine.Send(ball.gameObject, message, other, true);
						continue;
					}
					Vector3 normal = inside ? Vector3.up : Vector3.Normalize(away);
					body.transform.position += normal * (r - (inside ? -away.magnitude : away.magnitude));
					// Material friction and bounciness are not used: only the speed into the
					// surface is dropped, so nothing bounces or slows by friction.
					float into = Vector3.Dot(body.velocity, normal);
					if (into < 0) body.velocity -= normal * into;
					// A sphere on a surface rolls without slipping.
					body.angularVelocity = Vector3.Cross(normal, body.velocity) / r;
					ContactPoint[] contacts = { new ContactPoint { point = closest, normal = normal } };
					string collision = enter ? "OnCollisionEnter" : "OnCollisionStay";
					Engine.Send(body.gameObject, collision, new Collision { collider = other, contacts = contacts, relativeVelocity = body.velocity }, true);
					Engine.Send(other.gameObject, collision, new Collision { collider = ball, contacts = contacts, relativeVelocity = body.velocity }, true);
				}
			}
			// No Exit message is ever sent when a pair stops touching, unlike Unity's
			// OnCollisionExit and OnTriggerExit.
			s_Touching = touching;
			foreach (Transform t in (Transform[])Object.FindObjectsOfType(typeof(Transform))) t.m_Moved = false;
		}
	}
}
