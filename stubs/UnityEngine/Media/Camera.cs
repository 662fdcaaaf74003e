// Stand-in for UnityEngine.Camera: draws nothing, but its projection math is real, since game logic reads it back.
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public int cullingMask { get; set; } = -1;
		public float depth { get; set; }
		public CameraClearFlags clearFlags { get; set; } = CameraClearFlags.Skybox;
		public Color backgroundColor { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);
		private float m_Aspect = -1f;

		// The camera that is drawing now; nothing draws here, so none.
		public static Camera current
		{
			get { return null; }
		}

		// The first enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				foreach (Camera cam in FindObjectsOfType<Camera>())
				{
					if (cam.isActiveAndEnabled && cam.gameObject.CompareTag("MainCamera"))
					{
						return cam;
					}
				}
				return null;
			}
		}

		public int pixelWidth
		{
			get { return (int)(TargetWidth() * rect.width); }
		}

		public int pixelHeight
		{
			get { return (int)(TargetHeight() * rect.height); }
		}

		public float aspect
		{
			get { return m_Aspect > 0f ? m_Aspect : (pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f); }
			set { m_Aspect = value; }
		}

		public Matrix4x4 worldToCameraMatrix
		{
			get { return Matrix4x4.Scale(new Vector3(1f, 1f, -1f)) * Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse; }
		}

		public void SetTargetBuffers(RenderBuffer colorBuffer, RenderBuffer depthBuffer)
		{
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 v = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float halfH = HalfHeightAt(v.z);
			float halfW = halfH * aspect;
			return new Vector3(0.5f + v.x / (2f * halfW), 0.5f + v.y / (2f * halfH), v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 vp = WorldToViewportPoint(position);
			return new Vector3(vp.x * pixelWidth + rect.x * TargetWidth(), vp.y * pixelHeight + rect.y * TargetHeight(), vp.z);
		}

		private Vector3 ViewportToWorldPoint(Vector3 position)
		{
			float halfH = HalfHeightAt(position.z);
			float halfW = halfH * aspect;
			Vector3 v = new Vector3((position.x - 0.5f) * 2f * halfW, (position.y - 0.5f) * 2f * halfH, position.z);
			return transform.position + transform.rotation * v;
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			Vector3 vp = ScreenToViewport(position);
			vp.z = nearClipPlane;
			Vector3 origin = ViewportToWorldPoint(vp);
			Vector3 dir = orthographic ? transform.rotation * Vector3.forward : (origin - transform.position).normalized;
			return new Ray(origin, dir);
		}

		private Vector3 ScreenToViewport(Vector3 position)
		{
			return new Vector3((position.x - rect.x * TargetWidth()) / pixelWidth, (position.y - rect.y * TargetHeight()) / pixelHeight, position.z);
		}

		// Half the height of the view at a distance along the view direction.
		private float HalfHeightAt(float distance)
		{
			return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
		}

		private int TargetWidth()
		{
			return targetTexture != null ? targetTexture.width : Screen.width;
		}

		private int TargetHeight()
		{
			return targetTexture != null ? targetTexture.height : Screen.height;
		}
	}
}
