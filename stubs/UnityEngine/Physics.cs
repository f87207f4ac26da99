// A stand-in for the Unity engine, written from this project's calls: boxes, bodies and the physics queries.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Force, Acceleration }

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };
	}

	public class Collider : Component
	{
		public bool isTrigger;

		/// <summary>The Rigidbody on this object or its nearest parent.</summary>
		public Rigidbody attachedRigidbody
		{
			get
			{
				Rigidbody body = null;
				for (var t = transform; t != null && !body; t = t.parent) body = t.GetComponent<Rigidbody>();
				return body;
			}
		}

		internal virtual Vector3 min => transform.position;
		internal virtual Vector3 max => transform.position;

		public Vector3 ClosestPointOnBounds(Vector3 position) => Vector3.Max(min, Vector3.Min(position, max));
	}

	/// <summary>A box along the world axes at the object's position; the object's rotation is ignored.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);
		internal override Vector3 min => transform.position + center - size / 2;
		internal override Vector3 max => transform.position + center + size / 2;
	}

	public class Rigidbody : Component
	{
		public float mass = 1, drag, angularDrag = 0.05f;
		public bool useGravity = true, isKinematic;
		public Vector3 velocity;
		internal Vector3 force, acceleration;

		public void AddForce(Vector3 f, ForceMode mode = ForceMode.Force)
		{
			if (mode == ForceMode.Acceleration) acceleration += f;
			else force += f;
		}

		public void AddRelativeForce(float x, float y, float z, ForceMode mode = ForceMode.Force) => AddForce(transform.TransformDirection(new Vector3(x, y, z)), mode);
		/// <summary>
		/// The position is ignored in this stub, so no torque results. In Unity, a force away from
		/// the centre of mass also turns the body.
		/// </summary>
		public void AddForceAtPosition(Vector3 f, Vector3 position) => AddForce(f);

		/// <summary>Pushes away from the explosion, lowered by upwardsModifier, falling off to nothing at the radius.</summary>
		public void AddExplosionForce(float explosionForce, Vector3 explosionPosition, float explosionRadius, float upwardsModifier = 0)
		{
			// With an explosionRadius of 0, a body at any distance above 0 gets no force here.
			// Unity instead applies the full force at every distance.
			var falloff = 1 - Mathf.Clamp01(Vector3.Distance(transform.position, explosionPosition) / explosionRadius);
			AddForce((transform.position - explosionPosition + Vector3.up * upwardsModifier).normalized * explosionForce * falloff);
		}
	}

	public struct RaycastHit
	{
		public Vector3 point, normal;
		public Collider collider;
		public float distance;
		public Rigidbody rigidbody => collider.attachedRigidbody;
	}

	public struct ContactPoint
	{
		public Vector3 point, normal;
	}

	public class Collision
	{
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = ~(1 << 2);
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		static IEnumerable<Collider> Colliders(int layerMask) => World.Live<Collider>().Where(c => (layerMask & (1 << c.gameObject.layer)) != 0);

		/// <summary>The nearest box along the ray; a ray that starts inside a box does not hit that box.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = default;
			var dir = direction.normalized;
			foreach (var c in Colliders(layerMask))
			{
				Vector3 lo = c.min, hi = c.max;
				float near = 0, far = maxDistance;
				int axis = -1;
				for (int i = 0; i < 3 && near <= far; i++)
				{
					if (MathF.Abs(dir[i]) < 1e-7f)
					{
						if (origin[i] < lo[i] || origin[i] > hi[i]) near = float.PositiveInfinity;
						continue;
					}
					float t1 = (lo[i] - origin[i]) / dir[i], t2 = (hi[i] - origin[i]) / dir[i];
					if (t1 > t2) (t1, t2) = (t2, t1);
					if (t1 > near) { near = t1; axis = i; }
					far = MathF.Min(far, t2);
				}
				if (axis < 0 || near > far || (hitInfo.collider != null && near >= hitInfo.distance)) continue;
				var normal = Vector3.zero;
				normal[axis] = -MathF.Sign(dir[axis]);
				hitInfo = new RaycastHit { point = origin + dir * near, normal = normal, collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}

		public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers) =>
			Raycast(start, end - start, out hitInfo, Vector3.Distance(start, end), layerMask);

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = DefaultRaycastLayers) =>
			Colliders(layerMask).Where(c => Vector3.Distance(c.ClosestPointOnBounds(position), position) <= radius).ToArray();

		/// <summary>How far two boxes overlap along each world axis; negative where they are apart.</summary>
		internal static Vector3 Overlap(Collider a, Collider b) => new Vector3(
			MathF.Min(a.max.x, b.max.x) - MathF.Max(a.min.x, b.min.x),
			MathF.Min(a.max.y, b.max.y) - MathF.Max(a.min.y, b.min.y),
			MathF.Min(a.max.z, b.max.z) - MathF.Max(a.min.z, b.min.z));

		/// <summary>The axis of least overlap, with the sign that points from b to a.</summary>
		internal static Vector3 Normal(Collider a, Collider b, Vector3 overlap)
		{
			int axis = overlap.x <= overlap.y && overlap.x <= overlap.z ? 0 : overlap.y <= overlap.z ? 1 : 2;
			var normal = Vector3.zero;
			normal[axis] = a.min[axis] + a.max[axis] >= b.min[axis] + b.max[axis] ? 1 : -1;
			return normal;
		}

		/// <summary>One step: forces, gravity and drag move the bodies, solid boxes push them out, contacts send their messages.</summary>
		internal static void Step(float dt, HashSet<(Collider, Collider)> contacts)
		{
			var colliders = World.Live<Collider>();
			var bodies = colliders.ToDictionary(c => c, c => c.attachedRigidbody);
			foreach (var body in World.Live<Rigidbody>())
			{
				if (!body.isKinematic)
				{
					body.velocity += (body.force / body.mass + body.acceleration + (body.useGravity ? gravity : Vector3.zero)) * dt;
					body.velocity *= Mathf.Clamp01(1 - body.drag * dt);
					body.transform.position += body.velocity * dt;
					foreach (var mine in colliders.Where(c => !c.isTrigger && bodies[c] == body))
						foreach (var other in colliders.Where(c => !c.isTrigger && bodies[c] != body))
						{
							var overlap = Overlap(mine, other);
							if (overlap.x <= 0 || overlap.y <= 0 || overlap.z <= 0) continue;
							var normal = Normal(mine, other, overlap);
							body.transform.position += normal * MathF.Abs(Vector3.Dot(normal, overlap));
							var v = body.velocity;
							v -= normal * Vector3.Dot(v, normal);
							body.velocity = v;
						}
				}
				body.force = body.acceleration = Vector3.zero;
			}

			var touching = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++)
				{
					var overlap = Overlap(colliders[i], colliders[j]);
					if (bodies[colliders[i]] != bodies[colliders[j]] && overlap.x > -1e-3f && overlap.y > -1e-3f && overlap.z > -1e-3f)
						touching.Add((colliders[i], colliders[j]));
				}
			foreach (var (a, b) in touching.Where(p => !contacts.Contains(p)).ToList())
			{
				if (a.isTrigger || b.isTrigger)
				{
					a.gameObject.SendMessage("OnTriggerEnter", b, SendMessageOptions.DontRequireReceiver);
					b.gameObject.SendMessage("OnTriggerEnter", a, SendMessageOptions.DontRequireReceiver);
					continue;
				}
				var overlap = Overlap(a, b);
				var point = (Vector3.Max(a.min, b.min) + Vector3.Min(a.max, b.max)) / 2;
				var normal = Normal(a, b, overlap);
				// Colliders with different bodies get OnCollisionEnter here even when one body is
				// kinematic and the other collider has none, a pair Unity sends no collision
				// message for. No OnCollisionStay or OnCollisionExit is ever sent, and the exit
				// loop below covers triggers only.
				Owner(a).SendMessage("OnCollisionEnter", new Collision { gameObject = Owner(b), collider = b, contacts = new[] { new ContactPoint { point = point, normal = normal } } }, SendMessageOptions.DontRequireReceiver);
				Owner(b).SendMessage("OnCollisionEnter", new Collision { gameObject = Owner(a), collider = a, contacts = new[] { new ContactPoint { point = point, normal = -normal } } }, SendMessageOptions.DontRequireReceiver);
			}
			foreach (var (a, b) in contacts.Where(p => !touching.Contains(p) && p.Item1.gameObject.activeInHierarchy && p.Item2.gameObject.activeInHierarchy && (p.Item1.isTrigger || p.Item2.isTrigger)))
			{
				a.gameObject.SendMessage("OnTriggerExit", b, SendMessageOptions.DontRequireReceiver);
				b.gameObject.SendMessage("OnTriggerExit", a, SendMessageOptions.DontRequireReceiver);
			}
			contacts.Clear();
			contacts.UnionWith(touching);

			foreach (var particles in World.Live<ParticleSystem>())
				if (particles.isPlaying && particles.collisionEnabled && Raycast(particles.transform.position, particles.transform.forward, out var hit, particles.reach))
					Owner(hit.collider).SendMessage("OnParticleCollision", particles.gameObject, SendMessageOptions.DontRequireReceiver);
		}

		/// <summary>The object that gets a collider's collision messages: its body's, or its own where it has no body.</summary>
		static GameObject Owner(Collider c) => c.attachedRigidbody ? c.attachedRigidbody.gameObject : c.gameObject;
	}
}
