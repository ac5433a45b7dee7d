/*
 * Sizes a quad in front of mRealCamera so that it fills the view, and streams a back-facing device
 * camera onto the quad's material. Start and the three orientation reset methods share the same
 * sizing maths. They differ only in whether the height is scaled by the camera aspect and in the Z
 * rotation they set. CameraSwitch is the public entry point: it starts or stops the feed and tints
 * the material white or black.
 */
using UnityEngine;

public class CameraRealCtrl : MonoBehaviour
{
    public string CamDeviceName;
    private WebCamTexture webCameraTexture;
    public Camera mRealCamera;
    private Vector3 mFullScreenScale;
    private Material mMat;

    // Use this for initialization
    void Start()
    {
        transform.parent.localScale = Vector3.one;

        // The value computed here is half the visible height at the quad's local depth. With a 60°
        // field of view and z = 10, tan 30° ≈ 0.577 gives height ≈ 5.77 and width = height / 4 * 3
        // ≈ 4.33, so the scale becomes (11.55, 8.66, 1). Height goes into x and width into y, and
        // the rotation set by the reset methods decides how those axes land on screen.
        float halfFOVInRadian = mRealCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspect = mRealCamera.aspect;
        float height = transform.localPosition.z * Mathf.Tan(halfFOVInRadian);
        float width = height / 4 * 3;

        mFullScreenScale = new Vector3(height * 2.0f, width * 2.0f, 1.0f);
        gameObject.transform.localScale = mFullScreenScale;

        // Renderer.material gives this renderer its own material instance, which ShowCamera and
        // CameraSwitch later change.
        mMat = GetComponent<Renderer>().material;

        webCameraTexture = null;
        
    }

    private void ShowCamera()
    {
        if (webCameraTexture == null)
        {
            // The requested size uses integer division: Screen.height 1920 gives 720 by 960 at 30
            // fps.
            for (int i = 0; i < WebCamTexture.devices.Length; i++)
            {
                // Each back-facing device overwrites the previous pick, so the last one in the
                // list wins. If none exists, the texture stays null, mainTexture is set to null
                // and the next call searches again.
                if (!WebCamTexture.devices[i].isFrontFacing)//首先找背面摄像头 ，//如果是想要前置摄像头，就换成true
                {
                    //摄像机清晰度
                    webCameraTexture = new WebCamTexture(WebCamTexture.devices[i].name, Screen.height / 8 * 3, Screen.height / 2, 30);
                }

            }

            mMat.mainTexture = webCameraTexture;
        }

        if (webCameraTexture != null)
        {
            webCameraTexture.Play();
        }
    }

    private void HideCamera()
    {
        // Stop keeps the texture object, so a later ShowCamera just calls Play on it again without
        // a new device search.
        if (webCameraTexture == null) return;

        webCameraTexture.Stop();
    }

    public void ScenePortraitReset()
    {
        float halfFOVInRadian = mRealCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspect = mRealCamera.aspect;
        float height = transform.localPosition.z * Mathf.Tan(halfFOVInRadian);
        float width = height / 4 * 3;

        mFullScreenScale = new Vector3(height * 2.0f, width * 2.0f, 1.0f);
        gameObject.transform.localScale = mFullScreenScale;

        gameObject.transform.localEulerAngles = new Vector3(0, 0, 270);
    }

    public void SceneLandscapeRightReset()
    {
        float halfFOVInRadian = mRealCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspect = mRealCamera.aspect;
        float height = transform.localPosition.z * Mathf.Tan(halfFOVInRadian);
        // Landscape widens the extent by the camera aspect; for example, aspect 16/9 turns height
        // 5.77 into about 10.26 before the 4:3 width is derived.
        height *= aspect;
        float width = height / 4 * 3;

        mFullScreenScale = new Vector3(height * 2.0f, width * 2.0f, 1.0f);
        gameObject.transform.localScale = mFullScreenScale;

        gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
    }

    public void SceneLandscapeLeftReset()
    {
        float halfFOVInRadian = mRealCamera.fieldOfView * 0.5f * Mathf.Deg2Rad;
        float aspect = mRealCamera.aspect;
        float height = transform.localPosition.z * Mathf.Tan(halfFOVInRadian);
        height *= aspect;
        float width = height / 4 * 3;

        mFullScreenScale = new Vector3(height * 2.0f, width * 2.0f, 1.0f);
        gameObject.transform.localScale = mFullScreenScale;

        gameObject.transform.localEulerAngles = Vector3.zero;
    }

    public void CameraSwitch(bool isShowCamera)
    {
        if (isShowCamera)
        {
            ShowCamera();
            mMat.color = Color.white;
        }
        else
        {
            HideCamera();
            mMat.color = Color.black;
        }
    }
}
