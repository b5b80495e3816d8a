// Stand-in for the Unity engine's API: Collision.
namespace UnityEngine
{
	public class Collision
	{
		internal Collider other;
		internal ContactPoint[] contactPoints = new ContactPoint[0];

		public Collider collider
		{
			get { return other; }
		}

		public GameObject gameObject
		{
			get { return other != null ? other.gameObject : null; }
		}

		public Transform transform
		{
			get { return other != null ? other.transform : null; }
		}

		public ContactPoint[] contacts
		{
			get { return contactPoints; }
		}
	}
}
