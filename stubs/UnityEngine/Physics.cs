// Stand-in of the Unity 4 engine's physics, written from the calls that src/ makes: box colliders,
// rays, rigidbodies that move by their velocity and report what they enter, and a character
// controller that stops on the ground. Plain: no forces between bodies, no scale.
using System.Collections.Generic;

namespace UnityEngine {
	public struct RaycastHit {
		public float distance;
		public Vector3 point, normal;
		public Collider collider;
	}

	public struct ContactPoint {
		public Vector3 point, normal;
	}

	public class Collision {
		public GameObject gameObject;
		public Collider collider;
		public ContactPoint[] contacts;
	}

	public class Collider : Component {
		public bool isTrigger;
	}

	// A box in its transform's space, rotation included, so a tilted box is a slope.
	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		public Bounds bounds {
			get {
				Quaternion r = transform.rotation;
				Vector3 e = size / 2, x = r * new Vector3(e.x, 0, 0), y = r * new Vector3(0, e.y, 0), z = r * new Vector3(0, 0, e.z);
				Vector3 ext = new Vector3(Mathf.Abs(x.x) + Mathf.Abs(y.x) + Mathf.Abs(z.x), Mathf.Abs(x.y) + Mathf.Abs(y.y) + Mathf.Abs(z.y), Mathf.Abs(x.z) + Mathf.Abs(y.z) + Mathf.Abs(z.z));
				return new Bounds(transform.position + r * center, ext * 2);
			}
		}

		internal Vector3 ToLocal(Vector3 p) { return Quaternion.Inverse(transform.rotation) * (p - transform.position) - center; }

		internal bool Holds(Vector3 p) {
			Vector3 l = ToLocal(p), e = size / 2 - new Vector3(1e-4f, 1e-4f, 1e-4f);
			return Mathf.Abs(l.x) < e.x && Mathf.Abs(l.y) < e.y && Mathf.Abs(l.z) < e.z;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public bool useGravity = true;
	}

	public class CharacterController : Component {
		public bool isGrounded;
		public Vector3 velocity;

		// Moves by the motion, but a downward motion stops on the first solid box below.
		public void Move(Vector3 motion) {
			Vector3 start = transform.position, end = start + new Vector3(motion.x, 0, motion.z);
			RaycastHit hit = new RaycastHit();
			isGrounded = motion.y < 0 && Physics.Raycast(end, -Vector3.up, out hit, -motion.y);
			end.y = isGrounded ? hit.point.y : end.y + motion.y;
			transform.position = end;
			velocity = (end - start) / Time.deltaTime;
		}
	}

	public static class Physics {
		internal static Dictionary<Rigidbody, List<BoxCollider>> inside = new Dictionary<Rigidbody, List<BoxCollider>>();

		static IEnumerable<T> Active<T>() where T : Component {
			foreach (GameObject o in Engine.objects.ToArray()) {
				if (!o.activeInHierarchy) { continue; }
				foreach (Component c in o.components.ToArray()) {
					if (c is T) { yield return (T)c; }
				}
			}
		}

		// The nearest solid box that the ray enters within its length; a box that holds the ray's
		// start is skipped.
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance = Mathf.Infinity) {
			hitInfo = new RaycastHit();
			hitInfo.distance = Mathf.Infinity;
			foreach (BoxCollider box in Active<BoxCollider>()) {
				if (box.isTrigger || box.Holds(origin)) { continue; }
				Quaternion r = box.transform.rotation;
				Vector3 o = box.ToLocal(origin), d = Quaternion.Inverse(r) * direction.normalized, e = box.size / 2;
				float enter = -Mathf.Infinity, exit = Mathf.Infinity;
				Vector3 normal = Vector3.zero;
				for (int i = 0; i < 3; i++) {
					float oi = i == 0 ? o.x : i == 1 ? o.y : o.z, di = i == 0 ? d.x : i == 1 ? d.y : d.z, ei = i == 0 ? e.x : i == 1 ? e.y : e.z;
					if (Mathf.Abs(di) < 1e-8f) {
						if (Mathf.Abs(oi) > ei) { exit = -1; }
						continue;
					}
					float t1 = (-ei - oi) / di, t2 = (ei - oi) / di;
					if (t1 > t2) { float s = t1; t1 = t2; t2 = s; }
					if (t1 > enter) {
						enter = t1;
						normal = new Vector3(i == 0 ? -Mathf.Sign(di) : 0, i == 1 ? -Mathf.Sign(di) : 0, i == 2 ? -Mathf.Sign(di) : 0);
					}
					if (t2 < exit) { exit = t2; }
				}
				enter = enter < 0 ? 0 : enter;
				if (enter > exit || exit < 0 || enter > distance || enter >= hitInfo.distance) { continue; }
				hitInfo.distance = enter;
				hitInfo.point = origin + direction.normalized * enter;
				hitInfo.normal = r * normal;
				hitInfo.collider = box;
			}
			return hitInfo.collider != null;
		}

		// Moves each rigidbody by its velocity, with gravity while useGravity, and tells its object
		// of each box that it enters: OnTriggerEnter for a trigger, else OnCollisionEnter.
		internal static void Step() {
			foreach (Rigidbody body in Active<Rigidbody>()) {
				if (body.useGravity) { body.velocity.y -= 9.81f * Time.deltaTime; }
				body.transform.position += body.velocity * Time.deltaTime;
				List<BoxCollider> was;
				if (!inside.TryGetValue(body, out was)) { inside[body] = was = new List<BoxCollider>(); }
				List<BoxCollider> now = new List<BoxCollider>();
				foreach (BoxCollider box in Active<BoxCollider>()) {
					if (box.gameObject != body.gameObject && box.Holds(body.transform.position)) { now.Add(box); }
				}
				inside[body] = now;
				foreach (BoxCollider box in now) {
					if (was.Contains(box)) { continue; }
					if (box.isTrigger) { Send(body, "OnTriggerEnter", box); continue; }
					ContactPoint contact = new ContactPoint();
					contact.point = body.transform.position;
					contact.normal = Face(box, contact.point);
					Collision c = new Collision();
					c.gameObject = box.gameObject;
					c.collider = box;
					c.contacts = new ContactPoint[] { contact };
					Send(body, "OnCollisionEnter", c);
				}
			}
		}

		// The outward normal of the box's face nearest to a point inside it.
		static Vector3 Face(BoxCollider box, Vector3 p) {
			Vector3 l = box.ToLocal(p), e = box.size / 2;
			Vector3 n = e.x - Mathf.Abs(l.x) < e.y - Mathf.Abs(l.y) ? new Vector3(Mathf.Sign(l.x), 0, 0) : new Vector3(0, Mathf.Sign(l.y), 0);
			if (e.z - Mathf.Abs(l.z) < Mathf.Min(e.x - Mathf.Abs(l.x), e.y - Mathf.Abs(l.y))) { n = new Vector3(0, 0, Mathf.Sign(l.z)); }
			return box.transform.rotation * n;
		}

		static void Send(Rigidbody body, string name, object value) {
			foreach (Component c in body.gameObject.components.ToArray()) { Engine.Send(c, name, value); }
		}
	}
}
