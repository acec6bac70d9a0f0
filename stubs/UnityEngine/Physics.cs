// Stand-in for the Unity engine, which cannot run here: only what this project calls.
// No gravity and no collisions: bodies move by their velocity, triggers report overlaps.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal bool Active => this && enabled && gameObject.activeInHierarchy;
	}

	/// <summary>An axis-aligned box at the object's position, scaled with it.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = new Vector3(1, 1, 1);

		internal Vector3 Min => transform.position + Vector3.Scale(transform.lossyScale, center - size / 2);
		internal Vector3 Max => transform.position + Vector3.Scale(transform.lossyScale, center + size / 2);
	}

	public class Rigidbody : Component
	{
		public bool isKinematic;
		public Vector3 velocity = Vector3.zero;
		public float mass = 1;

		public void AddForce(Vector3 force)
		{
			if (!isKinematic)
			{
				velocity += force / mass * Time.deltaTime;
			}
		}

		internal void Move()
		{
			if (!isKinematic)
			{
				transform.position += velocity * Time.deltaTime;
			}
		}
	}

	public class CharacterController : Component
	{
		/// <summary>
		/// Fixed at true in this stub; Unity reports whether the controller touched ground in its
		/// last move.
		/// </summary>
		public bool isGrounded => true;

		/// <summary>
		/// Moves by the full vector, y included, with no gravity or collision; Unity's SimpleMove
		/// ignores the y speed and applies gravity.
		/// </summary>
		public bool SimpleMove(Vector3 speed)
		{
			transform.position += speed * Time.deltaTime;
			return isGrounded;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;

		public Transform transform => collider.transform;
	}

	public static class Physics
	{
		internal static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		/// <summary>The nearest box that the ray crosses.</summary>
		public static bool Raycast(Ray ray, out RaycastHit hit)
		{
			hit = new RaycastHit();
			float nearest = float.MaxValue;
			// Only box colliders can be hit here; Unity's Raycast also tests other collider
			// shapes.
			foreach (BoxCollider box in Engine.All<BoxCollider>().Where(b => b.Active))
			{
				float distance = Crossing(ray, box.Min, box.Max);
				if (distance < nearest)
				{
					nearest = distance;
					hit.collider = box;
					hit.point = ray.origin + ray.direction * distance;
				}
			}
			return hit.collider;
		}

		// Where the ray enters the box, or MaxValue when it misses it or starts inside it.
		static float Crossing(Ray ray, Vector3 min, Vector3 max)
		{
			float enter = 0, leave = float.MaxValue;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z }, direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] low = { min.x, min.y, min.z }, high = { max.x, max.y, max.z };
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(direction[axis]) < 1e-6f)
				{
					if (origin[axis] < low[axis] || origin[axis] > high[axis])
					{
						return float.MaxValue;
					}
					continue;
				}
				float a = (low[axis] - origin[axis]) / direction[axis], b = (high[axis] - origin[axis]) / direction[axis];
				enter = Math.Max(enter, Math.Min(a, b));
				leave = Math.Min(leave, Math.Max(a, b));
			}
			return enter > 0 && enter <= leave ? enter : float.MaxValue;
		}

		static bool Overlap(BoxCollider a, BoxCollider b)
		{
			Vector3 aMin = a.Min, aMax = a.Max, bMin = b.Min, bMax = b.Max;
			return aMin.x < bMax.x && bMin.x < aMax.x && aMin.y < bMax.y && bMin.y < aMax.y && aMin.z < bMax.z && bMin.z < aMax.z;
		}

		/// <summary>OnTriggerEnter on the first frame that two boxes, one a trigger, overlap, OnTriggerStay after; sent to both objects.</summary>
		internal static void SendTriggers()
		{
			List<BoxCollider> boxes = Engine.All<BoxCollider>().Where(b => b.Active).ToList();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < boxes.Count; i++)
			{
				for (int j = i + 1; j < boxes.Count; j++)
				{
					BoxCollider a = boxes[i], b = boxes[j];
					if ((a.isTrigger || b.isTrigger) && a.Active && b.Active && Overlap(a, b))
					{
						string message = touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter";
						now.Add((a, b));
						Send(a.gameObject, message, b);
						Send(b.gameObject, message, a);
					}
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void Send(GameObject target, string message, Collider other)
		{
			foreach (MonoBehaviour script in target.components.OfType<MonoBehaviour>().ToList())
			{
				Engine.Send(script, message, other);
			}
		}
	}

	/// <summary>Walks straight to its destination at its speed, facing the way it walks.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public bool updatePosition = true;
		Vector3? destination;

		public float remainingDistance => destination.HasValue ? Vector3.Distance(transform.position, destination.Value) : 0;

		public bool SetDestination(Vector3 target)
		{
			destination = target;
			return true;
		}

		internal void Move()
		{
			float step = Math.Min(speed * Time.deltaTime, remainingDistance);
			if (!updatePosition || step <= 0)
			{
				return;
			}
			Vector3 way = (destination.Value - transform.position).normalized;
			transform.position += way * step;
			transform.rotation = Quaternion.LookRotation(new Vector3(way.x, 0, way.z), Vector3.up);
		}
	}
}
