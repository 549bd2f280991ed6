using UnityEngine;

/// <summary>
/// Restricts the camera's rendering to the part of the screen between the top-left and bottom-right
/// transforms, as seen by the source camera, and scales the orthographic size to match.
/// </summary>

[RequireComponent(typeof(Camera))]
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

	void Start ()
	{
		mCam = camera;
		if (sourceCamera == null) sourceCamera = Camera.main;
	}

	void LateUpdate ()
	{
		if (topLeft != null && bottomRight != null)
		{
			Vector3 tl = sourceCamera.WorldToScreenPoint(topLeft.position);
			Vector3 br = sourceCamera.WorldToScreenPoint(bottomRight.position);
			
			// Screen coordinates start at the bottom-left, so br.y is the bottom edge. On 800x600
			// with tl at (100,500) and br at (300,200), rect is (0.125, 0.333, 0.25, 0.5).
			Rect rect = new Rect(tl.x / Screen.width, br.y / Screen.height, (br.x - tl.x) / Screen.width, (tl.y - br.y) / Screen.height);

			// Keeps the orthographic size proportional to the viewport height: fullSize 1 at half
			// the screen height gives 0.5.
			float size = fullSize * rect.height;

			// Only change properties as necessary so as to not accidentally dirty the scene
			if (rect != mCam.rect) mCam.rect = rect;
			if (mCam.orthographicSize != size) mCam.orthographicSize = size;
		}
	}
}
