/*
 * Keeps an on-disk JPEG cache for two image groups, fortress (f) and player (p), each with its own
 * folder and a tab-separated index file of id, name and version. StartInitImage must run first: it
 * loads both index files into the in-memory lists and then sets mIsInitDone, or it creates new
 * index files when none exist. Lookups and checks read only those lists plus a file-existence
 * test. Saves write the image under the hash of its name, then either append one index line or,
 * for the Change methods, replace the entry and rewrite the whole index.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
public class PhotoCacheCtrl : PCompSingleTon<PhotoCacheCtrl>
{
    /// <summary>
    /// In-memory copies of the index files. LoadIndexFile fills them, the Save methods append to
    /// them and the Change methods edit them, so they match the files only while every write goes
    /// through this class.
    /// </summary>
    private List<stPhotoCacheIndex> mPhotoChacheIndex_f;
    private List<stPhotoCacheIndex> mPhotoChacheIndex_p;
    /// <summary>
    /// Folder and index paths are built when the component is created. AwakeCallback creates the
    /// folders, and the index files sit inside them.
    /// </summary>
    private string fimagepath = Application.persistentDataPath+"/ImageCache/ImageCache_f/";
	private string fimageindexpath = Application.persistentDataPath+"/ImageCache/ImageCache_f/Indexfile_f";
    private string pimagepath = Application.persistentDataPath + "/ImageCache/ImageCache_p/";
    private string pimageindexpath = Application.persistentDataPath + "/ImageCache/ImageCache_p/Indexfile_p";
    /// <summary>
    /// Prefix that turns a local path into a file URL for the Get...ImageUrl results.
    /// </summary>
    private string pathhead = "file:///";
	public bool mIsInitDone;
    private Texture2D	mTempTexture2D_f;
    private Sprite		mTempSprite_f;
    private Texture2D mTempTexture2D_p;
    private Sprite mTempSprite_p;
    protected override void	AwakeCallback()
    {
        mPhotoChacheIndex_f = new List<stPhotoCacheIndex>();
        mPhotoChacheIndex_p = new List<stPhotoCacheIndex>();
        if (!Directory.Exists(fimagepath))
        {
            Directory.CreateDirectory(fimagepath);
        }
        if (!Directory.Exists(pimagepath))
        {
            Directory.CreateDirectory(pimagepath);
        }
        // Stays false until LoadIndexFile finishes; lookups before then see empty lists and return
        // an empty string or false.
        mIsInitDone = false;
    }

	public void StartInitImage()
	{
		StartCoroutine(LoadIndexFile());
	}

    IEnumerator LoadIndexFile()
    {
        if (File.Exists(this.fimageindexpath))
        {
            // Each row of the loaded table is read as id, file name and version from columns 0, 1
            // and 2.
            string[][] data = PCommon.LoadTable(File.ReadAllText(fimageindexpath));
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    stPhotoCacheIndex item = new stPhotoCacheIndex();
                    item.id = data[i][0].ToInt();
                    item.filename = data[i][1].ToString();
                    item.version = data[i][2].ToInt();
                    mPhotoChacheIndex_f.Add(item);
                }
            }
        }
        else
        {
            // When no index file exists, a new one is created holding the header. The text is
            // doubled first, so the file starts with two identical header lines, the same form
            // SaveAllPIndex and SaveAllFIndex write.
            string info = "id" + '\t' + "name" + '\t' + "version" + "\r" + "\n";
			info += info;
			File.AppendAllText(fimageindexpath, info, Encoding.UTF8);
        }
        
        if (File.Exists(this.pimageindexpath))
        {
            string[][] data = PCommon.LoadTable(File.ReadAllText(pimageindexpath));
            if (data != null)
            {
                for (int i = 0; i < data.Length; i++)
                {
                    stPhotoCacheIndex item = new stPhotoCacheIndex();
                    item.id = data[i][0].ToInt();
                    item.filename = data[i][1].ToString();
                    item.version = data[i][2].ToInt();
                    mPhotoChacheIndex_p.Add(item);
                }
            }
        }
        else
        {
            string info = "id" + '\t' + "name" + '\t' + "version" + "\r" + "\n";
            info += info;
            File.AppendAllText(pimageindexpath, info, Encoding.UTF8);
        }
		// The flag is set only after one end-of-frame wait, so callers polling mIsInitDone see it
		// one frame after both indexes are loaded.
		yield return new WaitForEndOfFrame();
        mIsInitDone = true;
    }
    //-----------------------------------
    // 要塞
    //-----------------------------------
    public string GetFortressImageUrl(int id,int version)
    {
        // Scans every entry, not just the first with this id, so a repeated id left by SaveFCache
        // still matches when any copy has the wanted version and its file exists.
        for(int i= 0;i<mPhotoChacheIndex_f.Count;i++)
        {
            if(mPhotoChacheIndex_f[i].id == id)
            {
                if (mPhotoChacheIndex_f[i].version == version)
                {

                    // The cached file is named by the string hash of the stored name, the same key
                    // SaveFCache writes under.
                    if (File.Exists(fimagepath + mPhotoChacheIndex_f[i].filename.GetHashCode().ToString()))
                    {
                        return pathhead + fimagepath+mPhotoChacheIndex_f[i].filename.GetHashCode();
                    }
                }
            }
        }
        // An empty string means there is no usable cache: the id is unknown, the version differs,
        // or the image file is gone.
        return string.Empty;
    }
    //-----------------------------------
    // 玩家
    //-----------------------------------
    public string GetPlayerImageUrl(int id, int version)
    {
        for (int i = 0; i < mPhotoChacheIndex_p.Count; i++)
        {
            if (mPhotoChacheIndex_p[i].id == id)
            {
                if (mPhotoChacheIndex_p[i].version == version)
                {

                    if (File.Exists(pimagepath + mPhotoChacheIndex_p[i].filename.GetHashCode().ToString()))
                    {
                        return pathhead + pimagepath + mPhotoChacheIndex_p[i].filename.GetHashCode();
                    }
                }
            }
        }
        return string.Empty;
    }
    //-----------------------------------
    // 要塞
    // 保存缓存
    //-----------------------------------
    public void SaveFCache(stPhotoCacheIndex index,Texture2D image)
    {
        // The texture is encoded as JPEG before writing, whatever format it came in.
        byte[] bytes = image.EncodeToJPG();
        File.WriteAllBytes(fimagepath+index.filename.GetHashCode(),bytes);
        // Appends without removing an older entry for the same id; ChangeFCache is the path that
        // replaces one.
        mPhotoChacheIndex_f.Add(index);
        string info = index.id.ToString() + '\t' + index.filename + '\t' + index.version.ToString() + "\r" + "\n";
        File.AppendAllText(fimageindexpath, info, Encoding.UTF8);
    }
    //-----------------------------------
    // 玩家
    // 保存缓存
    //-----------------------------------
    public void SavePCache(stPhotoCacheIndex index,Texture2D image)
    {
        byte[] bytes = image.EncodeToJPG();
        File.WriteAllBytes(pimagepath + index.filename.GetHashCode(), bytes);
        mPhotoChacheIndex_p.Add(index);
        string info = index.id.ToString() + '\t' + index.filename + '\t' + index.version.ToString() + "\r" + "\n";
        File.AppendAllText(pimageindexpath, info, Encoding.UTF8);
    }
	/// <summary>
	/// Decides on the first entry with this id only. With (5, v2) stored, CheckPCache(5, 2) is
	/// true, CheckPCache(5, 3) is false, and an unknown id is also false.
	/// </summary>
	public bool CheckPCache(int id, int version)
	{
		for (int i = 0; i < mPhotoChacheIndex_p.Count; i++)
		{
			if (mPhotoChacheIndex_p[i].id == id)
			{
				if (version == mPhotoChacheIndex_p[i].version)
				{
					return true;
				}
                else
				return false;
			}
		}
		return false;
	}
	public void ChangePCache(stPhotoCacheIndex index, Texture2D image)
	{
		byte[] bytes = image.EncodeToJPG();
		File.WriteAllBytes(pimagepath + index.filename.GetHashCode(), bytes);
		// Removes the old entry before adding the new one, then rewrites the whole index so the
		// file drops the old line too.
		ChangePIndex(index);
		mPhotoChacheIndex_p.Add(index);
		SaveAllPIndex();
	}
	private void ChangePIndex(stPhotoCacheIndex index)
	{
		for (int i = 0; i < mPhotoChacheIndex_p.Count; i++)
		{
			if (index.id == mPhotoChacheIndex_p[i].id)
			{
				// Only the first entry with this id is removed. The break also stops the loop from
				// reading on after RemoveAt has shifted the list.
				mPhotoChacheIndex_p.RemoveAt(i);
				break;
			}
		}
	}
	private void SaveAllPIndex()
	{
		string info = "id" + '\t' + "name" + '\t' + "version" + "\r" + "\n";
		info += info;
		for (int i = 0; i < mPhotoChacheIndex_p.Count; i++)
		{
			info = info + mPhotoChacheIndex_p[i].id.ToString() + '\t' + mPhotoChacheIndex_p[i].filename + '\t' + mPhotoChacheIndex_p[i].version.ToString() + "\r" + "\n";
		}
		// The index is deleted and written anew from the list, because AppendAllText alone would
		// add to the old content.
		File.Delete(pimageindexpath);
		File.AppendAllText(pimageindexpath, info, Encoding.UTF8);
	}
	public bool CheckFCache(int id, int version)
	{
		for (int i = 0; i < mPhotoChacheIndex_f.Count; i++)
		{
			if (mPhotoChacheIndex_f[i].id == id)
			{
				if (version == mPhotoChacheIndex_f[i].version)
				{
					return true;
				}
				else
					return false;
			}
		}
		return false;
	}
	public void ChangeFCache(stPhotoCacheIndex index, Texture2D image)
	{
		byte[] bytes = image.EncodeToJPG();
		File.WriteAllBytes(fimagepath + index.filename.GetHashCode(), bytes);
		// Same replace-then-rewrite order as ChangePCache, applied to the fortress list and index.
		ChangeFIndex(index);
		mPhotoChacheIndex_f.Add(index);
		SaveAllFIndex();
	}
	private void ChangeFIndex(stPhotoCacheIndex index)
	{
		for (int i = 0; i < mPhotoChacheIndex_f.Count; i++)
		{
			if (index.id == mPhotoChacheIndex_f[i].id)
			{
				mPhotoChacheIndex_f.RemoveAt(i);
				break;
			}
		}
	}
	private void SaveAllFIndex()
	{
		string info = "id" + '\t' + "name" + '\t' + "version" + "\r" + "\n";
		info += info;
		for (int i = 0; i < mPhotoChacheIndex_f.Count; i++)
		{
			info = info + mPhotoChacheIndex_f[i].id.ToString() + '\t' + mPhotoChacheIndex_f[i].filename + '\t' + mPhotoChacheIndex_f[i].version.ToString() + "\r" + "\n";
		}
		File.Delete(fimageindexpath);
		File.AppendAllText(fimageindexpath, info, Encoding.UTF8);
	}
}
