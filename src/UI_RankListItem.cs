// -*- coding:gb2312 -*-

using Table;
using UnityEngine;
using UnityEngine.UI;

//**************************************************************************
//-------------------------------------------------------------------------
public class UI_RankListItem : PMonoBase
{

    Text mRankCountTxt;
    Text mRankNameTxt;
    GameObject mRankChose;
    Text mRankValueTxt;
    GameObject mRankUp;

    /// <summary>
    /// The children are found by name; the SetRankInfo overloads depend on these references.
    /// </summary>
    protected override void AwakeCallback()
    {
        mRankCountTxt = PGetChild(gameObject, "mingci").GetComponent<Text>();
        mRankNameTxt = PGetChild(gameObject, "nr_Text").GetComponent<Text>();
        mRankChose = PGetChild(gameObject, "xz_zj");
        mRankValueTxt = PGetChild(gameObject, "shuzi").GetComponent<Text>();
        mRankUp = PGetChild(gameObject, "ss01");
    }

    // 设置当前
    public void SetRankInfo(stRankListDetail rankinfo, int index, ERankListType type, bool isself = false)
    {
        // The rank text is dictionary string 246, then the rank number, then string 247.
        mRankCountTxt.text = Singleton<StrDicManager>.Instance.GetItem(246).Str + rankinfo.rank.ToString() + Singleton<StrDicManager>.Instance.GetItem(247).Str;
        mRankNameTxt.text = rankinfo.name.ToString();
        SetRankValueTxt(type, SetLargeNumberToString(type, rankinfo.rankValue));
        PSetActive(mRankChose, isself);
        // Only the blue and green camps set a name color; other camp values leave the color as it
        // was.
        SetRankNameTxtColor(rankinfo.camp);
        if (isself)
        {
            mRankCountTxt.color = Global.RankListSelfColor;
            mRankValueTxt.color = Global.RankListSelfColor;
        }
        else
        {
            mRankCountTxt.color = Global.CampChannelWhiteColor;
            mRankValueTxt.color = Global.CampChannelWhiteColor;
        }
        // The up marker is hidden on every call.
        PSetActive(mRankUp, false);
    }

    //个人数据界面
    public void SetRankInfo(stSelfRank rankinfo, ERankListType type)
    {
        // A myRank of 0 is shown as "-" instead of a number.
        if (rankinfo.myRank != 0)
        {
            mRankCountTxt.text = Singleton<StrDicManager>.Instance.GetItem(246).Str + rankinfo.myRank.ToString() + Singleton<StrDicManager>.Instance.GetItem(247).Str;
        }
        else
        {
            mRankCountTxt.text = "-";
        }

        // The name and camp come from the local player's data, not from rankinfo.
        mRankNameTxt.text = PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.attrib.name;
        mRankCountTxt.color = Global.RankListSelfColor;
        SetRankNameTxtColor((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp);
        mRankValueTxt.color = Global.RankListSelfColor;

        SetRankValueTxt(type, SetLargeNumberToString(type, rankinfo.rankValue));
        // The selection marker is always shown on the own row.
        PSetActive(mRankChose, true);
        PSetActive(mRankUp, false);
    }

    //设置排行名字颜色
    private void SetRankNameTxtColor(int camptype)
    {
        switch ((ECampType)camptype)
        {
            case ECampType.CampBlue:
                mRankNameTxt.color = Global.CampChannelBlueColor;
                break;
            case ECampType.CampGreen:
                mRankNameTxt.color = Global.CampChannelGreenColor;
                break;
            default:
                break;
        }
    }
    //设置排行条目
    private void SetRankValueTxt(ERankListType type, string value)
    {
        // Appends a space and a unit: dictionary strings 249 or 248, or a literal m² for area. A
        // type not listed leaves the text unchanged.
        switch (type)
        {
            case ERankListType.PersonalApproveStationNum:
                mRankValueTxt.text = value+" "+Singleton<StrDicManager>.Instance.GetItem(249).Str;
                break;
            case ERankListType.PersonalTerminalLevel:
                mRankValueTxt.text = value + " " + Singleton<StrDicManager>.Instance.GetItem(248).Str;
                break;
            case ERankListType.PersonalControlFortressNum:
                mRankValueTxt.text = value + " " + Singleton<StrDicManager>.Instance.GetItem(249).Str;
                break;
            case ERankListType.PersonalControlAreaSize:
                mRankValueTxt.text = value + " m²";
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Only area values go through Global.LargeNumberToString; every other type is written as a
    /// plain integer.
    /// </summary>
    private string SetLargeNumberToString(ERankListType type, int value)
    {
        switch (type)
        {
            case ERankListType.PersonalControlAreaSize:
                return Global.LargeNumberToString(value);
            default:
                return value.ToString();
        }
    }
}
