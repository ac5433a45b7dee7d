using System.Collections;
using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// Kind of change of a bundle between the local resource list and the server's.
/// </summary>
public enum EResState
{
    update,
    add,
}

public enum EABLoadState
{
    None,
    LoadingABPack,
    Loaded,
}

/// <summary>
/// One bundle to fetch: its name (the key, without suffix) and size.
/// </summary>
public class SAbUpdateInfo
{
    public EResState states;
    public string strAssetName;
    public float iSizeKB;
}

/// <summary>
/// Resource server addresses.
/// </summary>
public static class PHttpMsg
{
    /// <summary>
    /// The resource server folder to use on try number count: PSysConfig's ResServerUrl lists
    /// mirrors separated by ';', taken in turn.
    /// </summary>
    public static string ResServerUrl(int count)
    {
        string[] urls = PSysConfig.GetIns.mResServerUrl.Split(';');
        return urls[count % urls.Length];
    }
}

/// <summary>
/// The version check of the resources. A resource list, reslist.txt, names the version and every
/// bundle:
///   version TAB major.minor.patch
///   name TAB sizeKB TAB hash        (one line per bundle; name = the key, without suffix)
/// The local list is res/reslist.txt in the persistent folder (written after each update), else the
/// one shipped in StreamingAssets. StartCheckBundle fetches the server's list and compares versions:
/// a new major version needs a new app (mNeedUpBundle, mIsTopVersionUp); a new minor version is a
/// data update that also asks for a fresh login (mIsTopVersionUp). StartCheckData then lists the
/// bundles that are new or changed (mUpdateAbList) and their size in KB. In local-resource mode
/// nothing comes from the server and nothing needs updating.
/// </summary>
public class PResUpdateMgr : PCompSingleTon<PResUpdateMgr>
{
    public string mResSuffix = ".ab";
    /// <summary>
    /// Version of the resources in use.
    /// </summary>
    public string mCurVersion = string.Empty;
    /// <summary>
    /// Which resource server mirror is in use (PHttpMsg.ResServerUrl); moves on when one fails.
    /// </summary>
    public int mQiniuCount;

    public bool mIsCheckingBundle;
    public bool mCheckBundleUpDone;
    public bool mNeedUpBundle;
    public bool mIsTopVersionUp;

    public bool mIsCheckingData;
    public bool mCheckDataUpDone;
    public bool mNeedUpData;

    // Sizes in KB.
    public float mNeedDownLoadSize;
    public float mHasDownLoadSize;
    public float mCurDownLoadSize;

    public List<SAbUpdateInfo> mUpdateAbList = new List<SAbUpdateInfo>();

    string mServerListText;

    public void Init()
    {
        mResSuffix = PSysConfig.GetIns.mResSuffix;
        mQiniuCount = 0;
        // Downloaded bundles are streamed into this folder.
        Directory.CreateDirectory(Application.persistentDataPath + "/res");
        string text = LoadLocalList();
        if (text != null)
        {
            mCurVersion = GetVersion(text);
        }
    }

    public void StartCheckBundle()
    {
        mIsCheckingBundle = true;
        mCheckBundleUpDone = false;
        mNeedUpBundle = false;
        mIsTopVersionUp = false;
        if (PSysConfig.GetIns.mUseLocalRes)
        {
            mCheckBundleUpDone = true;
            return;
        }

        StartCoroutine(FetchServerList());
    }

    IEnumerator FetchServerList()
    {
        int mirrors = PSysConfig.GetIns.mResServerUrl.Split(';').Length;
        for (int tries = 0; tries < mirrors; ++tries)
        {
            WWW www = new WWW(PHttpMsg.ResServerUrl(mQiniuCount) + "/reslist.txt?v=" + System.DateTime.Now.ToString("yyyyMMddHHmm"));
            yield return www;
            if (www.error == null)
            {
                mServerListText = www.text;
                www.Dispose();
                break;
            }

            Debuger.LogError("reslist: " + www.error);
            www.Dispose();
            mQiniuCount++;
        }

        // With no server list the game goes on with the resources it has.
        if (mServerListText != null)
        {
            int[] local = ParseVersion(mCurVersion);
            int[] server = ParseVersion(GetVersion(mServerListText));
            mNeedUpBundle = server[0] != local[0];
            mIsTopVersionUp = mNeedUpBundle || server[1] != local[1];
        }
        mCheckBundleUpDone = true;
    }

    public void StartCheckData()
    {
        mIsCheckingData = true;
        mUpdateAbList.Clear();
        mNeedDownLoadSize = 0;
        mHasDownLoadSize = 0;
        mCurDownLoadSize = 0;

        if (!PSysConfig.GetIns.mUseLocalRes && mServerListText != null)
        {
            Dictionary<string, string> localHash = new Dictionary<string, string>();
            string localText = LoadLocalList();
            if (localText != null)
            {
                foreach (string[] row in ParseRows(localText))
                {
                    localHash[row[0]] = row[2];
                }
            }

            foreach (string[] row in ParseRows(mServerListText))
            {
                string hash;
                bool known = localHash.TryGetValue(row[0], out hash);
                if (known && hash == row[2])
                {
                    continue;
                }

                SAbUpdateInfo info = new SAbUpdateInfo();
                info.states = known ? EResState.update : EResState.add;
                info.strAssetName = row[0];
                info.iSizeKB = float.Parse(row[1], System.Globalization.CultureInfo.InvariantCulture);
                mUpdateAbList.Add(info);
                mNeedDownLoadSize += info.iSizeKB;
            }
        }

        mNeedUpData = mUpdateAbList.Count > 0;
        mCheckDataUpDone = true;
    }

    /// <summary>
    /// After the download: the server's list becomes the local one.
    /// </summary>
    public void ReplaceServerReslistToLocal()
    {
        if (mServerListText == null)
        {
            return;
        }

        string dir = Application.persistentDataPath + "/res";
        if (!Directory.Exists(dir))
        {
            Directory.CreateDirectory(dir);
        }
        File.WriteAllText(dir + "/reslist.txt", mServerListText);
        mCurVersion = GetVersion(mServerListText);
    }

    /// <summary>
    /// The new app has to be installed from outside the game (there is no store on a desktop), so
    /// the game closes.
    /// </summary>
    public void BundleVersionUpdate()
    {
        Application.Quit();
    }

    string LoadLocalList()
    {
        string path = Application.persistentDataPath + "/res/reslist.txt";
        if (!File.Exists(path))
        {
            path = Application.streamingAssetsPath + "/res/reslist.txt";
        }
        if (!File.Exists(path))
        {
            return null;
        }

        return File.ReadAllText(path);
    }

    static string GetVersion(string listText)
    {
        string first = listText.Split('\n')[0].TrimEnd('\r');
        return first.Substring(first.IndexOf('\t') + 1);
    }

    static int[] ParseVersion(string version)
    {
        int[] parts = new int[3];
        string[] cells = version.Split('.');
        for (int i = 0; i < parts.Length && i < cells.Length; ++i)
        {
            int.TryParse(cells[i], out parts[i]);
        }

        return parts;
    }

    /// <summary>
    /// The bundle lines (name, sizeKB, hash), without the version line.
    /// </summary>
    static List<string[]> ParseRows(string listText)
    {
        List<string[]> rows = new List<string[]>();
        string[] lines = listText.Split('\n');
        for (int i = 1; i < lines.Length; ++i)
        {
            string line = lines[i].TrimEnd('\r');
            if (line.Length > 0)
            {
                rows.Add(line.Split('\t'));
            }
        }

        return rows;
    }
}
