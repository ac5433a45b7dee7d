using UnityEngine;

/// <summary>
/// Build settings shipped with the code in Resources/Table/SysConfig.txt, a text table (two header
/// rows, then name TAB value). The field defaults are the shipped values.
/// </summary>
public class PSysConfig
{
    static PSysConfig mIns;

    /// <summary>
    /// 1: tables and bundles come with the build (Resources, StreamingAssets); nothing is fetched
    /// from the resource server.
    /// </summary>
    public bool mUseLocalRes = true;
    /// <summary>
    /// Downloads at once, per server.
    /// </summary>
    public int mMaxURLCount = 4;
    /// <summary>
    /// Game units per real metre.
    /// </summary>
    public float mRealToGameRate = 1f;
    /// <summary>
    /// Resource server folder holding reslist.txt and the bundles; mirrors separated by ';'.
    /// </summary>
    public string mResServerUrl = "http://127.0.0.1:17480/res";
    public string mResSuffix = ".ab";

    public static PSysConfig GetIns
    {
        get
        {
            if (mIns == null)
            {
                mIns = new PSysConfig();
            }

            return mIns;
        }
    }

    public void Init()
    {
        TextAsset asset = Resources.Load("Table/SysConfig") as TextAsset;
        if (asset == null)
        {
            Debuger.LogError("Table/SysConfig not found");
            return;
        }

        string[][] rows = PCommon.LoadTable(asset.text);
        for (int i = 0; i < rows.Length; ++i)
        {
            switch (rows[i][0])
            {
                case "UseLocalRes":
                    mUseLocalRes = rows[i][1] == "1";
                    break;
                case "MaxURLCount":
                    mMaxURLCount = int.Parse(rows[i][1]);
                    break;
                case "RealToGameRate":
                    mRealToGameRate = float.Parse(rows[i][1], System.Globalization.CultureInfo.InvariantCulture);
                    break;
                case "ResServerUrl":
                    mResServerUrl = rows[i][1];
                    break;
                case "ResSuffix":
                    mResSuffix = rows[i][1];
                    break;
            }
        }
    }
}
