using UnityEngine;

/// <summary>
/// This script makes it possible for a camera to display only a portion of its normal viewport, leaving the rest transparent.
/// It does this by overriding the camera's rect based on the world coordinates of the specified corners.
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

    void Start()
    {
        mCam = camera;
        if (sourceCamera == null) sourceCamera = Camera.main;
    }

    void LateUpdate()
    {
        if (topLeft != null && bottomRight != null)
        {
            Vector3 bl = sourceCamera.WorldToScreenPoint(topLeft.position);
            Vector3 tr = sourceCamera.WorldToScreenPoint(bottomRight.position);
            // Normalized rect: y and height come from the bottom-right marker because screen y
            // grows upward. On a 1000×500 screen, markers at (100,400) and (600,150) give (0.1,
            // 0.3, 0.5, 0.5).
            Rect rect = new Rect(bl.x / Screen.width, tr.y / Screen.height, (tr.x - bl.x) / Screen.width, (bl.y - tr.y) / Screen.height);
            // Size scales with the height fraction, so a half-height viewport gets half of
            // fullSize.
            float size = fullSize * rect.height;
            if (rect != mCam.rect) mCam.rect = rect;
            if (mCam.orthographicSize != size) mCam.orthographicSize = size;
        }
    }
}
