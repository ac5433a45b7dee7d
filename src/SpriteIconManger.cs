/*
 * Caches icon sprites and their Image components by name. On the first request for a name, either
 * lookup obtains an object from PResMgr, parents it under this object at zero scale and records
 * its Image and sprite in both dictionaries. Later requests for that name return the cached
 * entries.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class SpriteIconManger : PCompSingleTon<SpriteIconManger>
{
    public Dictionary<string, Sprite> mSpriteDic;
    public Dictionary<string, Image> mImageDic;
    List<string> mIconsName;
    Sprite mTempSprite;
    GameObject mTempGameObj;
    Image mTempImage;

    protected override void AwakeCallback()
    {
        mIconsName = new List<string>();
        mSpriteDic = new Dictionary<string, Sprite>();
        mImageDic = new Dictionary<string, Image>();
    }

    void LoadAllIcons()
    {

    }

    public Sprite GetSprite(string name)
    {
        if (mSpriteDic.TryGetValue(name, out mTempSprite))
        {
            return mTempSprite;
        }
        else
        {
            mTempGameObj = PResMgr.GetObj(name);
            mTempGameObj.transform.SetParent(transform, false);
            // Zero scale keeps the loaded object invisible while it stays under this manager.
            mTempGameObj.transform.localScale = Vector3.zero;
            mTempImage = mTempGameObj.GetComponent<Image>();
            mSpriteDic.Add(name, mTempImage.sprite);
            mImageDic.Add(name, mTempImage);
            return mTempImage.sprite;
        }
    }

    public GameObject GetImageObj(string name)
    {
        if (mImageDic.TryGetValue(name, out mTempImage))
        {
            // Every caller gets this same hidden object, not a copy.
            return mTempImage.gameObject;
        }
        else
        {
            mTempGameObj = PResMgr.GetObj(name);
            mTempGameObj.transform.SetParent(transform, false);
            mTempGameObj.transform.localScale = Vector3.zero;
            mTempImage = mTempGameObj.GetComponent<Image>();
            mSpriteDic.Add(name, mTempImage.sprite);
            mImageDic.Add(name, mTempImage);
            return mTempImage.gameObject;
        }
    }
}
