// Stand-in for the game engine (not the engine): navigation. Agents move straight toward their
// destination over the ground plane; walkable ground is the top of a non-trigger collider that is
// not on a Rigidbody (the level's static ground, not the bodies that move on it).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public struct NavMeshHit
	{
		public Vector3 position;
		public bool hit;
	}

	public sealed class NavMeshPath { }

	public static class NavMesh
	{
		public const int AllAreas = -1;

		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			hit = new NavMeshHit();
			Vector3 origin = sourcePosition + Vector3.up * maxDistance;
			float best = float.PositiveInfinity;
			foreach (Component c in World.LiveComponents(typeof(Collider)))
			{
				Collider col = (Collider)c;
				if (!col.enabled || col.isTrigger || col.attachedRigidbody != null) continue;
				Vector3 min = col.WorldCenter - col.Extents, max = col.WorldCenter + col.Extents;
				if (origin.x < min.x || origin.x > max.x || origin.z < min.z || origin.z > max.z) continue;
				if (origin.y <= max.y && origin.y >= min.y) continue;
				float drop = origin.y - max.y;
				if (drop < 0 || drop >= best) continue;
				best = drop;
			}
			if (float.IsPositiveInfinity(best)) return false;
			Vector3 point = new Vector3(origin.x, origin.y - best, origin.z);
			if (Vector3.Distance(point, sourcePosition) > maxDistance) return false;
			hit = new NavMeshHit { position = point, hit = true };
			return true;
		}
	}

	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		public float stoppingDistance;
		[System.NonSerialized] Vector3 target;
		[System.NonSerialized] bool hasTarget, stopped;

		public Vector3 destination { get { return hasTarget ? target : transform.position; } set { SetDestination(value); } }

		public bool SetDestination(Vector3 target)
		{
			this.target = target;
			hasTarget = true;
			return true;
		}

		public void Stop() { stopped = true; }

		public void Resume() { stopped = false; }

		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path)
		{
			return NavMesh.SamplePosition(targetPosition, out NavMeshHit hit, 2f, NavMesh.AllAreas);
		}

		// Enabling binds the agent to the NavMesh: each of its own non-trigger colliders (on its
		// object and children) is set with its bottom on the walkable surface below it, found as
		// the physics step finds the ground under a body, among tops lower than the collider's top.
		internal override void EngineEnable()
		{
			List<Collider> colliders = Physics.LiveColliders();
			List<Collider> own = colliders.FindAll(c => !c.isTrigger && c.GetComponentInParent<NavMeshAgent>() == this);
			float rise = float.NegativeInfinity;
			foreach (Collider c in own)
			{
				float center = c.WorldCenter.y, half = c.Extents.y;
				rise = Math.Max(rise, Physics.Ground(c, colliders, other => own.Contains(other) || other.attachedRigidbody != null, top => top < center + half) - (center - half));
			}
			if (!float.IsInfinity(rise)) transform.position += new Vector3(0f, rise, 0f);
		}

		// Moves over the ground plane, keeping its height as an agent on its walkable surface does.
		internal override void EngineTick(float deltaTime, float unscaledDeltaTime)
		{
			if (!enabled || stopped || !hasTarget) return;
			Vector3 to = target - transform.position;
			to.y = 0f;
			float distance = to.magnitude;
			if (distance <= stoppingDistance) return;
			transform.position += to / distance * Mathf.Min(speed * deltaTime, distance - stoppingDistance);
			transform.rotation = Quaternion.LookRotation(to);
		}
	}
}
