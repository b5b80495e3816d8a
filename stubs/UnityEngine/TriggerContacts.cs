// Stand-in for the Unity engine's physics step: the trigger messages OnTriggerEnter/Stay/Exit.
using System.Collections.Generic;

namespace UnityEngine
{
	// Run by PlayerLoop after each FixedUpdate step. Two enabled colliders on active objects touch
	// when their world boxes overlap, one is a trigger, one has a Rigidbody (on its object or a
	// parent) or is a CharacterController, and they are not on the same object or body nor a pair
	// named to Physics.IgnoreCollision. Enter goes out on the first step a pair touches, Stay on the
	// steps after, Exit on the step it no longer does (also when one is disabled, inactive or destroyed).
	// Each collider's object, and its body's object when that is a parent, hears of the other
	// collider; behaviours that are disabled hear it too, as in the engine.
	internal static class TriggerContacts
	{
		private static readonly List<Collider[]> s_Touching = new List<Collider[]>();

		internal static void Step()
		{
			List<Collider> live = new List<Collider>();
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled) live.Add(c);
			Bounds[] box = new Bounds[live.Count];
			Rigidbody[] body = new Rigidbody[live.Count];
			for (int i = 0; i < live.Count; i++)
			{
				box[i] = live[i].bounds;
				body[i] = Body(live[i]);
			}

			List<Collider[]> now = new List<Collider[]>();
			for (int i = 0; i < live.Count; i++)
				for (int j = i + 1; j < live.Count; j++)
				{
					Collider a = live[i], b = live[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (body[i] == null && body[j] == null && !(a is CharacterController) && !(b is CharacterController)) continue;
					if (a.m_GameObject == b.m_GameObject || (body[i] != null && body[i] == body[j])) continue;
					if (Physics.Ignored(a, b) || !box[i].Intersects(box[j])) continue;
					now.Add(new Collider[] { a, b });
				}

			List<Collider[]> before = new List<Collider[]>(s_Touching);
			s_Touching.Clear();
			s_Touching.AddRange(now);
			foreach (Collider[] p in before)
				if (IndexOf(now, p) < 0) Send(p, "OnTriggerExit");
			foreach (Collider[] p in now)
				Send(p, IndexOf(before, p) < 0 ? "OnTriggerEnter" : "OnTriggerStay");
		}

		internal static void Reset()
		{
			s_Touching.Clear();
		}

		private static int IndexOf(List<Collider[]> pairs, Collider[] p)
		{
			for (int i = 0; i < pairs.Count; i++)
			{
				Collider[] q = pairs[i];
				if ((ReferenceEquals(q[0], p[0]) && ReferenceEquals(q[1], p[1])) || (ReferenceEquals(q[0], p[1]) && ReferenceEquals(q[1], p[0]))) return i;
			}
			return -1;
		}

		// The Rigidbody on the collider's object or the nearest parent holding one.
		private static Rigidbody Body(Collider c)
		{
			for (Transform t = c.transform; t != null; t = t.m_Parent)
			{
				Rigidbody r = t.gameObject.GetComponent<Rigidbody>();
				if (r != null) return r;
			}
			return null;
		}

		private static void Send(Collider[] p, string message)
		{
			Tell(p[0], p[1], message);
			Tell(p[1], p[0], message);
		}

		private static void Tell(Collider self, Collider other, string message)
		{
			GameObject go = self.m_GameObject;
			SendTo(go, other, message);
			if (self.m_Destroyed) return;
			Rigidbody body = Body(self);
			if (body != null && body.m_GameObject != go) SendTo(body.m_GameObject, other, message);
		}

		private static void SendTo(GameObject go, Collider other, string message)
		{
			if (go == null || !go.IsLive) return;
			foreach (Component c in go.m_Components.ToArray())
			{
				MonoBehaviour mb = c as MonoBehaviour;
				if (mb != null && !mb.m_Destroyed && mb.m_Awakened) mb.CallMessage(message, other);
			}
		}
	}
}
