// Stand-in for the game engine's physics (not the engine itself), kept plain: colliders are
// axis-aligned boxes (spheres for OverlapSphere), bodies move by velocity and stop at solid
// colliders, and touching pairs get collision and trigger messages once until they part.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Step moves each live non-kinematic rigidbody and then pairs enabled colliders to send enter
	/// messages, and CharacterController.Move uses the same axis-by-axis Move and Blocker search.
	/// </summary>
	public class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;
		public Vector3 center;

		internal virtual Vector3 Extents { get { return Vector3.zero; } }
		internal Vector3 Center { get { return transform.position + Vector3.Scale(transform.lossyScale, center); } }
		internal Vector3 Min { get { return Center - Extents; } }
		internal Vector3 Max { get { return Center + Extents; } }

		internal static Vector3 Abs(Vector3 v) { return new Vector3(Math.Abs(v.x), Math.Abs(v.y), Math.Abs(v.z)); }
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
		internal float Radius { get { Vector3 s = Abs(transform.lossyScale); return radius * Math.Max(s.x, Math.Max(s.y, s.z)); } }
		internal override Vector3 Extents { get { return Vector3.one * Radius; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
		internal override Vector3 Extents { get { return Vector3.Scale(Abs(transform.lossyScale), size) / 2; } }
	}

	// Moves as a box of radius and height.
	public class CharacterController : Collider
	{
		public float radius = 0.5f;
		public float height = 2;
		/// <summary>
		/// A plain field that Move sets here, while in Unity isGrounded is a read-only property and
		/// Move returns collision flags.
		/// </summary>
		public bool isGrounded;

		internal override Vector3 Extents { get { return Vector3.Scale(Abs(transform.lossyScale), new Vector3(radius, height / 2, radius)); } }

		// Grounded when a solid collider lies just below after the move.
		public void Move(Vector3 motion)
		{
			Physics.Move(transform, this, motion);
			isGrounded = Physics.Blocker(this, 1, -Physics.skin) != null;
		}
	}

	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionZ = 8, FreezeRotationX = 16, FreezeRotationY = 32 }

	public class Rigidbody : Component
	{
		public float mass = 1;
		public float drag;
		public float angularDrag = 0.05f;
		public Vector3 velocity;
		public Vector3 angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;

		public void AddForce(Vector3 force) { if (!isKinematic) velocity += force / mass * Time.deltaTime; }
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal const float skin = 0.01f;
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() { return Engine.Live<Collider>().Where(c => c.enabled).ToList(); }

		// Every enabled collider touching the sphere, triggers too.
		public static Collider[] OverlapSphere(Vector3 position, float radius)
		{
			return Colliders().Where(c =>
			{
				SphereCollider sphere = c as SphereCollider;
				if (sphere) return Vector3.Distance(sphere.Center, position) <= sphere.Radius + radius;
				Vector3 d = Collider.Abs(position - c.Center) - c.Extents;
				return new Vector3(Math.Max(d.x, 0), Math.Max(d.y, 0), Math.Max(d.z, 0)).magnitude <= radius;
			}).ToArray();
		}

		// Moves axis by axis; a part of the move that would overlap another object's solid collider
		// stops where they touch. Returns the axes that were stopped.
		internal static bool[] Move(Transform t, Collider self, Vector3 motion)
		{
			bool[] stopped = new bool[3];
			for (int axis = 0; axis < 3; axis++)
			{
				float d = motion[axis];
				if (d == 0) continue;
				Collider blocker = self && !self.isTrigger ? Blocker(self, axis, d) : null;
				if (blocker)
				{
					stopped[axis] = true;
					d = d > 0 ? Math.Max(0, blocker.Min[axis] - self.Max[axis]) : Math.Min(0, blocker.Max[axis] - self.Min[axis]);
				}
				Vector3 p = t.position;
				p[axis] += d;
				t.position = p;
			}
			return stopped;
		}

		// The nearest solid collider of another object in the way of a move along one axis.
		internal static Collider Blocker(Collider self, int axis, float d)
		{
			Collider nearest = null;
			float nearestGap = float.MaxValue;
			foreach (Collider o in Colliders())
			{
				if (o.isTrigger || o.gameObject == self.gameObject || !Overlaps(self, o, axis)) continue;
				float gap = d > 0 ? o.Min[axis] - self.Max[axis] : self.Min[axis] - o.Max[axis];
				if (gap >= -0.001f && gap < Math.Abs(d) && gap < nearestGap) { nearest = o; nearestGap = gap; }
			}
			return nearest;
		}

		// Overlap on every axis but the one skipped, touching faces aside.
		static bool Overlaps(Collider a, Collider b, int skipAxis, float grow = -1e-4f)
		{
			for (int i = 0; i < 3; i++)
				if (i != skipAxis && (a.Min[i] >= b.Max[i] + grow || a.Max[i] <= b.Min[i] - grow)) return false;
			return true;
		}

		static bool IsBody(Collider c) { return c is CharacterController || (c.rigidbody && !c.rigidbody.isKinematic); }

		internal static void Step()
		{
			// Only velocity moves bodies here: angularVelocity, angularDrag and the rotation
			// freezes are never applied and bodies push nothing, unlike Unity.
			foreach (Rigidbody rb in Engine.Live<Rigidbody>())
			{
				if (rb.isKinematic) continue;
				if (rb.useGravity) rb.velocity += gravity * Time.deltaTime;
				rb.velocity *= Math.Max(0, 1 - rb.drag * Time.deltaTime);
				if ((rb.constraints & RigidbodyConstraints.FreezePositionZ) != 0) rb.velocity.z = 0;
				bool[] stopped = Move(rb.transform, rb.collider, rb.velocity * Time.deltaTime);
				for (int axis = 0; axis < 3; axis++) if (stopped[axis]) rb.velocity[axis] = 0;
			}
			var now = new HashSet<(Collider, Collider)>();
			List<Collider> colliders = Colliders();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a || !b || a.gameObject == b.gameObject) continue;
					bool trigger = a.isTrigger || b.isTrigger;
					if (trigger ? !(a is CharacterController || a.rigidbody || b is CharacterController || b.rigidbody) : !(IsBody(a) || IsBody(b))) continue;
					if (!Overlaps(a, b, -1, trigger ? -1e-4f : skin)) continue;
					now.Add((a, b));
					// Only enter messages are sent, once per touching pair, while Unity also sends
					// stay and exit messages.
					if (touching.Contains((a, b))) continue;
					if (trigger)
					{
						Engine.Send(a.gameObject, "OnTriggerEnter", b);
						if (a && b) Engine.Send(b.gameObject, "OnTriggerEnter", a);
						continue;
					}
					Vector3 lo = a.Min, hi = a.Max, bMin = b.Min, bMax = b.Max;
					Vector3 point = new Vector3(Math.Max(lo.x, bMin.x) + Math.Min(hi.x, bMax.x), Math.Max(lo.y, bMin.y) + Math.Min(hi.y, bMax.y), Math.Max(lo.z, bMin.z) + Math.Min(hi.z, bMax.z)) / 2;
					GameObject aObject = a.gameObject, bObject = b.gameObject;
					Engine.Send(aObject, "OnCollisionEnter", new Collision { gameObject = bObject, collider = b, contacts = new[] { new ContactPoint { point = point } } });
					Engine.Send(bObject, "OnCollisionEnter", new Collision { gameObject = aObject, collider = a, contacts = new[] { new ContactPoint { point = point } } });
				}
			touching = now;
		}
	}
}
