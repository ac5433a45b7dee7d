/*
 * Runs a camera capture screen. It builds its UI from a prefab, streams a device camera onto a
 * plane's material, and lets the user size a square crop frame by pinch or mouse wheel. The
 * shutter copies the centred square of the live frame into a preview sprite, back hides the
 * preview, and confirm rotates the picture, writes it as a JPG under the persistent data path,
 * raises OnTakePhotoDone and closes. The crop size is kept in mCoverImage.sizeDelta and mTakeRate:
 * LateUpdate and ShowCamera write them and StartPhoto reads them. mUsingFront selects both the
 * device and the flips and rotations applied to it.
 */
using System.IO;
using UnityEngine;
using UnityEngine.UI;
public class UI_AndroidTakePhoto : PCompSingleTon<UI_AndroidTakePhoto>
{
    GameObject mUIRoot;
    
    public string CamDeviceName;

    public GameObject mPlane;
    public Material mMat;
    public RectTransform mCoverImage;

    public Image mConfirmImage;
    public RectTransform mConfirmFrameImage;

    WebCamTexture webCameraTexture;
    Texture2D webTex;

    private float mUISize;
    private float mMaxUISize = 700;
    private float mMinUISize = 400;

    private float mDefaultUISize = 700;

    private bool mUsingFront = false;
    GameObject mConfirmPanel;
    public Button mShutter;
    public Button mSwitchBtn;

    /// <summary>
    /// 照片确认按钮 上传
    /// </summary>
    public Button mConfirmBtn;
    public Button mBackBtn;
    public Button mCloseBtn;

    public PAction OnTakePhotoDone;

    /// <summary>
    /// Builds the UI from the prefab, finds each part by child name and wires the buttons. The
    /// plane and preview are turned -90 degrees for the back camera, which is the starting state
    /// because mUsingFront begins false.
    /// </summary>
    protected override void AwakeCallback()
    {
        Object UIPrefab = Resources.Load("TestUI/CameraTakPhoto");

        mUIRoot = Object.Instantiate(UIPrefab) as GameObject;
        mUIRoot.name = UIPrefab.name;

        mUIRoot.transform.SetParent(transform, false);
        mPlane = PGetChild(mUIRoot, "AndroidTakePhoto");
        mMat = mPlane.GetComponent<Renderer>().material;

        mCoverImage = PGetChild(mUIRoot, "nei_kuang01").GetComponent<RectTransform>();

        mConfirmImage = PGetChild(mUIRoot, "ConfirmImage").GetComponent<Image>();

        mShutter = PGetChild(mUIRoot, "Button_pz").GetComponent<Button>();
        mSwitchBtn = PGetChild(mUIRoot, "Button_xuanz").GetComponent<Button>();
        mConfirmBtn = PGetChild(mUIRoot, "Button_queren").GetComponent<Button>();
        mBackBtn = PGetChild(mUIRoot, "Button_fanhui").GetComponent<Button>();
        mCloseBtn = PGetChild(mUIRoot, "Button_Close").GetComponent<Button>();
        mConfirmPanel = PGetChild(mUIRoot, "queren");
        mConfirmFrameImage = PGetChild(mConfirmPanel, "nei_kuang").GetComponent<RectTransform>();

        mPlane.transform.localEulerAngles = new Vector3( 0, 0, -90);
        mConfirmImage.transform.localEulerAngles = new Vector3(0, 0, -90);
        mShutter.onClick.AddListener(TakePhoto);
        mSwitchBtn.onClick.AddListener(SwitchPhoto);
        mConfirmBtn.onClick.AddListener(ConfirmPhoto);
        mBackBtn.onClick.AddListener(ReTakePhoto);
        mCloseBtn.onClick.AddListener(CloseUI);
    }
    protected override void OnActiveComp()
    {
        ShowCamera();
    }
    /// <summary>
    /// Creates a camera texture only when none exists, so after HideCamera or CloseUI a fresh
    /// device is chosen; otherwise the existing texture is just played again.
    /// </summary>
    void ShowCamera()
    {
        if (webCameraTexture == null)
        {
            if (Application.platform == RuntimePlatform.Android)
            {
                // There is no break, so the last device whose facing matches mUsingFront wins; if
                // none matches, the texture stays null and nothing plays.
                for (int i = 0; i < WebCamTexture.devices.Length; i++)
                {
                    if (mUsingFront)
                    {
                        if (WebCamTexture.devices[i].isFrontFacing)
                        {
                            webCameraTexture = new WebCamTexture(WebCamTexture.devices[i].name, 1440, 1080, 15);
                        }
                    }
                    else
                    {
                        if (!WebCamTexture.devices[i].isFrontFacing)
                        {
                            webCameraTexture =
                                new WebCamTexture(WebCamTexture.devices[i].name, 1440, 1080, 15);
                        }
                    }
                }
            }
            else
            {
                WebCamDevice[] devices = WebCamTexture.devices;
                if (devices.Length > 0)
                {
                    CamDeviceName = devices[0].name;
                    GGUIBugLog.Log(CamDeviceName);
                    webCameraTexture = new WebCamTexture(CamDeviceName, 1280,
                                960,
                                30);
                }
                else
                {
                    webCameraTexture = null;
                }
            }
            mMat.mainTexture = webCameraTexture;
        }

        if (webCameraTexture != null)
        {
            webCameraTexture.Play();
            GGUIBugLog.Log("Play");
            // Each start resets the crop frame to full size, so mTakeRate becomes 700 / 700 = 1
            // and the crop spans the whole frame height.
            mCoverImage.sizeDelta = new Vector2(mDefaultUISize, mDefaultUISize);
            mTakeRate = mDefaultUISize / mMaxUISize;
        }
    }

    /// <summary>
    /// Stops and drops the texture so that the next ShowCamera opens a device again; SwitchPhoto
    /// relies on this to change cameras.
    /// </summary>
    void HideCamera()
    {
        if (webCameraTexture == null)
            return;
        webCameraTexture.Stop();
        webCameraTexture = null;
    }

    /// <summary>
    /// Sizes the preview to the current crop frame, with its border 10% larger, then captures and
    /// shows the confirm panel while the camera keeps running underneath.
    /// </summary>
    public void TakePhoto()
    {
        mConfirmImage.rectTransform.sizeDelta = mCoverImage.sizeDelta;
        mConfirmFrameImage.sizeDelta = mCoverImage.sizeDelta * 1.1f;
        StartPhoto();
        mConfirmPanel.SetActive(true);
    }
    /// <summary>
    /// Fraction of the camera frame height used as the side of the square crop. Whenever the frame
    /// is resized or the camera starts, it is overwritten with size / 700, so it ranges from about
    /// 0.571 to 1.
    /// </summary>
    private float mTakeRate = 0.61f;
    void StartPhoto()
    {
      // Square crop centred on the frame. Example: a 1280x960 frame with the crop frame at 400
      // gives mTakeRate 0.571 and a side of 548, with offsets l = 640 - 274 = 366 and j = 480 -
      // 274 = 206.
      webTex = new Texture2D((int)(webCameraTexture.height * mTakeRate), (int)(webCameraTexture.height * mTakeRate));

        GGUIBugLog.Log(webCameraTexture.width + ":" + webCameraTexture.height);
        GGUIBugLog.Log(webTex.width + ":" + webTex.height);

        int l = webCameraTexture.width / 2 - webTex.width / 2;
        int j = webCameraTexture.height / 2 - webTex.height / 2;

        // The front camera reads rows in reverse order, which flips the crop vertically; the back
        // camera copies it unchanged.
        if (mUsingFront)
        {
            for (int i = 0; i < webTex.width; i++)
            {
                for (int k = 0; k < webTex.height; k++)
                {
                    webTex.SetPixel(i, k, webCameraTexture.GetPixel(i + l, (webTex.height - k) + j));

                }

            }
        }
        else
        {
            for (int i = 0; i < webTex.width; i++)
            {
                for (int k = 0; k < webTex.height; k++)
                {
                    webTex.SetPixel(i, k, webCameraTexture.GetPixel(i + l, k + j));

                }

            }
        }
       
        // Apply uploads the SetPixel changes; without it the sprite would show the texture's old
        // contents.
        webTex.Apply();
        mConfirmImage.enabled = true;
        mConfirmImage.sprite = Sprite.Create(webTex, new Rect(0, 0, webTex.width, webTex.height), Vector2.zero);
    }

    /// <summary>
    /// Going back to the rear camera always happens, but going to the front happens only if a
    /// front-facing device exists; otherwise nothing changes. Each switch stops the current texture
    /// so that ShowCamera opens the other device.
    /// </summary>
    void SwitchPhoto()
    {
        if (mUsingFront)
        {
            mUsingFront = false;
            HideCamera();
            mPlane.transform.localEulerAngles = new Vector3(0, 0, -90);
            mPlane.transform.localScale = new Vector3(4, 3, 1f);
            mConfirmImage.transform.localEulerAngles = new Vector3(0, 0, -90);
            ShowCamera();
        } else
        {
            for (int i = 0; i < WebCamTexture.devices.Length; i++)
            {
                Debug.Log(i.ToString() + ":" + WebCamTexture.devices[i].name);

                if (WebCamTexture.devices[i].isFrontFacing)
                {
                    mUsingFront = true;
                    HideCamera();
                    mPlane.transform.localEulerAngles = new Vector3(0, 0, 90);
                    // The negative y scale mirrors the front camera image, and the plane is turned
                    // +90 instead of -90.
                    mPlane.transform.localScale = new Vector3(4, -3, 1f);
                    mConfirmImage.transform.localEulerAngles = new Vector3(0, 0, 90);
                    ShowCamera();
                    break;
                }

            }
        }
    }

    /// <summary>
    /// Pinch state for LateUpdate: the two finger ids, their touches, their previous positions and
    /// the distance between them.
    /// </summary>
    private int mDoubleTouchIdA;
    private int mDoubleTouchIdB;
    private Touch mTouchInfoA;
    private Touch mTouchInfoB;
    private Vector2 mTouchScroll1;
    private Vector2 mTouchScroll2;

    private float scrollDis;
    public float ScrollRate = 0.3f;
    /// <summary>
    /// Zero means no pinch is in progress, so the next moved frame takes its distance as the
    /// baseline and that first step changes nothing.
    /// </summary>
    private float scrollDisLast = 0;
    /// <summary>
    /// Stops and releases the camera, hides the confirm panel, disables the component and unloads
    /// unreferenced assets; a later activation opens a new texture through ShowCamera.
    /// </summary>
    void CloseUI()
    {
        if (webCameraTexture != null)
        {
            webCameraTexture.Stop();
        }

        webCameraTexture = null;
        mConfirmPanel.SetActive(false);
        DisableComp();
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// The rotations below swap x and y, which works because StartPhoto always makes webTex square.
    /// </summary>
    void ConfirmPhoto()
    {

        if (Application.platform == RuntimePlatform.Android)
        {
            if (mUsingFront)
            {
                // Front camera: new pixel (i, j) is read from (j, width - i), a quarter turn the
                // opposite way to the back camera's.
                Texture2D webTexRotated = new Texture2D(webTex.width, webTex.height);
                for (int i = 0; i < webTexRotated.width; i++)
                {
                    for (int j = 0; j < webTexRotated.height; j++)
                    {
                        webTexRotated.SetPixel(i, j, webTex.GetPixel(j, (webTexRotated.width - i)));

                    }

                }
                File.WriteAllBytes(Application.persistentDataPath + "/photocapture.jpg", webTexRotated.EncodeToJPG());
            }
            else
            {

                // Back camera: new pixel (i, j) is read from (height - j, i).
                Texture2D webTexRotated = new Texture2D(webTex.width, webTex.height);
                for (int i = 0; i < webTexRotated.width; i++)
                {
                    for (int j = 0; j < webTexRotated.height; j++)
                    {
                        webTexRotated.SetPixel(i, j, webTex.GetPixel((webTexRotated.height - j), i));

                    }

                }
                File.WriteAllBytes(Application.persistentDataPath + "/photocapture.jpg", webTexRotated.EncodeToJPG());

            }
        }
        else
        {

            // Off Android, both the unrotated image (photocapture.jpg) and a rotated copy
            // (photocapturet.jpg) are written.
            File.WriteAllBytes(Application.persistentDataPath + "/photocapture.jpg", webTex.EncodeToJPG());

            Texture2D webTexRotated = new Texture2D(webTex.width, webTex.height);
            for (int i = 0; i < webTexRotated.width; i++)
            {
                for (int j = 0; j < webTexRotated.height; j++)
                {
                    webTexRotated.SetPixel(i, j, webTex.GetPixel((webTexRotated.height - j), i));

                }

            }
            File.WriteAllBytes(Application.persistentDataPath + "/photocapturet.jpg", webTexRotated.EncodeToJPG());

        }

        if (OnTakePhotoDone != null)
        {
            OnTakePhotoDone.Invoke();
        }
        CloseUI();
    }

    /// <summary>
    /// Only hides the confirm panel. The camera was never stopped, so the live view continues and
    /// the shutter can be pressed again.
    /// </summary>
    void ReTakePhoto()
    {
        mConfirmPanel.SetActive(false);

    }

    /// <summary>
    /// On Android and iOS a two-finger pinch resizes the crop frame; on other platforms the mouse
    /// wheel does.
    /// </summary>
    void LateUpdate()
    {
        if (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer)
        {
            if (Input.touchCount == 2)
            {
                mDoubleTouchIdA = Input.GetTouch(0).fingerId;
                mDoubleTouchIdB = Input.GetTouch(1).fingerId;
                if (GetTouchInfo(mDoubleTouchIdA, ref mTouchInfoA) && GetTouchInfo(mDoubleTouchIdB, ref mTouchInfoB))
                {
                    if (mTouchInfoA.phase == TouchPhase.Moved && mTouchInfoB.phase == TouchPhase.Moved)
                    {
                        // These are the positions before this frame's movement, so scrollDis is
                        // the distance between the fingers in the previous frame.
                        mTouchScroll1 = mTouchInfoA.position - mTouchInfoA.deltaPosition;
                        mTouchScroll2 = mTouchInfoB.position - mTouchInfoB.deltaPosition;
                        scrollDis = Vector2.Distance(mTouchScroll1, mTouchScroll2);
                        if (scrollDisLast == 0)
                            scrollDisLast = scrollDis;
                        // Example: the distance grows from 200 to 250, so change = 50 * 0.3 = 15
                        // and a 600 frame becomes 615, giving mTakeRate 615 / 700 ≈ 0.879.
                        float change = (scrollDis - scrollDisLast) * ScrollRate;

                        // The clamp to 400–700 keeps the crop within the full frame height.
                        mUISize = Mathf.Clamp(mCoverImage.sizeDelta.x + change, mMinUISize, mMaxUISize);
                        mCoverImage.sizeDelta = new Vector2(mUISize, mUISize);
                        mTakeRate = mCoverImage.sizeDelta.x / mMaxUISize;

                        scrollDisLast = scrollDis;

                    }
                    if (mTouchInfoA.phase == TouchPhase.Ended || mTouchInfoB.phase == TouchPhase.Ended)
                    {
                        scrollDisLast = 0;
                    }
                }

            }
            else
            {
                // Any touch count other than two ends the pinch.
                scrollDisLast = 0;
            }


        }
        else
        {
            // A wheel axis of 0.1 adds 1 to the frame side, within the same 400–700 clamp.
            scrollDis = Input.GetAxis("Mouse ScrollWheel") * 10;
            mUISize = Mathf.Clamp(mCoverImage.sizeDelta.x + scrollDis, mMinUISize, mMaxUISize);
            mCoverImage.sizeDelta = new Vector2(mUISize, mUISize);
            mTakeRate = mCoverImage.sizeDelta.x / mMaxUISize;

        }
    }
    /// <summary>
    /// Finds the current touch with the given finger id; when that finger is gone it returns false
    /// and leaves info untouched.
    /// </summary>
    private bool GetTouchInfo(int fingerId, ref Touch info)
    {
        int t_Count = Input.touchCount;
        for (int i = 0; i < t_Count; ++i)
        {
            if (Input.touches[i].fingerId == fingerId)
            {
                info = Input.touches[i];
                return true;
            }
        }
        return false;
    }
}
