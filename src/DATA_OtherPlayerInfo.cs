/*
 * Holds other players' roles and a cache of their head sprites keyed by player id. LoadNetImage
 * queues a request and schedules StartGetHead ten seconds later. Each StartGetHead call starts one
 * download for the oldest queued request, so requests are served first in, first out. On success
 * the coroutine replaces any existing sprite for that id and hands the texture to PhotoCacheCtrl.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DATA_OtherPlayerInfo : PCompSingleTon<DATA_OtherPlayerInfo>
{
	public List<PlayerRole> mPlayerRoleList;
	public Dictionary<int,Sprite> mPlayerHeadDic;
	Sprite mPhotoSprite;
	public bool mPlayerHeadDicChange;
	private List<stPhotoCacheIndex> mTempLoadList;
	
	protected override void AwakeCallback()
	{
		mPlayerRoleList = new List<PlayerRole>();
		mPlayerHeadDic = new Dictionary<int, Sprite>();
		mTempLoadList = new List<stPhotoCacheIndex>();
	}

	/// <summary>
	/// 检测添加玩家
	/// </summary>
	/// <returns>是否已经添加过<c>true</c>已经添加<c>false</c>没有添加.</returns>
	public bool CheckIsAddPlayer(int id)
	{
		// Scans the role list in order and returns true on the first role whose playerId equals
		// id; an empty list gives false.
		for (int i= 0; i<PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList.Count; i++) 
		{
			if(PCompSingleTon<DATA_OtherPlayerInfo>.GetIns.mPlayerRoleList[i].mPlayerInfo.playerId == id)
			{
				return true;
			}
		}
		return false;
	}

	public void LoadNetImage(string headStr,int id,int version)
	{
		stPhotoCacheIndex index1 = new stPhotoCacheIndex();
		index1.id = id;
		index1.filename = headStr;
		index1.version = version;
		mTempLoadList.Add(index1);
		Invoke("StartGetHead",10f);
	}

	private void StartGetHead()
	{
		StartCoroutine(loadNetImage(mTempLoadList[0]));
		mTempLoadList.RemoveAt(0);
	}
	
	IEnumerator loadNetImage(stPhotoCacheIndex index)
	{
		// The v query value comes from PSTime's time version, not from index.version.
		string url = string.Format(PSystemSetting.GetIns.mPlayerHeadURL + "{0}?imageView2/1/w/200/h/200/?v={1}",index.filename,PCompSingleTon<PSTime>.GetIns.GetTimeVersion()); 
		WWW www = new WWW(url);  
		yield return www;
		
		if (www.isDone && www.error == null)
		{
			Texture2D tex = www.texture;
			mPhotoSprite = Sprite.Create(tex,new Rect(0f,0f,tex.width,tex.height), Vector2.zero);
			if(mPlayerHeadDic.ContainsKey(index.id))
			{
				mPlayerHeadDic.Remove(index.id);
			}
			mPlayerHeadDic.Add(index.id,mPhotoSprite);
			PCompSingleTon<PhotoCacheCtrl>.GetIns.ChangePCache(index,tex);
		}
		else
		{
			Debuger.LogError("loadFortressImage error : " + index.filename);
		}
	}
}
