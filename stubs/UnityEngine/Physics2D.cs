// Stand-in for Unity's colliders, Rigidbody2D, SpringJoint2D and Physics2D: bodies move by velocity and gravity,
// overlapping 2D boxes send OnTriggerEnter2D once on entering. Nothing more.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Behaviour { }

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D
	{
		public Vector2 center;
		public Vector2 size = Vector2.one;

		/// <summary>
		/// The box ignores rotation and stays axis-aligned however the object turns, unlike Unity,
		/// which rotates a BoxCollider2D with its transform.
		/// </summary>
		internal Rect WorldRect()
		{
			var s = transform.lossyScale;
			var p = transform.position;
			float w = Math.Abs(size.x * s.x), h = Math.Abs(size.y * s.y);
			return new Rect(p.x + center.x * s.x - w / 2f, p.y + center.y * s.y - h / 2f, w, h);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity;
		public float gravityScale = 1f;
		public bool isKinematic;

		// A force acting for one physics step on a body of mass 1.
		public void AddForce(Vector2 force)
		{
			if (!isKinematic) velocity += force * Time.fixedStep;
		}

		public void AddTorque(float torque)
		{
			if (!isKinematic) angularVelocity += torque * Time.fixedStep;
		}

		internal void Move(float dt)
		{
			if (isKinematic) return;
			velocity += Physics2D.gravity * gravityScale * dt;
			transform.position += (Vector3)(velocity * dt);
			if (angularVelocity != 0f) transform.rotation = transform.rotation * Quaternion.AngleAxis(angularVelocity * dt, Vector3.forward);
		}
	}

	public class SpringJoint2D : Behaviour
	{
		public Vector2 connectedAnchor;
	}

	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		static readonly HashSet<(BoxCollider2D, BoxCollider2D)> touching = new HashSet<(BoxCollider2D, BoxCollider2D)>();

		internal static void Step()
		{
			var all = Host.gameObjects.Where(go => go.activeInHierarchy).SelectMany(go => go.components).ToArray();
			foreach (var body in all.OfType<Rigidbody2D>()) if (!body.destroyed) body.Move(Time.fixedStep);
			var boxes = all.OfType<BoxCollider2D>().Where(b => b.enabled && !b.destroyed).ToArray();
			var now = new HashSet<(BoxCollider2D, BoxCollider2D)>();
			// Any two enabled boxes on different objects count here, with or without a Rigidbody2D
			// and with no trigger flag, while Unity sends OnTriggerEnter2D only when a collider is
			// a trigger and a Rigidbody2D is involved.
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
					if (boxes[i].gameObject != boxes[j].gameObject && boxes[i].WorldRect().Overlaps(boxes[j].WorldRect()))
						now.Add(boxes[i].id < boxes[j].id ? (boxes[i], boxes[j]) : (boxes[j], boxes[i]));
			foreach (var pair in now)
			{
				if (touching.Contains(pair)) continue;
				if (!pair.Item1.destroyed && !pair.Item2.destroyed) pair.Item1.gameObject.SendMessage("OnTriggerEnter2D", pair.Item2, SendMessageOptions.DontRequireReceiver);
				if (!pair.Item1.destroyed && !pair.Item2.destroyed) pair.Item2.gameObject.SendMessage("OnTriggerEnter2D", pair.Item1, SendMessageOptions.DontRequireReceiver);
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		internal static void Reset() { touching.Clear(); }
	}
}
