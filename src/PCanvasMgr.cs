using System;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Design resolution of the UI: portrait, and landscape for the AR screen.
/// </summary>
public static class PScreenSet
{
    public static Vector2 ScreenSize = new Vector2(720, 1280);
    public static Vector2 ScreenSizeLand = new Vector2(1280, 720);
}

/// <summary>
/// The UI canvas: the scene object "Canvas" (made if the scene has none) with one child per
/// EUIlayer, in the enum's order, so a later layer draws over an earlier one. Windows are parented
/// under their layer. The layers up to UI_Layer_0 hold the full-screen game screens (AR, map, fortress
/// copy) and the loading screens, whose empty parts let a touch through to the scene; a window shown
/// on a higher layer covers the scene.
/// </summary>
public class PCanvasMgr
{
    static PCanvasMgr mIns;

    /// <summary>
    /// The canvas size in design units: PScreenSet.ScreenSize, or ScreenSizeLand after
    /// SceneLandscapeReset.
    /// </summary>
    public Vector2 mScreenSize = PScreenSet.ScreenSize;

    GameObject mCanvas;
    List<EUIlayer> mLayerOrder = new List<EUIlayer>();
    Dictionary<EUIlayer, Transform> mLayers = new Dictionary<EUIlayer, Transform>();
    bool mUIInputEnable = true;

    public static PCanvasMgr GetIns
    {
        get
        {
            if (mIns == null || mIns.mCanvas == null)
            {
                mIns = new PCanvasMgr();
                mIns.Init();
            }

            return mIns;
        }
    }

    void Init()
    {
        mCanvas = GameObject.Find("Canvas");
        if (mCanvas == null)
        {
            mCanvas = new GameObject("Canvas");
        }

        foreach (EUIlayer layer in Enum.GetValues(typeof(EUIlayer)))
        {
            if (mLayers.ContainsKey(layer))
            {
                continue;
            }

            GameObject obj = new GameObject(layer.ToString());
            obj.transform.SetParent(mCanvas.transform, false);
            mLayers[layer] = obj.transform;
            mLayerOrder.Add(layer);
        }
    }

    /// <summary>
    /// The top layer showing a window over the scene, or Hide when the scene is uncovered.
    /// </summary>
    public EUIlayer mCurEnableLayer
    {
        get
        {
            for (int i = mLayerOrder.Count - 1; i >= 0 && mLayerOrder[i] > EUIlayer.UI_Layer_0; --i)
            {
                Transform layer = mLayers[mLayerOrder[i]];
                for (int c = 0; c < layer.childCount; ++c)
                {
                    PUIBase ui = layer.GetChild(c).GetComponent<PUIBase>();
                    if (ui != null && ui.IsShow)
                    {
                        return mLayerOrder[i];
                    }
                }
            }

            return EUIlayer.Hide;
        }
    }

    public void AddUI(GameObject obj)
    {
        AddUI(obj, EUIlayer.UI);
    }

    public void AddUI(GameObject obj, EUIlayer layer)
    {
        obj.transform.SetParent(mLayers[layer], false);
    }

    /// <summary>
    /// Whether a touch now lands on the UI rather than the scene: while UI input is disabled (the
    /// screen is blocked) or while a window covers the scene.
    /// </summary>
    public bool CheckGuiRaycastObjects()
    {
        return !mUIInputEnable || mCurEnableLayer != EUIlayer.Hide;
    }

    public void EnableUIInput()
    {
        mUIInputEnable = true;
    }

    /// <summary>
    /// Blocks the screen, e.g. while an entry animation plays.
    /// </summary>
    public void DisableUIInput()
    {
        mUIInputEnable = false;
    }

    public void ScenePortraitReset()
    {
        mScreenSize = PScreenSet.ScreenSize;
    }

    public void SceneLandscapeReset()
    {
        mScreenSize = PScreenSet.ScreenSizeLand;
    }
}

/// <summary>
/// The world-space UI: blood bars, tips and markers over the 3D scene, under one root at the world
/// origin. Objects keep the world position their owners give them; the scale turns UI pixels into
/// world units. Markers draw first, then blood bars, then the other UI.
/// </summary>
public class PCanvas3DMgr : PCompSingleTon<PCanvas3DMgr>
{
    Transform mObjRoot;
    Transform mBloodRoot;
    Transform mUIRoot;

    protected override void AwakeCallback()
    {
        mObjRoot = CreateRoot("Obj");
        mBloodRoot = CreateRoot("Blood");
        mUIRoot = CreateRoot("UI");
    }

    Transform CreateRoot(string name)
    {
        GameObject obj = new GameObject(name);
        obj.transform.SetParent(transform, false);
        return obj.transform;
    }

    public void AddUI(GameObject obj, float scale)
    {
        Add(obj, mUIRoot, scale);
    }

    public void AddUIBlood(GameObject obj, float scale)
    {
        Add(obj, mBloodRoot, scale);
    }

    public void AddUIObj(GameObject obj, float scale)
    {
        Add(obj, mObjRoot, scale);
    }

    void Add(GameObject obj, Transform root, float scale)
    {
        obj.transform.SetParent(root, false);
        obj.transform.localScale = Vector3.one * scale;
    }
}

/// <summary>
/// Where north is. There is no compass here: north is the world's +z, so the camera's turn
/// (VCamera3D) and the compass heading (AMainCompass) stay zero.
/// </summary>
public class PNorthAxisMgr
{
    static PNorthAxisMgr mIns;

    public Vector3 VCamera3D = Vector3.zero;
    public float AMainCompass;

    public static PNorthAxisMgr GetIns
    {
        get
        {
            if (mIns == null)
            {
                mIns = new PNorthAxisMgr();
            }

            return mIns;
        }
    }
}

/// <summary>
/// The device attitude for the AR camera: the child mGyoObj turns as the device does. Without a
/// gyroscope (a desktop) it keeps the identity rotation.
/// </summary>
public class PRealGyro : MonoBehaviour
{
    public static PRealGyro Ins;

    public GameObject mGyoObj;

    void Awake()
    {
        Ins = this;
        mGyoObj = new GameObject("GyoObj");
        mGyoObj.transform.SetParent(transform, false);
    }
}
