// Stand-in for the Unity engine's API: Camera.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public bool orthographic;
		public float orthographicSize = 5f;
		public int cullingMask = -1;
		public RenderTexture targetTexture;
		private float setAspect = -1f;

		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main
		{
			get
			{
				foreach (Camera c in Object.FindObjectsOfType<Camera>())
					if (c.enabled && c.gameObject.tag == "MainCamera") return c;
				return null;
			}
		}

		public bool isOrthoGraphic
		{
			get { return orthographic; }
		}

		public float aspect
		{
			get { return setAspect > 0f ? setAspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
			set { setAspect = value; }
		}

		public int pixelWidth
		{
			get { return targetTexture != null ? targetTexture.width : Screen.width; }
		}

		public int pixelHeight
		{
			get { return targetTexture != null ? targetTexture.height : Screen.height; }
		}

		public Rect pixelRect
		{
			get { return new Rect(0f, 0f, pixelWidth, pixelHeight); }
		}

		/// <summary>
		/// Draws nothing in this stub, whereas Unity renders the camera's view into its target at
		/// once.
		/// </summary>
		public void Render() { }

		/// <summary>
		/// The shader and tag are ignored in this stub, whereas Unity draws later frames with the
		/// given shader in place of the matching ones.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag) { }

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 origin = ViewportToWorld(position.x / pixelWidth, position.y / pixelHeight, nearClipPlane);
			Vector3 direction = orthographic ? transform.rotation * Vector3.forward : origin - transform.position;
			return new Ray(origin, direction.normalized);
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			return ViewportToWorld(position.x / pixelWidth, position.y / pixelHeight, position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		}

		// x and y run 0..1 across the view, z is the distance in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * local.z;
			float halfWidth = halfHeight * aspect;
			return new Vector3((local.x / halfWidth + 1f) * 0.5f, (local.y / halfHeight + 1f) * 0.5f, local.z);
		}

		internal Vector3 ViewportToWorld(float x, float y, float distance)
		{
			float halfHeight = orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * distance;
			float halfWidth = halfHeight * aspect;
			Vector3 local = new Vector3((x * 2f - 1f) * halfWidth, (y * 2f - 1f) * halfHeight, distance);
			return transform.position + transform.rotation * local;
		}
	}
}
