/*
 * Keeps the main camera and its child cameras at a fixed aspect ratio by shrinking their viewport
 * rects to a centered pillarbox or letterbox, with a solid-color camera filling the bars behind
 * them. Awake finds the cameras, Start fits the rects once, and Update refits whenever the main
 * camera's aspect drifts from the target.
 */
using UnityEngine;

public class CameraAspectFixer : MonoBehaviour
{
	[SerializeField]
	private Vector2 aspect = new Vector2(16f, 9f);
	[SerializeField]
	private Color backFillColor = Color.black;
	
	private float aspectRate;
	private Camera mainCamera;
	private Camera[] subCameras;
	private Camera backfillCamera;
	
	private void Awake()
	{
		mainCamera = Camera.main;
		subCameras = mainCamera.GetComponentsInChildren<Camera>();
	}
	
	private void Start()
	{
		aspectRate = aspect.x / aspect.y;		
		UpdateScreenRate();
		CrateBackFillCamera();
	}
	
	private void CrateBackFillCamera()
	{
		if (backfillCamera != null)
			return;

		GameObject camObj = new GameObject("BackFillCamera");
		
		backfillCamera = camObj.AddComponent<Camera>();
		// Depth -99 draws this camera first. With cullingMask 0 it renders no objects and only
		// clears to backFillColor.
		backfillCamera.depth = -99;
		backfillCamera.fieldOfView = 1.0f;
		backfillCamera.farClipPlane = 1.1f;
		backfillCamera.nearClipPlane = 1.0f;
		backfillCamera.cullingMask = 0;
		backfillCamera.depthTextureMode = DepthTextureMode.None;
		backfillCamera.backgroundColor = backFillColor;
		backfillCamera.renderingPath = RenderingPath.VertexLit;
		backfillCamera.clearFlags = CameraClearFlags.SolidColor;
		backfillCamera.useOcclusionCulling = false;
		
		backfillCamera.transform.parent = transform;
		
	}
	
	private void Update()
	{
		if (mainCamera == null)
		{
			// The cameras are looked up again when the main camera is gone, and fitting waits
			// until the next frame.
			mainCamera = Camera.main;
			subCameras = null;
			if (mainCamera != null)
			{
				subCameras = mainCamera.GetComponentsInChildren<Camera>();
			}
			return;
		}
		
		// True means the aspect already matches, so the refit is skipped. The check uses exact
		// float equality.
		if (IsChangeAspect())
			return;
		
		UpdateScreenRate();
		
		// ResetAspect makes each camera's aspect follow its new rect again.
		mainCamera.ResetAspect();
		if (subCameras != null)
		{
			foreach (Camera cam in subCameras)
			{
				cam.ResetAspect();
			}
		}
	}	
	
	private void UpdateScreenRate()
	{
		float screenRate = aspect.y / aspect.x;
		float screenNowRate = (float)Screen.height / (float)Screen.width;
		
		if (screenRate > screenNowRate)
		{
				// A wider screen gets a pillarbox. At 16:9 on 2560x1080, 0.421875/0.5625 gives val
				// 0.75, so the rect is x 0.125 and width 0.75.
				float val = screenNowRate / screenRate;
				mainCamera.rect = new Rect((1 - val) * 0.5f, 0, val, 1);
				if (subCameras != null)
				{
					foreach (Camera cam in subCameras)
					{
						cam.rect = mainCamera.rect;
					}
				}
		}
		else
		{
			//long
			float val =screenRate / screenNowRate;
				mainCamera.rect = new Rect(0, (1 - val) * 0.5f, 1, val);
				if (subCameras != null)
				{
					foreach (Camera cam in subCameras)
					{
						cam.rect = mainCamera.rect;
					}
				}			
		}
	}
	
	private bool IsChangeAspect()
	{
		return mainCamera.aspect == aspectRate;
	}
}
