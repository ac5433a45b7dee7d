using System.Collections.Generic;
using System.IO;

using UnityEngine;

/// <summary>
/// Assets by key ("kind__name"). Each key is one bundle file, res/key + suffix, holding one asset of
/// that name: the copy downloaded into the persistent folder wins over the one shipped in
/// StreamingAssets. Bundles and assets stay loaded until Release.
/// </summary>
public static class PResMgr
{
    static Dictionary<string, AssetBundle> mBundles = new Dictionary<string, AssetBundle>();
    static Dictionary<string, Object> mAssets = new Dictionary<string, Object>();

    /// <summary>
    /// A new instance of the view or model each call.
    /// </summary>
    public static GameObject GetObj(string key)
    {
        GameObject prefab = GetAsset<GameObject>(key);
        if (prefab == null)
        {
            return null;
        }

        return Object.Instantiate(prefab) as GameObject;
    }

    public static PParticleCom GetParticleObj(string key)
    {
        GameObject obj = GetObj(key);
        if (obj == null)
        {
            return null;
        }

        return obj.DOAddComponentOnce<PParticleCom>();
    }

    public static TextAsset GetTxt(string key)
    {
        return GetAsset<TextAsset>(key);
    }

    public static AudioClip GetAudio(string key)
    {
        return GetAsset<AudioClip>(key);
    }

    /// <summary>
    /// Unloads every bundle and the assets taken from them.
    /// </summary>
    public static void Release()
    {
        foreach (AssetBundle bundle in mBundles.Values)
        {
            bundle.Unload(true);
        }
        mBundles.Clear();
        mAssets.Clear();
    }

    /// <summary>
    /// Deletes the downloaded copy of a bundle; the shipped one is used from then on.
    /// </summary>
    public static void RemoveAbFromLocal(string key)
    {
        AssetBundle bundle;
        if (mBundles.TryGetValue(key, out bundle))
        {
            bundle.Unload(true);
            mBundles.Remove(key);
            mAssets.Remove(key);
        }

        string path = Application.persistentDataPath + "/res/" + key + PSysConfig.GetIns.mResSuffix;
        if (File.Exists(path))
        {
            File.Delete(path);
        }
    }

    static T GetAsset<T>(string key) where T : Object
    {
        // A cached asset the engine has destroyed since compares equal to null and is loaded again.
        Object asset;
        if (mAssets.TryGetValue(key, out asset) && asset != null)
        {
            return asset as T;
        }

        AssetBundle bundle;
        if (!mBundles.TryGetValue(key, out bundle) || bundle == null)
        {
            string path = Application.persistentDataPath + "/res/" + key + PSysConfig.GetIns.mResSuffix;
            if (!File.Exists(path))
            {
                path = Application.streamingAssetsPath + "/res/" + key + PSysConfig.GetIns.mResSuffix;
            }

            bundle = AssetBundle.LoadFromFile(path);
            if (bundle == null)
            {
                Debuger.LogError("PResMgr: no bundle " + path);
                return null;
            }
            mBundles[key] = bundle;
        }

        T loaded = bundle.LoadAsset<T>(key);
        if (loaded == null)
        {
            Debuger.LogError("PResMgr: no " + typeof(T).Name + " " + key + " in its bundle");
            return null;
        }
        mAssets[key] = loaded;
        return loaded;
    }
}
