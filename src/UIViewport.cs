using UnityEngine;

/// <summary>
/// This script can be attached to cameras that are used to draw background or -1 layers.
/// It will keep the specified camera in sync relative to the target cameras.
/// </summary>

[ExecuteInEditMode]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("NGUI/UI/Viewport Camera")]
public class UIViewport : MonoBehaviour
{
	public Camera sourceCamera;
	public Transform topLeft;
	public Transform bottomRight;
	public float fullSize = 1f;

	Camera mCam;

    // 멤버변수 설정
    void Start()
    {
        // 카메라 컴포넌트 할당
        mCam = GetComponent<Camera>();

        //원형카메라 설정이 되어있지 않으면
        if (sourceCamera == null)
        {
            // 주카메라 설정
            sourceCamera = Camera.main;
        }
    }

	/// <summary>
	/// LateUpdate reads the targets after they have moved in Update.
	/// </summary>
	void LateUpdate ()
	{
        //기준 오브젝트가 할당되어 있을때
		if (topLeft != null && bottomRight != null) 
        {
			// 지정된 오브젝트가 활성화되어 있을때
            if (topLeft.gameObject.activeInHierarchy) {
                
                // wold위치 카메라위치변환 gui기준
				Vector3 topLeftPos = sourceCamera.WorldToScreenPoint(topLeft.position);
				// Screen y grows upward, so bottomRight gives the lower edge. For example, topLeft
				// at (100,600) and bottomRight at (500,200) on a 1000x800 screen give a rect with
				// x 0.1, y 0.25, width 0.4 and height 0.5.
				Vector3 bottomRightPos = sourceCamera.WorldToScreenPoint(bottomRight.position);

                // top,left,width,height 할당
                Rect pixelRect = new Rect (topLeftPos.x / Screen.width, bottomRightPos.y / Screen.height, (bottomRightPos.x - topLeftPos.x) / Screen.width, (topLeftPos.y - bottomRightPos.y) / Screen.height);
				// The ortho size scales with the height fraction: fullSize 1 at half height gives
				// 0.5.
				float size = fullSize * pixelRect.height;
			
                //스크린 픽셀의 구역을 할당한다 스크린 픽셀
                if (pixelRect != mCam.rect) mCam.rect = pixelRect;
                
				if (mCam.orthographicSize != size) mCam.orthographicSize = size;
				mCam.enabled = true;
			} 
            // 비활성화
            else 
            {
				// Only topLeft's active state decides whether this camera draws.
				mCam.enabled = false;
			}
		}
	}
}
