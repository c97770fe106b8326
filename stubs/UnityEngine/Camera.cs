// Stand-in for Unity's UnityEngine.Camera and Canvas. Nothing is drawn: a camera is an
// orthographic 2D view (100 pixels per unit on the 1280x720 screen) used only for the point
// conversions src asks for. Camera.main is the first active camera tagged "MainCamera"; if
// there is none, one is made on demand ("Main Camera", kept across scene loads).
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		const float OrthographicSize = 3.6f;

		[SerializeField] Rect m_NormalizedViewPortRect = new Rect(0f, 0f, 1f, 1f);
		[SerializeField] Color m_BackGroundColor = new Color(0.19f, 0.3f, 0.47f, 0f);
		[SerializeField] CameraClearFlags m_ClearFlags = CameraClearFlags.Skybox;
		[SerializeField] int m_CullingMask = -1;
		[SerializeField] float m_Depth;
		[SerializeField] float m_FieldOfView = 60f;
		[SerializeField] float m_NearClipPlane = 0.3f;
		[SerializeField] float m_FarClipPlane = 1000f;
		[SerializeField] RenderingPath m_RenderingPath = RenderingPath.UsePlayerSettings;
		[SerializeField] bool m_OcclusionCulling = true;
		DepthTextureMode m_DepthTextureMode;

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
				GameObject go = new GameObject("Main Camera");
				go.tag = "MainCamera";
				go.transform.position = new Vector3(0f, 0f, -10f);
				DontDestroyOnLoad(go);
				return go.AddComponent<Camera>();
			}
		}

		/// <summary>The viewport on the screen, in 0..1 of the screen.</summary>
		public Rect rect { get { return m_NormalizedViewPortRect; } set { m_NormalizedViewPortRect = value; } }

		public Rect pixelRect
		{
			get
			{
				Rect r = m_NormalizedViewPortRect;
				return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height);
			}
		}

		public float aspect
		{
			get
			{
				Rect p = pixelRect;
				return p.height == 0f ? 0f : p.width / p.height;
			}
		}

		public Color backgroundColor { get { return m_BackGroundColor; } set { m_BackGroundColor = value; } }
		public CameraClearFlags clearFlags { get { return m_ClearFlags; } set { m_ClearFlags = value; } }
		public int cullingMask { get { return m_CullingMask; } set { m_CullingMask = value; } }
		public float depth { get { return m_Depth; } set { m_Depth = value; } }
		public DepthTextureMode depthTextureMode { get { return m_DepthTextureMode; } set { m_DepthTextureMode = value; } }
		public float fieldOfView { get { return m_FieldOfView; } set { m_FieldOfView = value; } }
		public float nearClipPlane { get { return m_NearClipPlane; } set { m_NearClipPlane = value; } }
		public float farClipPlane { get { return m_FarClipPlane; } set { m_FarClipPlane = value; } }
		public RenderingPath renderingPath { get { return m_RenderingPath; } set { m_RenderingPath = value; } }
		public bool useOcclusionCulling { get { return m_OcclusionCulling; } set { m_OcclusionCulling = value; } }

		/// <summary>The aspect always follows the viewport here, so there is nothing to reset.</summary>
		public void ResetAspect() { }

		/// <summary>World units per screen pixel.</summary>
		float UnitsPerPixel
		{
			get
			{
				float h = pixelRect.height;
				return h == 0f ? 0f : 2f * OrthographicSize / h;
			}
		}

		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			Vector3 eye = transform.position;
			float k = UnitsPerPixel;
			return new Vector3(eye.x + (position.x - (p.x + p.width / 2f)) * k,
				eye.y + (position.y - (p.y + p.height / 2f)) * k,
				eye.z + position.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Rect p = pixelRect;
			Vector3 eye = transform.position;
			float k = UnitsPerPixel;
			if (k == 0f) return Vector3.zero;
			return new Vector3(p.x + p.width / 2f + (position.x - eye.x) / k,
				p.y + p.height / 2f + (position.y - eye.y) / k,
				position.z - eye.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Rect p = pixelRect;
			return ScreenToWorldPoint(new Vector3(p.x + position.x * p.width, p.y + position.y * p.height, position.z));
		}

		/// <summary>A ray straight into the screen (+z) from the point on the near plane.</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, m_NearClipPlane)), new Vector3(0f, 0f, 1f));
		}
	}

	public sealed class Canvas : Behaviour
	{
		[SerializeField] float m_ScaleFactor = 1f;
		[SerializeField] int m_SortingOrder;
		[SerializeField] Camera m_Camera;

		public float scaleFactor { get { return m_ScaleFactor; } set { m_ScaleFactor = value; } }
		public int sortingOrder { get { return m_SortingOrder; } set { m_SortingOrder = value; } }
		public Camera worldCamera { get { return m_Camera; } set { m_Camera = value; } }
	}
}
