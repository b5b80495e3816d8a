// Stand-in for the Unity engine's API: Collision.
namespace UnityEngine
{
	// Nothing is simulated, so no collision message is sent and no Collision is made; the game's
	// handlers read these.
	public class Collision
	{
		public GameObject gameObject
		{
			get { return null; }
		}

		public Transform transform
		{
			get { return null; }
		}

		public ContactPoint[] contacts
		{
			get { return new ContactPoint[0]; }
		}
	}
}
