/*
 * Keeps the player's own rank entries and display labels for rank types, both keyed by a rank
 * type's enum name string. The labels are read from the string table when the component wakes.
 */
using System.Collections.Generic;

public class DATA_RankInfo : PCompSingleTon<DATA_RankInfo>
{
	public Dictionary<string,stSelfRank> mRankInfoDic;
	public Dictionary<string,string> mRankNameDic;
	
	public int mRankMaxCount = 50;
	
	public List<stRankListDetail> CurOtherInfos;

	protected override void AwakeCallback()
	{
		mRankInfoDic = new Dictionary<string, stSelfRank>();
		mRankNameDic = new Dictionary<string, string>();
		mRankNameDic.Add(ERankListType.PersonalApproveStationNum.ToString(),Singleton<Table.StrDicManager>.Instance.GetItem(361).Str);//"认证证书数";
		mRankNameDic.Add(ERankListType.PersonalTerminalLevel.ToString(),Singleton<Table.StrDicManager>.Instance.GetItem(160).Str);//"终端等级";
		mRankNameDic.Add(ERankListType.PersonalControlFortressNum.ToString(),Singleton<Table.StrDicManager>.Instance.GetItem(161).Str);//"控制基站数";
		mRankNameDic.Add(ERankListType.PersonalControlAreaSize.ToString(),Singleton<Table.StrDicManager>.Instance.GetItem(162).Str);//"控制区域面积";
		CurOtherInfos = new List<stRankListDetail>();
	}

	public stSelfRank GetRankInfo(string rankname)
	{
		stSelfRank rankinfo = new stSelfRank();
		// A missing key yields a newly constructed stSelfRank instead of an exception.
		if(mRankInfoDic.TryGetValue(rankname,out rankinfo))
		{
			return rankinfo;
		}
		return new stSelfRank();
	}
	
	public string GetRankName(string rankname)
	{
		string tmpName = string.Empty;
		// On a miss TryGetValue sets tmpName to null, and that null is what gets returned, not the
		// empty string it started as.
		if(mRankNameDic.TryGetValue(rankname,out tmpName))
		{
			return tmpName;
		}
		return tmpName;
	}
}
