using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DATA_ChatContactInfo : PCompSingleTon<DATA_ChatContactInfo>
{
    public EChatPanelType mChatPanel;   //聊天、群组、社交切换

    public EPrivateChatType mPrivateType;//单聊还是群聊
    //公共
    public EPublicChatChannelType mPublicChatChannel;  //世界，阵营
    public EPublicChatChannelType mPublicSendChannel = EPublicChatChannelType.WorldChannel;    //公共聊天界面 发送信息频道(世界、阵营)

    //"战况  世界  阵营 都存这"

    //各个频道列表
    public List<stPublicChatInfo> mPublicChatInfoList;          //世界、阵营聊天列表 (战斗过程列表)
    public List<stPublicChatInfo> mBattleChatInfoList;           //战斗过程列表 (战争推送列表)

    public List<stContactInfo> mMyContactInfoList;              //个人好友列表
    public List<stContactInfo> mApplayContactInfoList;          //申请者列表
    public List<ConversationDataClass> mConversationInfoList;      //对话数据
    public EFriendListType mFriendListChannel = EFriendListType.PersonalContac; //好友列表界面显示频道

    public stContactInfo mCurContact;   //当前聊天的对象的数据
    public ConversationDataClass mCurConversationData;               //当前聊天用的集合对象
    public List<string> mOffLineMsgUIDList;                  //离线信息唯一id列表
    public List<string> mOffLineGuiderMsgUIDList;                  //离线信息唯一id列表

    public int mGroupChatInfoCount = PGlobalSetting.GetIns.mDefaultViewChatNum;     //群租聊天界面，最大信息的上限
    public int mCurChatShowCount = PGlobalSetting.GetIns.mDefaultViewChatNum;       //当个聊天、群组聊天界面 单次显示的条数

    public int mBattleProgressCount;
    public int mWorldChannelCount;
    public int mCampChannleCount;
    public int mGuiderTalkCount;

    public int mCheckId;
    private int mConListCount;          //当前对话列表的数量
    private int mNewConListCount;      //新的对话列表的数量

    public bool mLocalLoadDone;     //本地记录是否加载完成
    public bool mIsHaveNewChat;     //是否有新的聊天
    public bool mIsHaveFriendApply;//是否有新的好友申请

    public bool mIsSortOffline;     //只需要排序离线数据一次，不需要每次都排序

    public int mOfflineGuiderNum;  //新军师 离线数量

    private string mTempDicStr;
    private string mTempString;

    protected override void AwakeCallback()
    {
        mPublicChatInfoList = new List<stPublicChatInfo>();
        mBattleChatInfoList = new List<stPublicChatInfo>();
        mMyContactInfoList = new List<stContactInfo>();
        mApplayContactInfoList = new List<stContactInfo>();
        mConversationInfoList = new List<ConversationDataClass>();
        mOffLineMsgUIDList = new List<string>();
        mOffLineGuiderMsgUIDList = new List<string>();
        mLocalLoadDone = false;
    }


    /// <summary>
    /// 加载、会话列表
    /// </summary>
    public void LoadConversationList()
    {
        mLocalLoadDone = false;
        ///当前存储的数量
        if (PlayerPrefs.HasKey("ConListCount"))
        {
            mConListCount = PlayerPrefs.GetInt("ConListCount");
        }
        else
        {
            mConListCount = 0;
            PlayerPrefs.SetInt("ConListCount", mConListCount);
        }

        // The entries are read in a coroutine; mLocalLoadDone stays false until it finishes, so
        // callers must check it before using mConversationInfoList.
        StartCoroutine(LoadConversationData());
    }

    IEnumerator LoadConversationData()
    {
        // mConListCount comes from PlayerPrefs; indices whose key is missing are skipped, so the
        // list can end up shorter than the stored count.
        for (int i = 0; i < mConListCount; i++)
        {
            if (PlayerPrefs.HasKey("ConListCount" + i))
            {
                ConversationDataClass classinfo = new ConversationDataClass();
                classinfo.Init();
                // Each saved entry is "playerId|playerName|headImage|camp", the same order
                // SaveConversationList writes; an entry with fewer than four fields throws here.
                string[] infos = PlayerPrefs.GetString("ConListCount" + i).Split('|');
                classinfo.mContactInfo.playerId = infos[0].ToInt();
                classinfo.mContactInfo.playerName = infos[1];
                classinfo.mContactInfo.playerHeadImage = infos[2];
                classinfo.mContactInfo.playerCamp = infos[3].ToInt();
                classinfo.SetChatInfoList(SQL_LocalMsgManager.GetIns.GetPersonalMessage(classinfo.mContactInfo.playerId, 0));
                mConversationInfoList.Add(classinfo);
            }
        }
        // The offline-message request goes out only after the saved conversations are in the list,
        // so offline messages can be merged into existing conversations.
        yield return new WaitForEndOfFrame();
        mLocalLoadDone = true;
        //发送获取离线消息请求
        LitJson.JsonData json = new LitJson.JsonData();
        GameClient.GetIns.SendHttpReq(54, json, null);
    }

    /// <summary>
    /// 保存 会话列表
    /// </summary>
    public void SaveConversationList()
    {
        mNewConListCount = mConversationInfoList.Count;
        // When the list has shrunk, keys from the new count up to the old count are deleted so a
        // later load does not bring back removed conversations. Example: old count 5, new count 3
        // deletes keys 3 and 4.
        if (mNewConListCount < mConListCount)
        {
            for (int i = mNewConListCount; i < mConListCount; i++)
            {
                if (PlayerPrefs.HasKey("ConListCount" + i))
                {
                    PlayerPrefs.DeleteKey("ConListCount" + i);
                }
            }
        }
        mConListCount = mConversationInfoList.Count;
        PlayerPrefs.SetInt("ConListCount", mConListCount);
        
        for (int i = 0; i < mConListCount; i++)
        {
            // The guider conversation is skipped, so its index key is deleted here. It is
            // still counted in mConListCount, and LoadConversationData skips indices that have no
            // key.
            if (mConversationInfoList[i].mContactInfo.playerId == PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider.playerId) //军师不保存了，离线数据库有了
            {
                PlayerPrefs.DeleteKey("ConListCount" + i);
                continue;
            }

            string info = mConversationInfoList[i].mContactInfo.playerId + "|" + mConversationInfoList[i].mContactInfo.playerName + "|" 
                + mConversationInfoList[i].mContactInfo.playerHeadImage + "|" + mConversationInfoList[i].mContactInfo.playerCamp;
            PlayerPrefs.SetString("ConListCount" + i, info);
        }
    }


    /// <summary>
    /// 删除最久远的战况信息
    /// </summary>
    public void RemoveBattleProgressInfo()
    {
        // The loop always removes index 0 and breaks, so it drops the oldest battle entry. On an
        // empty list it does nothing and the counter is left unchanged.
        for (int i = 0; i < mBattleChatInfoList.Count; i++)
        {
            {
                mBattleChatInfoList.RemoveAt(i);
                mBattleProgressCount--;
                break;
            }
        }
    }

    /// <summary>
    /// 删除最久远的世界信息
    /// </summary>
    public void RemoveWorldChannelInfo()
    {
        // Only the first world-channel entry is removed, which is the oldest. Camp entries share
        // the list and are left in place.
        for (int i = 0; i < mPublicChatInfoList.Count; i++)
        {
            if (mPublicChatInfoList[i].channel == EPublicChatChannelType.WorldChannel)
            {
                mPublicChatInfoList.RemoveAt(i);
                mWorldChannelCount--;
                break;
            }
        }
    }


    /// <summary>
    /// 删除最久远的阵营信息
    /// </summary>
    public void RemoveCampChannelInfo()
    {
        for (int i = 0; i < mPublicChatInfoList.Count; i++)
        {
            if (mPublicChatInfoList[i].channel == EPublicChatChannelType.CampChannel)
            {
                mPublicChatInfoList.RemoveAt(i);
                mCampChannleCount--;
                break;
            }
        }
    }




    /// <summary>
    /// 改变聊天频道中的 名字
    /// </summary>
    public void ChangePublicChatName(int id, string name)
    {
        for (int i = 0; i < mPublicChatInfoList.Count; i++)
        {
            if (mPublicChatInfoList[i].playerId == id)
            {
                // The elements are structs, so the changed copy has to be written back to the list
                // for the rename to take effect. Every entry by this player is updated, not just
                // the first.
                stPublicChatInfo temp = new stPublicChatInfo();
                temp = mPublicChatInfoList[i];
                temp.playerName = name;
                mPublicChatInfoList[i] = temp;
            }
        }
    }


    /// <summary>
    /// 改变聊天频道中的 阵营
    /// </summary>
    public void ChangePublicChatCamp(int id, int camp)
    {
        for (int i = 0; i < mPublicChatInfoList.Count; i++)
        {
            if (mPublicChatInfoList[i].playerId == id)
            {
                stPublicChatInfo temp = new stPublicChatInfo();
                temp = mPublicChatInfoList[i];
                temp.camp = (ECampType)camp;
                mPublicChatInfoList[i] = temp;
            }
        }
    }

    /// <summary>
    /// 改变好友信息、申请列表中的 名字
    /// </summary>
    /// <param name="id"></param>
    /// <param name="newname"></param>
    public void ChangeFriendAndApplyName(int id, string newname)
    {
        //申请列表
        for (int i = 0; i < mApplayContactInfoList.Count; i++)
        {
            if (mApplayContactInfoList[i].playerId == id)
            {
                // A new struct is built field by field. Any field of stContactInfo not copied here
                // falls back to its default.
                stContactInfo temp = new stContactInfo();
                temp.playerHeadImage = mApplayContactInfoList[i].playerHeadImage;
                temp.playerId = mApplayContactInfoList[i].playerId;
                temp.playerName = newname;
                temp.playerCamp = mApplayContactInfoList[i].playerCamp;
                temp.imagev = mApplayContactInfoList[i].imagev;
                mApplayContactInfoList[i] = temp;
                // Only the apply list view is refreshed, and only while the add panel is open. The
                // friend list branch below checks the opposite state.
                if (PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.IsShow && PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.mIsAddOpen)       //如果的确需要刷新
                {
                    PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.RefreshContactAddData();
                }
            }
        }
        //刷新好友列表
        for (int i = 0; i < mMyContactInfoList.Count; i++)
        {
            if (mMyContactInfoList[i].playerId == id)
            {
                stContactInfo temp = new stContactInfo();
                temp.playerHeadImage = mMyContactInfoList[i].playerHeadImage;
                temp.playerId = mMyContactInfoList[i].playerId;
                temp.playerName = newname;
                temp.playerCamp = mMyContactInfoList[i].playerCamp;
                temp.imagev = mMyContactInfoList[i].imagev;
                mMyContactInfoList[i] = temp;
                if (PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.IsShow && !PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.mIsAddOpen)       //如果的确需要刷新
                {
                    PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.RefreshContactData();
                }

                //如果正在和这个人聊天
                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    //重新设置item显示
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.RefreshChatItemData();
                }

                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpdateCampColor();
                }
            }
        }
        //刷新ConversationDataClass
        for (int i = 0; i < mConversationInfoList.Count; i++)
        {
            if (mConversationInfoList[i].mContactInfo.playerId == id)
            {
                stContactInfo temp = new stContactInfo();
                temp.playerHeadImage = mConversationInfoList[i].mContactInfo.playerHeadImage;
                temp.playerId = mConversationInfoList[i].mContactInfo.playerId;
                temp.playerName = newname;
                temp.playerCamp = mConversationInfoList[i].mContactInfo.playerCamp;
                temp.imagev = mConversationInfoList[i].mContactInfo.imagev;
                // The entry is a class, so assigning mContactInfo updates the shared conversation
                // in place, including mCurConversationData if it is the same object.
                mConversationInfoList[i].mContactInfo = temp;
                //如果正在和这个人聊天
                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    //重新设置item显示
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.RefreshChatItemData();
                }

                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpdateCampColor();
                }
            }
        }
    }




    /// <summary>
    /// 改变好友信息、申请列表中的 阵营
    /// </summary>
    /// <param name="id"></param>
    /// <param name="newcamp"></param>
    public void ChangeFriendAndApplyCamp(int id, int newcamp)
    {
        //申请列表
        for (int i = 0; i < mApplayContactInfoList.Count; i++)
        {
            if (mApplayContactInfoList[i].playerId == id)
            {
                stContactInfo temp = new stContactInfo();
                temp.playerHeadImage = mApplayContactInfoList[i].playerHeadImage;
                temp.playerId = mApplayContactInfoList[i].playerId;
                temp.playerName = mApplayContactInfoList[i].playerName;
                temp.imagev = mApplayContactInfoList[i].imagev;
                temp.playerCamp = newcamp;
                mApplayContactInfoList[i] = temp;
                if (PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.IsShow && PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.mIsAddOpen)       //如果的确需要刷新
                {
                    PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.RefreshContactAddData();
                }
            }
        }
        //刷新好友列表
        for (int i = 0; i < mMyContactInfoList.Count; i++)
        {
            if (mMyContactInfoList[i].playerId == id)
            {
                stContactInfo temp = new stContactInfo();
                temp.playerHeadImage = mMyContactInfoList[i].playerHeadImage;
                temp.playerId = mMyContactInfoList[i].playerId;
                temp.playerName = mMyContactInfoList[i].playerName;
                temp.imagev = mMyContactInfoList[i].imagev;
                temp.playerCamp = newcamp;
                mMyContactInfoList[i] = temp;
                if (PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.IsShow && !PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.mIsAddOpen)       //如果的确需要刷新
                {
                    PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.RefreshContactData();
                }
                //如果正在和这个人聊天
                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    //重新设置item显示
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.RefreshChatItemData();
                }

                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpdateCampColor();
                }
            }
        }
        //刷新ConversationDataClass
        for (int i = 0; i < mConversationInfoList.Count; i++)
        {
            if (mConversationInfoList[i].mContactInfo.playerId == id)
            {
                stContactInfo temp = new stContactInfo();
                temp.playerHeadImage = mConversationInfoList[i].mContactInfo.playerHeadImage;
                temp.playerId = mConversationInfoList[i].mContactInfo.playerId;
                temp.playerName = mConversationInfoList[i].mContactInfo.playerName;
                temp.imagev = mConversationInfoList[i].mContactInfo.imagev;
                temp.playerCamp = newcamp;
                mConversationInfoList[i].mContactInfo = temp;
                //如果正在和这个人聊天
                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    //重新设置item显示
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.RefreshChatItemData();
                }
                if (PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.IsShow && mPrivateType == EPrivateChatType.SingleChat)
                {
                    PUISingleTon<UI_ChatWindow>.GetIns.mUIPrivateChat.UpdateCampColor();
                }
            }
        }
    }


    /// <summary>
    /// 是否是好友
    /// </summary>
    public bool IsFriend(int id)
    {
        for (int i = 0; i < mMyContactInfoList.Count; i++)
        {
            if (mMyContactInfoList[i].playerId == id)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 根据Id获取好友信息
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public stContactInfo GetFriendInfoById(int id)
    {
        for (int i = 0; i < mMyContactInfoList.Count; i++)
        {
            if (mMyContactInfoList[i].playerId == id)
            {
                return mMyContactInfoList[i];
            }
        }
        // When the player is not a friend, a default struct is returned instead of null. Callers
        // must check playerId themselves.
        stContactInfo tempInfo = new stContactInfo();
        return tempInfo;
    }


    /// <summary>
    /// 是否有会话
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsHaveConversation(int id)
    {
        for (int i = 0; i < mConversationInfoList.Count; i++)
        {
            if (mConversationInfoList[i].mContactInfo.playerId == id)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 消息数量的提示，根据会话，未读消息数量的统计
    /// </summary>
    /// <returns></returns>
    public string GetConversationListCount()
    {
        int sum = 0;
        for (int i = 0; i < mConversationInfoList.Count; i++)
        {
            sum += mConversationInfoList[i].mNewNum;
        }

        //只显示数量
        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum != 0)
        {
            //      军师离线消息  +   离线好友消息
            sum += PCompSingleTon<DATA_ChatContactInfo>.GetIns.mOfflineGuiderNum;
        }

        // Badge text: 0 to 99 is shown as the number, and anything higher is shown as "N".
        if (sum <= 99)
            return sum.ToString();
        else
            return "N";
    }
    /// <summary>
    /// 申请数量提示
    /// </summary>
    /// <returns></returns>
    public string GetApplyContactListCount()
    {
        int sum = mApplayContactInfoList.Count;
        if (sum <= 99)
            return sum.ToString();
        else
            return "N";
    }


    /// <summary>
    /// 根据Id获取会话
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ConversationDataClass GetConversationInfoById(int id)
    {
        for (int i = 0; i < mConversationInfoList.Count; i++)
        {
            if (mConversationInfoList[i].mContactInfo.playerId == id)
            {
                return mConversationInfoList[i];
            }
        }
        return null;
    }



    /// <summary>
    /// 刷新好友列表
    /// </summary>
    public void RefreshFriendList()
    {
        LitJson.JsonData sendData = new LitJson.JsonData();
        GameClient.GetIns.SendHttpReq(60, sendData, null);
    }


    /// <summary>
    /// 刷新申请者列表
    /// </summary>
    public void RefreshAddFriendList()
    {
        LitJson.JsonData sendData = new LitJson.JsonData();
        GameClient.GetIns.SendHttpReq(59, sendData, null);
    }


    /// <summary>
    /// 改变推送消息类型
    /// </summary>
    /// <param name="msg"></param>
    /// <param name="strid"></param>
    /// <param name="camp"></param>
    public string PushMsgChange(string msg, int strid, ECampType camp)
    {
        string[] pushinfo = msg.Split('|');
        mTempDicStr = Singleton<Table.StrDicManager>.Instance.GetItem(strid).Str;

        // Each case expects msg to hold a fixed number of '|' fields. Cases 254 and 256 use fields
        // 0 to 2, case 258 uses 1 and 2, and cases 255 and 257 use fields up to 5. Fewer fields
        // throws IndexOutOfRangeException.
        if (strid == 254)
        {
            if (camp == ECampType.CampBlue)
            {
                mTempString = string.Format(mTempDicStr, Global.TxtColorCampBlueStr + pushinfo[0] + Global.TxtColorEndStr
                    , Global.mMSGBattleProgressFrom + Global.TxtColorCampBlueStr + "[" + pushinfo[1] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[2]);
            }
            else
            {
                mTempString = string.Format(mTempDicStr, Global.TxtColorCampGreenStr + pushinfo[0] + Global.TxtColorEndStr
                    , Global.mMSGBattleProgressFrom + Global.TxtColorCampGreenStr + "[" + pushinfo[1] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[2]);
            }
        }
        else if (strid == 255)
        {
            if (camp == ECampType.CampBlue)
            {
                mTempString = string.Format(mTempDicStr, Global.TxtColorCampBlueStr + pushinfo[0] + Global.TxtColorEndStr
                    , Global.mMSGBattleProgressFrom + Global.TxtColorCampBlueStr + "[" + pushinfo[1] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[2], Global.mMSGBattleProgressTo + Global.TxtColorCampBlueStr + "[" + pushinfo[3] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[4], Global.TxtColorCampBlueStr + pushinfo[5] + Global.TxtColorEndStr);
            }
            else
            {
                mTempString = string.Format(mTempDicStr, Global.TxtColorCampGreenStr + pushinfo[0] + Global.TxtColorEndStr
                    , Global.mMSGBattleProgressFrom + Global.TxtColorCampGreenStr + "[" + pushinfo[1] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[2], Global.mMSGBattleProgressTo + Global.TxtColorCampGreenStr + "[" + pushinfo[3] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[4], Global.TxtColorCampGreenStr + pushinfo[5] + Global.TxtColorEndStr);
            }
        }
        else if (strid == 256)
        {
            if (camp == ECampType.CampBlue)
            {
                mTempString = string.Format(mTempDicStr, Global.TxtColorCampBlueStr + pushinfo[0] + Global.TxtColorEndStr
                    , Global.TxtColorCampBlueStr + pushinfo[1] + Global.TxtColorEndStr
                    , Global.TxtColorCampBlueStr + pushinfo[2] + Global.TxtColorEndStr);
            }
            else
            {
                mTempString = string.Format(mTempDicStr, Global.TxtColorCampGreenStr + pushinfo[0] + Global.TxtColorEndStr
                    , Global.TxtColorCampGreenStr + pushinfo[1] + Global.TxtColorEndStr
                    , Global.TxtColorCampGreenStr + pushinfo[2] + Global.TxtColorEndStr);
            }
        }
        else if (strid == 257)
        {
            // In cases 257 and 258 the colours are swapped against camp: blue camp gets green
            // text. Field 0 is not used.
            if (camp == ECampType.CampBlue)
            {
                mTempString = string.Format(mTempDicStr,
                     Global.mMSGBattleProgressFrom + Global.TxtColorCampGreenStr + "[" + pushinfo[1] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[2]
                    , Global.mMSGBattleProgressTo + Global.TxtColorCampGreenStr + "[" + pushinfo[3] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[4]
                    , Global.TxtColorCampGreenStr + pushinfo[5] + Global.TxtColorEndStr);
            }
            else
            {
                mTempString = string.Format(mTempDicStr,
                      Global.mMSGBattleProgressFrom + Global.TxtColorCampBlueStr + "[" + pushinfo[1] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[2]
                    , Global.mMSGBattleProgressTo + Global.TxtColorCampBlueStr + "[" + pushinfo[3] + "]" + Global.TxtColorEndStr + Global.mMSGBattleProgressEnd
                    , pushinfo[4]
                    , Global.TxtColorCampBlueStr + pushinfo[5] + Global.TxtColorEndStr);
            }
        }
        else if (strid == 258)
        {
            if (camp == ECampType.CampBlue)
            {
                mTempString = string.Format(mTempDicStr,
                    Global.TxtColorCampGreenStr + pushinfo[1] + Global.TxtColorEndStr,
                    Global.TxtColorCampGreenStr + pushinfo[2] + Global.TxtColorEndStr);
            }
            else
            {
                mTempString = string.Format(mTempDicStr,
                    Global.TxtColorCampBlueStr + pushinfo[1] + Global.TxtColorEndStr,
                    Global.TxtColorCampBlueStr + pushinfo[2] + Global.TxtColorEndStr);
            }
        }
        // An id not handled above returns whatever mTempString held from the previous call, or
        // null on the first call.
        return mTempString;
    }


    /// <summary>
    /// 检查离线消息是否有重复
    /// </summary>    
    public bool CheckIsHavemOffLineMsgUID(string idStr, int timeStamp = -1)
    {


        // This has a side effect: a new id is recorded, so a second call with the same id returns
        // true. A timestamp already in the public list counts as a duplicate, and that id is not
        // recorded.
        if (mOffLineMsgUIDList.Contains(idStr))
        {
            return true;
        }
        else
        {
            // The timestamp check runs only for positive values, so the default of -1 skips it.
            if (timeStamp > 0)
            {
                for (int i = 0; i < PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Count; i++)
                {
                    if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList[i].timeStamp == timeStamp)
                    {
                        return true;
                    }
                }
            }
            mOffLineMsgUIDList.Add(idStr);  //没有重复的就存通道
        }


        return false;

    }

    public bool CheckIsHaveOffLineGuiderMsgUID(string idStr)
    {
        if (mOffLineGuiderMsgUIDList.Contains(idStr))
        {
            return true;
        }
        else
        {
            mOffLineGuiderMsgUIDList.Add(idStr);  //没有重复的就存通道
        }
        return false;
    }


    public void RefreshOfflineGuiderNum()
    {
        if (PlayerPrefs.HasKey("OfflineGuiderMsgUID"))
        {
            int sum = 0;

            // The stored value must parse as a long, or this throws. Ids greater than it are
            // counted as unread.
            long tempid = long.Parse(PlayerPrefs.GetString("OfflineGuiderMsgUID"));

            for (int i = 0; i < mOffLineGuiderMsgUIDList.Count; i++)
            {
                if (mOffLineGuiderMsgUIDList[i].ToLong() > tempid)
                {
                    sum++;
                }
            }

            mOfflineGuiderNum = sum;
        }
        else
        {
            // With no stored marker, every recorded guider id counts as unread.
            mOfflineGuiderNum = mOffLineGuiderMsgUIDList.Count;
        }

        PUISingleTon<UI_MainUI>.GetIns.ShowNewChatUpTip();
    }




}



/// <summary>
/// 会话
/// </summary>
public class ConversationDataClass
{
    private List<stPrivateChatInfo> mChatInfoList;          //聊天详情列表
    public stContactInfo mContactInfo;//聊天对象信息
    public bool mIsHaveNew;        //是否有新的聊天消息
    public int mNewNum;                 //新消息的数量
    /// <summary>
    /// Init must be called before AddChatInfo or GetListCount, because mChatInfoList is null until
    /// it runs or SetChatInfoList sets it.
    /// </summary>
    public void Init()
    {
        mChatInfoList = new List<stPrivateChatInfo>();  //聊天详情列表
        mContactInfo = new stContactInfo() { };//聊天对象信息
        mNewNum = 0;
    }



    public List<stPrivateChatInfo> GetChatInfoList()
    {
        return mChatInfoList;
    }

    public void SetChatInfoList(List<stPrivateChatInfo> list)
    {
        // The list is stored by reference, so later adds change the caller's list too.
        mChatInfoList = list;
    }

    /// <summary>
    /// 添加聊天记录
    /// </summary>
    /// <param name="info"></param>
    /// <param name="isnew"></param>
    public void AddChatInfo(stPrivateChatInfo info, bool isnew = false)
    {
        mChatInfoList.Add(info);
        // mIsHaveNew is overwritten on every add, so a later add with the default false clears it.
        mIsHaveNew = isnew;
        //只有自己离线数据才加计数
        if (info.isAddNewNum)
        {
            // Messages sent by the local player never raise the unread count. The count stops at
            // 99, matching the "N" badge cap.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId != info.playerId)
            {
                mNewNum++;
            }
            if (mNewNum > 99)  //数量大于99就无意义了
            {
                mNewNum = 99;
            }
        }
    }


    /// <summary>
    /// 获取最后一条聊天信息
    /// </summary>
    /// <returns></returns>
    public stPrivateChatInfo GetLastChatInfo()
    {
        if (mChatInfoList.Count > 0)
        {
            return mChatInfoList[mChatInfoList.Count - 1];
        }
        // An empty conversation returns a default struct, not null.
        return new stPrivateChatInfo();
    }


    /// <summary>
    /// 获取聊天详情列表的数量
    /// </summary>
    /// <returns></returns>
    public int GetListCount()
    {
        return mChatInfoList.Count;
    }

    public bool IsHaveInfo()
    {
        if (mChatInfoList.Count > 0)
            return true;
        return false;

    }

}
