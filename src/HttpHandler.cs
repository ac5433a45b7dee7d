/*
 * Routes game-server replies, identified by a numeric cmid, to per-command handlers. Each handler
 * parses a LitJson payload, updates shared singleton stores such as DATA_PlayerInfo,
 * DATA_TerminalInfo, DATA_FortressInfo, DATA_StationCopyInfo and DATA_ChatContactInfo, and redraws
 * whichever UI windows exist and are showing. OnMsg takes successful replies, OnMsgErr takes
 * replies the server marks as errors, OnRequestErr takes requests that failed outright, and
 * OnAuthA and OnCaptcha parse raw login strings themselves. Most handlers read a status field
 * where 200 is success and other codes pick a tip string. Many handlers send follow-up requests
 * through GameClient, chiefly cmid 17 (answered by OnPlayerPackage) and cmid 27 (answered by
 * OnTerminal), so one reply often leads to further replies arriving here. The gate flags
 * mIsCanUpPos, mIsCanUpOnline and mIsCanSyncEnergy are set back to true both when their reply
 * arrives and when their request fails.
 */
using System;
using System.Collections.Generic;
using Table;
using UnityEngine;
using LitJson;

/// <summary>
/// Reached through PCompSingleTon&lt;HttpHandler&gt;. The class declares no fields of its own, so
/// every value a reply changes lives in other singletons or UI windows, and any state carried
/// between replies is held there.
/// </summary>
public class HttpHandler : PCompSingleTon<HttpHandler>
{



    /// <summary>
    /// Turns JSON text into a typed object with LitJson's JsonMapper.ToObject&lt;T&gt;. Handlers
    /// re-serialise a sub-node and pass it in, e.g. jsonData["terminalInfo"]?.ToJson(). A JSON null
    /// node therefore passes a null string, and several callers test the result for null before
    /// they use it.
    /// </summary>
    public T Parse<T>(string data)
    {
        return JsonMapper.ToObject<T>(data);
    }

    //cmid == 1 绑定角色
    //cmid == 2 上传位置
    //cmid == 3 修改玩家头像
    //cmid == 5 修改玩家名字
    //cmid == 6 修改玩家留言板
    //cmid == 10 创建基站 
    //cmid == 17 玩家背包数据
    //cmid == 20 删除不叠加物品
    //cmid == 21 删除叠加物品
    //cmid == 27 终端信息
    //cmid == 30 基站充能
    //cmid == 32 个人补给站升级
    //cmid == 33 个人补给站给终端充能
    //cmid == 34 选择阵营 
    //cmid == 35 个人补给站详细信息
    //cmid == 36 基站详细信息
    //cmid == 37 周围信息
    //cmid == 39 使用物品 
    //cmid == 41 进入副本 
    //cmid == 42 离开副本 
    //cmid == 43 个人补给站收
    //cmid == 45 个人补给站开
    //cmid == 46 连线
    //cmid == 50 占领
    //cmid == 51 拾取操作物品
    //cmid == 52 使用经验卡升级
    //cmid == 53 结算抽奖
    //cmid == 54 聊天服务器Token
    //cmid == 55 发送私聊
    //cmid == 56 申请添加好友
    //cmid == 57 删除和别的玩家的添加消息
    //cmid == 58 同意添加好友
    //cmid == 59 获取等待对方通过的列表
    //cmid == 60 获取好友列表
    //cmid == 61 基站收集请求
    //cmid == 62 基站副本请求进入
    //cmid == 63 基站副本请求建设
    //cmid == 64 离开基站副本地图
    //cmid == 65 离开基站副本地图结算
    //cmid == 66 基站副本建筑升级
    //cmid == 67 基站副本建筑修理
    //cmid == 68 添加物品
    //cmid == 69 强化终端添加装备
    //cmid == 70 强化终端卸下装备
    //cmid == 71 终端强化添加
    //cmid == 72 终端强化卸下
    //cmid == 73 使用合成图纸
    //cmid == 74 合成
    //cmid == 75 玩家拥有的合成图纸
    //cmid == 76 玩家申请交易
    //cmid == 77 玩家同意和另外玩家交易
    //cmid == 78 玩家确认交易放东西进入
    //cmid == 79 确认交易（双方都确认 触发交易）
    //cmid == 80 执行关闭交易
    //cmid == 81 治疗包
    //cmid == 82 攻城炸弹
    //cmid == 83 副本受伤
    //cmid == 84 获取别的玩家信息
    //cmid == 85 获取可以连接的key数组
    //cmid == 86 拒绝玩家申请交易
    //cmid == 87 发送在线心跳包
    //cmid == 88 GetStationLevel
    //cmid == 89 获取战绩
    //cmid == 90 检索排行榜
    //cmid == 91 检索排行榜具体某个榜单
    //cmid == 92 AR副本装备使用
    //cmid == 93 同步能量
    //cmid == 94 摧毁建筑奖励
    //cmid == 95 基站加成
    //cmid == 96 丢弃基站key
    //cmid == 97 基站key充能到玩家终端
    //cmid == 98 灵徒
    //cmid == 99 基站副本信息
    //cmid == 100 加装核心
    //cmid == 101 玩家重新进入游戏
    //cmid == 102 创建角色名字
    //cmid == 103 创建角色头像
    //cmid == 104 创建阵营信息
    //cmid == 105 创建角色头像回传
    //cmid == 106 大地图开宝箱
    //cmid == 107 建造和升级秒建
    //cmid == 108 建造完成
    //cmid == 109 获得金钱
    //cmid == 110 获得经验
    //cmid == 111 损耗终端能量
    //cmid == 112 获取当前地址
    //cmid == 113 获取地址后调用突破CODE
    //cmid == 114 阵营区域对比
    //cmid == 115 检查基站是否可以收集
    //cmid == 116 检查基站是否可以占领
    //cmid == 118 基站副本摧毁建筑
    //cmid == 119 交换装备 协议
    //cmid == 120 获取基站资源产出数量
    //cmid == 121 是否可以加装核心
    //cmid == 122 金手指添加经验
    //cmid == 123 金手指添加金币
    //cmid == 124 上传图片需要的TOKEN
    //cmid == 125 基站审核
    public void  OnMsg(int cmid, JsonData jsonData)
    {
        // Each if below compares cmid with a different constant, so at most one handler runs per
        // reply, and a cmid with no branch, such as 117, does nothing. Only the cmid 1 and cmid 2
        // branches are inside this try. An exception thrown by any later handler is not caught
        // here and reaches whatever called OnMsg.
        try
        {
            // The cmid 1 reply carries the player profile. OnEnter stores it and requests cmid 27.
            // That reply runs OnTerminal, which calls LoginSuc while the game state is still
            // GAME_Logining.
            if (cmid == 1)
            {
                OnEnter(jsonData);
            }
            if (cmid == 2)
            {
                Debuger.Log("上报位置" + jsonData.ToJson());
                // OnUpPos sets mIsCanUpPos back to true before it reads any field. If a later
                // field is missing and the catch below swallows the error, the gate is already
                // open again.
                OnUpPos(jsonData);
            }
        }
        catch (Exception ex)
        {
            // The cmid and the full exception text are logged, and the reply is then dropped.
            // Execution continues into the checks below, but none of them match cmid 1 or 2.
            Debuger.Log(string.Format("OnMsg{0} 发现错误:{1}", cmid, ex.ToString()));
        }
        //玩家上传图片Token
        if (cmid == 3)
        {
            Debuger.Log("玩家上传图片Token");
            // The token and key go to SetHeadToken, which is the same call FirstPhoto makes for
            // the first-login head image.
            OnGetUpHeadInfo(jsonData);
        }
        //玩家修改名字
        if (cmid == 5)
        {
            Debuger.Log("修改玩家名字" + jsonData.ToJson());
            // OnChangeName stores the new name only when isRepeat is 0. UI_ChangeName, if it is
            // showing, receives the raw code whatever its value.
            OnChangeName(jsonData);
        }
        //修改玩家留言板
        if (cmid == 6)
        {
            Debuger.Log("修改玩家留言板" + jsonData.ToJson());
            OnChangeSing(jsonData);
        }

        if (cmid == 9)
        {
            // The cmid 9 reply has no effect beyond this log line.
            Debuger.Log("发送聊天" + jsonData.ToJson());
        }
        //创建基站
        if (cmid == 10)
        {
            Debuger.Log("创建基站");
            // OnCreatStation places the new fortress entity on the map and awards exp when
            // fortressInfo parses. On any 200 it ends by refetching the backpack with cmid 17.
            OnCreatStation(jsonData);
        }
        //玩家背包数据
        if (cmid == 17)
        {
            Debuger.Log("玩家背包数据" + jsonData.ToJson());
            // Backpack replies arrive here both when the UI asks for them and from the many
            // handlers that send cmid 17 after changing items. The whole reply goes to
            // DATA_PlayerInfo.OnBackPack.
            OnPlayerPackage(jsonData);
        }
        //删除不叠加物品
        if (cmid == 20)
        {
            Debuger.Log("删除不叠加物品" + jsonData.ToJson());
            // cmid 20 and cmid 21 share OnDeletePackItem because both replies carry the same
            // deleteStatus, extractItemNum and extractItemId fields.
            OnDeletePackItem(jsonData);
        }
        //删除叠加物品
        if (cmid == 21)
        {
            Debuger.Log("删除叠加物品" + jsonData.ToJson());
            OnDeletePackItem(jsonData);
        }
        //终端信息
        if (cmid == 27)
        {
            Debuger.Log("终端信息" + jsonData.ToJson());
            // Besides storing terminal data, OnTerminal completes a pending login by calling
            // LoginSuc when Global.GameState is still GAME_Logining.
            OnTerminal(jsonData);
        }
        //获取探测信息
        if (cmid == 28)
        {
            Debuger.Log("探测信息" + jsonData.ToJson());
            // OnGetScanInfo treats codes 1, 2 and 4 as failures. Every other code, 200 included,
            // is handled as a successful scan.
            OnGetScanInfo(jsonData);
        }
        //基站充能
        if (cmid == 30)
        {
            Debuger.Log("基站充能" + jsonData.ToJson());
            // On success, OnStationCharge plays action 2 on mCurClickFortressRole. That field has
            // to refer to the fortress that was just charged.
            OnStationCharge(jsonData);
        }
        //个人补给站升级
        if (cmid == 32)
        {
            Debuger.Log("个人补给站升级" + jsonData.ToJson());
            // The reply's money value is written as the new total, without any status check.
            OnPersonalStationUPLevel(jsonData);
        }
        //个人补给站给终端充能
        if (cmid == 33)
        {
            Debuger.Log("个人补给站给终端充能" + jsonData.ToJson());
            // On 200 the terminal energy becomes the reply's terminalEnergy value.
            OnChargeDepotToTerminal(jsonData);
        }
        //选择阵营
        if (cmid == 34)
        {
            Debuger.Log("选择阵营" + jsonData.ToJson());
            // OnChoseSide stores the new camp. When fortress ids are sent it recolours those
            // fortresses through SceneCtrl, and it moves the player's public chat entry to the new
            // camp.
            OnChoseSide(jsonData);
        }
        //个人补给站详细信息
        if (cmid == 35)
        {
            Debuger.Log("个人补给站详细信息" + jsonData.ToJson());
            OnPersonalStationInfo(jsonData);
        }
        //基站详细信息
        if (cmid == 36)
        {
            Debuger.Log("基站详细信息" + jsonData.ToJson());
            // OnStationInfo fills whichever of UI_BStationNInfo, UI_BStationDetail and
            // UI_FortressKeyDetail is showing. The key detail path also requests cmid 95 for the
            // same fortress.
            OnStationInfo(jsonData);
        }

        //周围信息
        if (cmid == 37)
        {
            Debuger.Log("周围信息" + jsonData.ToJson());
            // OnAroundInfo appends lines, areas and entities to SceneCtrl's pending add lists,
            // then calls LoadEntity once for the whole batch.
            OnAroundInfo(jsonData);
        }
        //使用物品
        if (cmid == 39)
        {
            Debuger.Log("使用物品" + jsonData.ToJson());
            // OnUsePackItem removes the consumed item locally from lessInfo rather than refetching
            // the backpack.
            OnUsePackItem(jsonData);
        }
        //进入副本
        if (cmid == 41)
        {
            Debuger.Log("进入副本" + jsonData.ToJson());
            // On success the AR battle flag from the reply is stored on DATA_ARCopyinfo as a long.
            OnEnterBattle(jsonData);
        }
        //离开副本
        if (cmid == 42)
        {
            Debuger.Log("离开副本" + jsonData.ToJson());
            // OnLeaveBattle forces portrait orientation before it looks at the status, so the
            // screen turns back even when the result is a loss or an unknown code.
            OnLeaveBattle(jsonData);
        }
        //个人补给站收
        if (cmid == 43)
        {
            Debuger.Log("个人补给站shou" + jsonData.ToJson());
            OnPersonalStationClose(jsonData);
        }
        //个人补给站开
        if (cmid == 45)
        {
            Debuger.Log("个人补给站" + jsonData.ToJson());
            OnPersonalStationOpen(jsonData);
        }
        //连线
        if (cmid == 46)
        {
            Debuger.Log("连线" + jsonData.ToJson());
            // OnCreateLine ends connect-line mode on success and collects only the areas that are
            // new to the scene data for the creation animation.
            OnCreateLine(jsonData);
        }
        //占领
        if (cmid == 50)
        {
            Debuger.Log("占领" + jsonData.ToJson());
            // OnOccupyStation awards exp. If the main UI exists, it also plays an item 18 award at
            // the entered fortress position.
            OnOccupyStation(jsonData);
        }
        //玩家拾取操作物品
        if (cmid == 51)
        {
            Debuger.Log("玩家拾取操作物品背包" + jsonData.ToJson());
            // A successful pick-up adds the reply's energy and money increments straight onto the
            // stored values.
            OnPickUpItem(jsonData);
        }
        //终端升级
        if (cmid == 52)
        {
            Debuger.Log("终端升级" + jsonData.ToJson());
            // OnTerminalUp applies the new level, experience, battle values and strengthen values,
            // then refreshes every terminal-related window that exists.
            OnTerminalUp(jsonData);
        }
        if (cmid == 53)
        {
            // The cmid 53 reply is logged and not otherwise handled.
            Debuger.Log("结算抽奖" + jsonData.ToJson());
        }
        //聊天服务器Token
        if (cmid == 54)
        {
            Debuger.Log("聊天服务器Token");
            // OnChatServerToken opens the push connection to the notice server with this token,
            // then initialises TPushHandler.
            OnChatServerToken(jsonData);
        }
        //发送私聊
        if (cmid == 55)
        {
            Debuger.Log("发送私聊" + jsonData.ToJson());
            OnSendPrivateChat(jsonData);
        }

        //申请添加好友
        if (cmid == 56)
        {
            Debuger.Log("申请添加好友" + jsonData.ToJson());
            // Every cmid 56 reply shows the same tip, and the payload is not inspected.
            OnApplyFriend(jsonData);
        }

        //通过申请好友
        if (cmid == 58)
        {
            Debuger.Log("通过申请好友" + jsonData.ToJson());
            // Both the pending application list and the friend list are refreshed after an accept,
            // whatever addStatus says.
            OnAcceptApply(jsonData);
        }

        //拒绝添加好友
        if (cmid == 57)
        {
            Debuger.Log("拒绝添加好友" + jsonData.ToJson());
            // OnDeleteApply only refreshes the pending application list.
            OnDeleteApply(jsonData);
        }

        //申请列表
        if (cmid == 59)
        {
            Debuger.Log("申请列表" + jsonData.ToJson());
            // OnGetAddFriendList raises mIsHaveFriendApply when the pending list is non-empty. It
            // clears the flag once the add panel is open and has been redrawn.
            OnGetAddFriendList(jsonData);
        }
        //联系人列表
        if (cmid == 60)
        {
            Debuger.Log("联系人列表" + jsonData.ToJson());
            // OnGetFriendList rebuilds the contact list with mGuider at the head, followed by the
            // server's friends in reply order.
            OnGetFriendList(jsonData);
        }
        //基站收集请求
        if (cmid == 61)
        {
            Debuger.Log("基站收集" + jsonData.ToJson());
            // OnStationCollection adds the collected items to the local backpack and then
            // refetches the backpack with cmid 17 as well.
            OnStationCollection(jsonData);
        }
        //基站副本请求进入
        if (cmid == 62)
        {
            Debuger.Log("进入基站副本" + jsonData.ToJson());
            // OnEnterStationCopy drops a success reply when the fortress being entered no longer
            // matches the chosen station.
            OnEnterStationCopy(jsonData);
        }
        //基站副本请求建设
        if (cmid == 63)
        {
            Debuger.Log("基站副本建设" + jsonData.ToJson());
            // On 200 the new structure is staged in mTempBuildInfo before
            // StationCopyCtrl.OnApplyBuildSuc is called.
            OnStationCopyBuild(jsonData);
        }
        //离开基站副本地图
        if (cmid == 64)
        {
            Debuger.Log("离开基站副本" + jsonData.ToJson());
            // OnQuitStationCopy does not read this reply. It reports the current energy and
            // terminal level back with cmid 83.
            OnQuitStationCopy(jsonData);
        }
        //离开基站副本地图结算
        if (cmid == 65)
        {
            Debuger.Log("基站结算" + jsonData.ToJson());
            // Settlement adds up to three exp bonuses, reports energy with cmid 83 and refetches
            // the backpack with cmid 17.
            OnStationCopyResult(jsonData);
        }

        //基站副本建筑升级
        if (cmid == 66)
        {
            Debuger.Log("基站建筑升级" + jsonData.ToJson());
            // OnStationBuildLevelUp converts the server grid index to a client index before it
            // updates the building.
            OnStationBuildLevelUp(jsonData);
        }
        //基站副本建筑维修
        if (cmid == 67)
        {
            Debuger.Log("基站建筑维修" + jsonData.ToJson());
            // A successful repair sets both the terminal energy and mCurHp to the reply's
            // terminalEnergy.
            OnStationBuildFix(jsonData);
        }
        //添加物品
        if (cmid == 68)
        {
            // The cmid 68 reply is logged only.
            Debuger.Log("添加物品" + jsonData.ToJson());
        }
        //添加装备
        if (cmid == 69)
        {
            Debuger.Log("添加装备" + jsonData.ToJson());
            // OnCarryEquip writes slot data only for equipmentBarType 1, then requests terminal
            // info with cmid 27 so OnTerminal re-derives the main weapon.
            OnCarryEquip(jsonData);
        }
        //卸下装备
        if (cmid == 70)
        {
            Debuger.Log("卸下装备" + jsonData.ToJson());
            OnTakeOffEquip(jsonData);
        }

        //终端强化添加装备
        if (cmid == 71)
        {
            Debuger.Log("终端强化添加装备" + jsonData.ToJson());
            // OnTCarryEquip writes the strengthen item into terminalStrengthen at strengthenIndex
            // and rebuilds the equipped dictionary.
            OnTCarryEquip(jsonData);
        }
        //终端强化卸下装备
        if (cmid == 72)
        {
            Debuger.Log("终端强化卸下装备" + jsonData.ToJson());
            OnTTakeOffEquip(jsonData);
        }
        //使用图纸
        if (cmid == 73)
        {
            Debuger.Log("使用合成图纸" + jsonData.ToJson());
            // OnUseRecipesItem removes the used recipe item locally and names it in a tip.
            OnUseRecipesItem(jsonData);
        }
        //合成
        if (cmid == 74)
        {
            Debuger.Log("合成" + jsonData.ToJson());
            // OnGetSynthesize subtracts lessMoney, removes the consumed items, adds the produced
            // items and builds one result line per produced entry.
            OnGetSynthesize(jsonData);
        }
        //掌握的合成图纸
        if (cmid == 75)
        {
            Debuger.Log("掌握的合成图纸" + jsonData.ToJson());
            // The known recipe list is replaced only when synList is an array.
            OnGetRecipesList(jsonData);
        }

        if (cmid == 76)
        {
            Debuger.Log("玩家申请和另外玩家交易" + jsonData.ToJson());
            // On 200, OnGetTradeApply records the trade partner id from playerBId.
            OnGetTradeApply(jsonData);
        }
        if (cmid == 77)
        {
            // The cmid 77 reply is only logged, as are cmid 79, 80 and 86 below.
            Debuger.Log("玩家同意和另外玩家交易" + jsonData.ToJson());
        }
        if (cmid == 78)
        {
            Debuger.Log("玩家确认放东西进入并锁定" + jsonData.ToJson());
            // OnTradeLock calls UI_TradeWindow.DoLock on 200 and maps codes 1 to 5 to tips.
            OnTradeLock(jsonData);
        }
        if (cmid == 79)
        {
            Debuger.Log("确认交易（双方都确认 触发交易）" + jsonData.ToJson());
        }
        if (cmid == 80)
        {
            Debuger.Log("执行关闭交易" + jsonData.ToJson());
        }
        //使用治疗包
        if (cmid == 81)
        {
            Debuger.Log("治疗包" + jsonData.ToJson());
            OnUseHealEquip(jsonData);
        }
        //使用攻城炸弹
        if (cmid == 82)
        {
            Debuger.Log("攻城炸弹" + jsonData.ToJson());
            OnUseBoomEquip(jsonData);
        }
        //基站副本受伤
        if (cmid == 83)
        {
            Debuger.Log("基站副本受伤" + jsonData.ToJson());
            // cmid 83 is the reply to the energy report sent by OnQuitStationCopy and
            // OnStationCopyResult. OnGetHeartInCopy applies the energy the server returns.
            OnGetHeartInCopy(jsonData);
        }
        //获取其他玩家信息
        if (cmid == 84)
        {
            Debuger.Log("获取其他玩家信息" + jsonData.ToJson());
            // OnGetOtherInfo copies the other player's fields into UI_OtherPlayerInfo and redraws
            // that window only when it is built.
            OnGetOtherInfo(jsonData);
        }
        //获取可以连接的key数组
        if (cmid == 85)
        {
            Debuger.Log("获取可以连接的key" + jsonData.ToJson());
            // OnGetFortressKeys empties mConnetKeysList before reading the reply, so a reply
            // without fortressKeys leaves the list empty.
            OnGetFortressKeys(jsonData);
        }
        //拒绝玩家申请交易
        if (cmid == 86)
        {
            Debuger.Log("拒绝玩家申请交易" + jsonData.ToJson());
        }
        // OnLine
        if (cmid == 87)
        {
            Debuger.Log("OnLine" + jsonData.ToJson());
            // Heartbeat reply. The gate is set back to true here, and OnRequestErr does the same
            // when cmid 87 fails, so both outcomes reopen it.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpOnline = true;
        }
        //GetStationLevel
        if (cmid == 88)
        {
            Debuger.Log("GetStationLevel" + jsonData.ToJson());
            // OnGetStaionLevel passes the level to the first fortress role whose entity id matches
            // fortressId.
            OnGetStaionLevel(jsonData);
        }
        //获取战绩
        if (cmid == 89)
        {
            Debuger.Log("获取战绩" + jsonData.ToJson());
            // OnPlayerRecord refreshes the achievement window even when recordInfo does not parse.
            OnPlayerRecord(jsonData);
        }
        //获取排行榜
        if (cmid == 90)
        {
            Debuger.Log("玩家获取自己的排行榜信息" + jsonData.ToJson());
            // OnGetRankList stores the player's own rank and value for four boards, then opens the
            // rank window.
            OnGetRankList(jsonData);
        }
        if (cmid == 91)
        {
            Debuger.Log("玩家获取具体排行榜信息" + jsonData.ToJson());
            // OnGetRankListDetail rebuilds CurOtherInfos from the parallel name and value arrays
            // in the reply.
            OnGetRankListDetail(jsonData);
        }
        //装备使用
        if (cmid == 92)
        {
            // The cmid 92 reply is logged only.
            Debuger.Log("AR副本装备使用" + jsonData.ToJson());
        }
        //同步终端能量
        if (cmid == 93)
        {
            Debuger.Log("Sync Energy" + jsonData.ToJson());
            // As with cmid 87, mIsCanSyncEnergy is reset both here and by OnRequestErr when cmid
            // 93 fails.
            OnSyncTEngergy(jsonData);
        }
        //摧毁建筑奖励
        if (cmid == 94)
        {
            Debuger.Log("摧毁建筑奖励" + jsonData.ToJson());
            // OnDesBuildReward records a reward unless the reply's itemId is -1.
            OnDesBuildReward(jsonData);
        }
        //基站加成
        if (cmid == 95)
        {
            Debuger.Log("基站加成" + jsonData.ToJson());
            // OnForressAVS replaces mStationCopyAVData, the same field OnEnterStationCopy fills
            // from its avs node.
            OnForressAVS(jsonData);
        }
        if (cmid == 96)
        {
            Debuger.Log("丢弃基站key" + jsonData.ToJson());
            // OnDeleteKey runs the same extract tip and award animation as a successful
            // OnDeletePackItem, but without checking a status.
            OnDeleteKey(jsonData);
        }
        if (cmid == 97)
        {
            Debuger.Log("基站key充能" + jsonData.ToJson());
            // When the key detail window is showing, OnKeyReCharge requests cmid 36 for that
            // fortress. The cmid 36 reply then requests cmid 95, so one recharge can lead to three
            // replies here.
            OnKeyReCharge(jsonData);
        }

        //获取灵徒消息
        if (cmid == 98)
        {
            Debuger.Log("获取灵徒通知" + jsonData.ToJson());
            // OnGetGuiderMsg uses the reply's kind field to file the messages as world, camp,
            // situation or private.
            OnGetGuiderMsg(jsonData);
        }
        if (cmid == 99)
        {
            Debuger.Log("基站建筑信息" + jsonData.ToJson());
            // OnGetFortressCopyInfo builds a StationCopyRole on the map for a fortress unless a
            // live role already exists for that id.
            OnGetFortressCopyInfo(jsonData);
        }
        if (cmid == 100)
        {
            Debuger.Log("加装核心" + jsonData.ToJson());
            // On 200, OnAddCore consumes one core item locally and raises the clicked fortress to
            // the returned level.
            OnAddCore(jsonData);
        }

        if (cmid == 101)
        {
            Debuger.Log("玩家尝试进入游戏服务器");
            // TryEnterGame uses the three whetherHave flags to choose between UI_IDCard and one of
            // the UI_TitleCreat steps.
            TryEnterGame(jsonData);
        }
        if (cmid == 102)
        {
            Debuger.Log("玩家第一次登陆，创建玩家名称");
            // On 200, FirstName advances UI_TitleCreat to step 5. That is the step TryEnterGame
            // opens for a player who has a name but no head image.
            FirstName(jsonData);
        }

        if (cmid == 103)
        {
            Debuger.Log("玩家第一次登陆，创建玩家头像");
            // FirstPhoto stores the upload token and key, then opens UI_UpHeadFirst.
            FirstPhoto(jsonData);
        }
        if (cmid == 104)
        {
            Debuger.Log("玩家第一次登陆，创建阵营信息");
            // On 200, FirstCamp advances UI_TitleCreat to step 9.
            FirstCamp(jsonData);
        }
        if (cmid == 105)
        {
            Debuger.Log("玩家第一次登陆，创建玩家头像");
            // FirstPhotoBack passes whetherHaveHeadImage to UI_TitleCreat.OnCreateHeadEnd.
            FirstPhotoBack(jsonData);
        }
        if (cmid == 106)
        {
            Debuger.Log("玩家大地图开宝箱!");
            // OnOpenChest adds the chest items to the backpack and also to the chest's
            // mChestReward list, which feeds the award animation.
            OnOpenChest(jsonData);
        }

        if (cmid == 107)
        {
            Debuger.Log("建造和升级加速！");
            // OnStationBuildLevelUpSpeedUp finds the build by id and server position and completes
            // its construction or upgrade effect.
            OnStationBuildLevelUpSpeedUp(jsonData);
        }
        if (cmid == 108)
        {
            Debuger.Log("建筑升级或建造完成!");
            // OnBuildingFinsh does the same matching and effect completion, but without any status
            // code.
            OnBuildingFinsh(jsonData);
        }
        if (cmid == 109)
        {
            Debuger.Log("获得金钱");
            // The reply carries the money total, which SetPlayerMoney stores unchanged.
            OnMoneyAdd(jsonData);
        }
        if (cmid == 110)
        {
            Debuger.Log("获得经验!");
            // The reply carries currentExperience, applied with SetTCurExp rather than the
            // SetTCurExpADD increment that other handlers use.
            OnExpAdd(jsonData);
        }
        if (cmid == 111)
        {
            Debuger.Log("损耗能量!");
            // The new electricEnergy is written to both the terminal data and mCurHp.
            OnEnergyChange(jsonData);
        }

        if (cmid == 112)
        {
            Debuger.Log("获得地址");
            // The address text goes straight to the main UI.
            OnGetCurAddress(jsonData);
        }
        if (cmid == 113)
        {
            Debuger.Log("开始云破解");
            // On 200, OnCloudCrack sets money to the reply's total and runs UI_Chest.DoCodeCloud.
            OnCloudCrack(jsonData);
        }
        //获取阵营对比
        if (cmid == 114)
        {
            Debuger.Log("获取阵营区域对比");
            // OnGetCampArea keeps the previous camp area totals on the progress bar before it
            // stores the new ones.
            OnGetCampArea(jsonData);
        }
        if (cmid == 115)
        {
            Debuger.Log("检查基站是否可以收集");
            // OnCheckWhetherCanCollect is only a pre-check. On 200, UI_BStationNInfo.OnPreCollect
            // continues the collect flow.
            OnCheckWhetherCanCollect(jsonData);
        }
        if (cmid == 116)
        {
            Debuger.Log("是否可以占领基站");
            // On 200, OnCheckWhetherCanControl hands over to OnPreControl on the info window if it
            // is showing, otherwise to the entered fortress role.
            OnCheckWhetherCanControl(jsonData);
        }
        if (cmid == 118)
        {
            Debuger.Log("摧毁建筑");
            // OnDestoryBuildInCopy frees the grid cells of the destroyed build before it removes
            // the build.
            OnDestoryBuildInCopy(jsonData);
        }

        if (cmid == 119)
        {
            Debuger.Log("交换装备 协议");
            // ChangeEquip redraws the AR equip slot at equipmentBarIndex and requests terminal
            // info with cmid 27.
            ChangeEquip(jsonData);
        }

        if (cmid == 120)
        {
            Debuger.Log("获取基站资源产出数量");
            // The resourceNum value is stored both on the clicked fortress role and on
            // UI_BStationDetail.
            OnGetFortressResourceNum(jsonData);
        }
        if (cmid == 121)
        {
            Debuger.Log("是否可以加装核心");
            // Uses the same status table as cmid 100. On 200 the add-core panel opens through
            // OpenJiaZhuang.
            OnCheckWhetherCanAddCore(jsonData);
        }

        if (cmid == 122)
        {
            Debuger.Log("金手指添加经验");
            // The exp value is applied as the new total with SetTCurExp, not added.
            OnGlodFingerAddEXP(jsonData);
        }
        if (cmid == 123)
        {
            Debuger.Log("金手指添加金币");
            // The money value is applied as the new total.
            OnGlodFingerAddGlod(jsonData);
        }

        if (cmid == 124)
        {
            Debuger.Log("获取上传基站图片需要的TOKEN、INFOTOKEN");
            // OnGetUpPicToken stores key, putToken and infoToken, then starts SceneCtrl.UpPhoto.
            OnGetUpPicToken(jsonData);
        }

        if (cmid == 125)
        {
            Debuger.Log("申请审核基站" + jsonData.ToJson());
            // OnCheckCreateStation clears mIsCheckStation whatever the status.
            OnCheckCreateStation(jsonData);
        }

    }


    /// <summary>
    /// Receives replies the server marks as failed. Every error is logged and passed to
    /// ErrorSolve.OnMsgErrSolve first. After that, two status values also raise a single-button
    /// message box whose confirm button quits the app through ExitByKickOff. All other statuses are
    /// left entirely to ErrorSolve.
    /// </summary>
    public void OnMsgErr(int cmid, JsonData jsonData)
    {
        Debuger.Log("cmid: " + cmid + " OnMsgErr: " + jsonData.ToJson());
        PCompSingleTon<ErrorSolve>.GetIns.OnMsgErrSolve(cmid, jsonData);

        //  "E000":登陆请求
        if (jsonData["status"].ToInt() == 4)
        {
            // Status 4 shows the box only when a LoginUniqueToken is saved. Without a saved key,
            // status 4 has no effect here beyond ErrorSolve. Deleting the key means the next start
            // finds no saved token.
            if (PlayerPrefs.HasKey("LoginUniqueToken"))
            {
                PlayerPrefs.DeleteKey("LoginUniqueToken");
                PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
                // The body text is string 134 with string 269 inserted through string.Format.
                PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(string.Format(StrDicManager.Instance.GetItem(134).Str, StrDicManager.Instance.GetItem(269).Str));
                // The font size is set on the shared message box before it opens, and it stays at
                // 35 for whoever uses the box next unless they reset it.
                PUISingleTon<UI_MessageBox>.GetIns.SetTextFontSize(35);
                PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
                // The confirm handler is attached after OpenUI. Delegate assignment replaces any
                // earlier OnConfirmClk on the shared box.
                PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ExitByKickOff;
            }
        }

        //  "E001":你的账号在游戏中被警告刷屏，您有24小时的禁言时间，被封停的账号可以通过客服了解具体的封禁信息，并申请解封。
        if (jsonData["status"].ToInt() == 272)
        {
            // Status 272 shows string 327 and quits on confirm, whether or not a token is saved.
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(327).Str);
            PUISingleTon<UI_MessageBox>.GetIns.SetTextFontSize(35);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
            PUISingleTon<UI_MessageBox>.GetIns.OnConfirmClk = ExitByKickOff;
        }
    }

    /// <summary>
    /// Confirm callback for both kick-off boxes. Application.Quit closes a built player and is
    /// ignored inside the Unity Editor.
    /// </summary>
    private void ExitByKickOff()
    {
        Application.Quit();
    }

    /// <summary>
    /// Called when a request fails with no usable reply. Login requests (cmid 0 and 1) reset the
    /// login flow. cmid 2, 87 and 93 set their gate flags back to true, the same flags their
    /// success paths set, so a failed request reopens the gate just as a completed one does. All
    /// other cmids are only logged.
    /// </summary>
    public void OnRequestErr(int cmid)
    {
        Debuger.Log("OnRequestErr cmid:" + cmid);
        if (cmid == 0)
        {
            PCompSingleTon<LoginLoadCtrl>.GetIns.ResetLogin();
        }
        if (cmid == 1)
        {
            PCompSingleTon<LoginLoadCtrl>.GetIns.ResetLogin();
        }
        if (cmid == 2)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpPos = true;
        }
        if (cmid == 87)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpOnline = true;
        }
        if (cmid == 93)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanSyncEnergy = true;
        }
    }

    //cmid == 0
    public void OnAuthA(string str)
    {
        // Authentication reply as a raw string, parsed here rather than through OnMsg.
        // authenStatus 1, 2 and 3 each show a different string in the single-button box. 200 keeps
        // the token and closes the login window. Any other status only produces the log line.
        JsonData jsonData = JsonMapper.ToObject(str);

        Debuger.Log("OnAuthA");
        int statu = jsonData["authenStatus"].ToInt();

        if (statu == 1)
        {
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(270).Str);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        }

        if (statu == 2)
        {
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(271).Str);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        }

        if (statu == 3)
        {
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(333).Str);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        }
        if (statu == 200)
        {
            // The token is kept in Global.AuthToken and persisted under LoginUniqueToken. That is
            // the key OnMsgErr deletes for status 4 and TryEnterGame deletes for code 2.
            Global.AuthToken = jsonData["tk"].ToString();
            PlayerPrefs.SetString("LoginUniqueToken", Global.AuthToken);
            // The state becomes GAME_Authed before the login window closes, so anything reacting
            // to the close already sees the authed state.
            Global.GameState = EGameState.GAME_Authed;
            PUISingleTon<UI_LoginWindow>.GetIns.CloseUI();
        }
    }

    //cmid = 4
    public void OnCaptcha(string str)
    {
        // Captcha request reply, also a raw string. applyStatus 200 shows string 272 and 1 shows
        // string 279. Other values produce only the log line.
        JsonData jsonData = JsonMapper.ToObject(str);
        Debuger.Log("OnCaptcha" + jsonData.ToJson());
        int statu = jsonData["applyStatus"].ToInt();
        if (statu == 200)
        {
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(272).Str);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        }
        if (statu == 1)
        {
            PUISingleTon<UI_MessageBox>.GetIns.mTipContent = EMSGBOX_CONTENT.SingleBtn;
            PUISingleTon<UI_MessageBox>.GetIns.SetContentStr(StrDicManager.Instance.GetItem(279).Str);
            PUISingleTon<UI_MessageBox>.GetIns.OpenUI();
        }
    }
    //cmid = 1
    void OnEnter(JsonData jsinData)
    {
        // Parses playerInfo into PlayerData. When parsing yields nothing, none of the setup below
        // runs, including the cmid 27 request, so this reply does not lead to OnTerminal.
        PlayerData gameData = Parse<PlayerData>(jsinData["playerInfo"]?.ToJson());
        if (gameData != null)
        {
            // The profile is stored first, and the friend refresh and both local SQL stores after
            // it key off the same playerId.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.OnPlayerData(gameData);
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshFriendList();
            // playerId is cast to int for both SQL managers, so both open their store for the same
            // id.
            PCompSingleTon<SQL_LocalMsgManager>.GetIns.Init((int)gameData.playerId);

            PCompSingleTon<SQL_TrackManager>.GetIns.Init((int)gameData.playerId);
            // Track records are pruned with a cutoff of 7200 below the current Unix timestamp. At
            // a timestamp of 1,000,000 the cutoff passed is 992,800. Init on the same manager runs
            // just before this.
            PCompSingleTon<SQL_TrackManager>.GetIns.DeleteTrackRecord(PCompSingleTon<PSTime>.GetIns.DateTimeToUnixTimestamp(DateTime.Now) - 7200);
            JsonData send2 = new JsonData();
            // An empty body is enough for cmid 27. Its reply is handled by OnTerminal.
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(27, send2);//请求玩家终端信息
        }
    }

    //cmid = 2
    void OnUpPos(JsonData jsinData)
    {
        // The position gate reopens before anything else is read. posStr is compared with
        // mCurGPSAreaIndex: with no stored mark it is stored silently, a different mark is stored
        // and triggers SceneCtrl.GetAroundInfo, and an equal mark changes nothing. Example: empty
        // then "A" stores A; "A" then "A" does nothing; "A" then "B" stores B and refreshes the
        // surroundings.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanUpPos = true;
        bool anChange = jsinData["isChangeArea"].ToString().ToBool();
        string mark = jsinData["posStr"].ToString();
        if (string.IsNullOrEmpty(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSAreaIndex))
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSAreaIndex = mark;
        }
        else if (mark != PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSAreaIndex)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurGPSAreaIndex = mark;
            PCompSingleTon<SceneCtrl>.GetIns.GetAroundInfo();
        }

    }

    //cmid == 27
    void OnTerminal(JsonData jsonData)
    {
        //进游戏
        if (Global.GameState == EGameState.GAME_Logining)
        {
            // LoginSuc is checked before terminalInfo is parsed, so the login completes even if
            // the payload is empty or fails to parse.
            PCompSingleTon<LoginLoadCtrl>.GetIns.LoginSuc();
        }

        // All the updates below depend on a parsed TerminalInfo. A null result skips every data
        // change and UI refresh.
        TerminalInfo gameData = Parse<TerminalInfo>(jsonData["terminalInfo"]?.ToJson());
        if (gameData != null)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.OnTerminalInfo(gameData);
            // mIsTerminalCanUp is recomputed only after OnTerminalInfo has stored the new terminal
            // data.
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();

            // Slot 0 of arEquipmentBar decides the main weapon. An id above 0 is looked up in
            // EquipManager. Otherwise an empty Equip is stored, so mMyMainWeaponTbInfo does not
            // keep a weapon that has been removed.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo = EquipManager.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId);
            }
            else
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo = new Equip();
            }

            if (PUISingleTon<UI_TerminalWindow>.IsBuild && PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.OnGetTerminalInfo();
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.UpdateAttackValue();
            }

            // Main UI tips refresh only outside station copies and while Main.Ins.mIsReal is
            // false. The same guard recurs in most handlers that touch UpdateUITip.
            if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }

            // UI_TitleCreat and UI_IDCard are the screens TryEnterGame opens, so while either
            // exists this reply also fetches the backpack through cmid 17.
            if (PUISingleTon<UI_TitleCreat>.IsBuild || PUISingleTon<UI_IDCard>.IsBuild)
            {

                JsonData send2 = new JsonData();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息
            }
            if (PUISingleTon<UI_TerminalWindow>.IsBuild && PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.mIsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.UpdateUI(false);
                }
            }
        }
    }

    //cmid == 52
    void OnTerminalUp(JsonData jsonData)
    {
        // updateStatus 200 is a level-up. The info object carries level, experience, a nested info
        // object with battle values, and terminalStrengthenAVS. Codes 1, 2 and 3 are recognised
        // but change nothing and show no tip.
        int code = jsonData["updateStatus"].ToInt();
        if (code == 200)//升级成功
        {
            JsonData info = jsonData["info"];
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level = info["level"].ToInt();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.currentExperience = info["experience"].ToInt();
            // The table row is looked up with key 1 and the new level, for example (1, 6) after
            // reaching level 6.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData = TerminalManager.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level);

            // The parsed battle values replace baseValue as a whole object.
            var data = Parse<TerminalBattleInfo>(info["info"]?.ToJson());
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.baseValue = data;
            JsonData terminalStrengthenAVS = info["terminalStrengthenAVS"];
            // Strengthen values are copied by index into the existing array, which must already
            // have at least as many slots as the reply sends.
            if (terminalStrengthenAVS != null && terminalStrengthenAVS.IsArray)
            {
                for (int i = 0; i < terminalStrengthenAVS.Count; i++)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthenAVS[i] = terminalStrengthenAVS[i].ToInt();
                }
            }
            // SyncTerminalInfo runs only after baseValue and the strengthen values are in place.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SyncTerminalInfo();

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();

            // Energy is set to MaxEnergy, which is read after SyncTerminalInfo has run.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;

            // When the new level's row has a positive CostID0, CostID1 or CostID2, the backpack is
            // refetched through cmid 17.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID0 > 0 || PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID1 > 0 || PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurTbData.CostID2 > 0)
            {

                JsonData send2 = new JsonData();
                PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息
            }

            if (PUISingleTon<UI_TerminalWindow>.IsBuild)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.UpdateUI();
                }

                // The terminal panel's button state and attack value are rechecked whenever that
                // panel is showing, even if the window itself is not.
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mIsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.CheckUpEnable();
                    PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.UpdateAttackValue();
                }

                // DoLvlUp runs whenever the terminal window has been built, whether or not it is
                // showing.
                PUISingleTon<UI_TerminalWindow>.GetIns.DoLvlUp();
            }

            // The main weapon is re-read from slot 0. Unlike OnTerminal, an empty slot does not
            // reset it here.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo = EquipManager.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId);
            }

            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
                if (!Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
                {
                    PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
                }
            }

            if (PCompSingleTon<MainRole>.IsBuild)
            {
                PCompSingleTon<MainRole>.GetIns.UpDateUI();
            }

            if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.mIsShow)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.UpdateLock();
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.UpdateAttackValue();
            }
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_levelup");
            // String 259 is formatted with the new level number.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(259).Str, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level.ToString()));

            // Tip 260 appears when StrengthenModNum grows between the previous level and this one.
            // For example, 3 at level 5 against 2 at level 4 gives 1, so the tip shows; equal
            // values show nothing.
            if (TerminalManager.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level).StrengthenModNum - TerminalManager.Instance.GetItem(1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level - 1).StrengthenModNum > 0)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(260);
            }
        }
        else
        {
            if (code == 1)//"有可强化装备在槽位"
            {

            }

            if (code == 2)//"经验值不足"
            {

            }

            if (code == 3)//"罕见物品不足" 
            {

            }
        }
    }

    //cmid == 89
    void OnPlayerRecord(JsonData jsonData)
    {
        Debuger.Log("OnPlayerRecord" + jsonData.ToJson());
        // The parsed record replaces the stored one through OnRecordInfo. The achievement window
        // is refreshed after this whether or not a record was parsed.
        RecordInfo gameData = Parse<RecordInfo>(jsonData["recordInfo"]?.ToJson());
        if (gameData != null)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.OnRecordInfo(gameData);
        }
        PUISingleTon<UI_AchievementWindow>.GetIns.RefreshData();
    }

    //cmid == 17
    void OnPlayerPackage(JsonData jsonData)
    {
        Debuger.Log("OnPlayerPackage" + jsonData.ToJson());

        // The whole reply, not a sub-node, is parsed as the Package.
        Package gameData = Parse<Package>(jsonData?.ToJson());
        if (gameData != null)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.OnBackPack(gameData);

            // An open trade window redraws both its info and its bag, since the tradable items
            // come from this backpack.
            if (PUISingleTon<UI_TradeWindow>.IsBuild && PUISingleTon<UI_TradeWindow>.GetIns.IsShow)
            {
                PUISingleTon<UI_TradeWindow>.GetIns.UpdateInfoUI();
                PUISingleTon<UI_TradeWindow>.GetIns.UpdateBagUI();
            }

            // Inside a station copy, the list of buildable bag items is rebuilt from the new
            // backpack.
            if (Main.Ins.mIsInStationCopy)
            {
                PCompSingleTon<DATA_StationCopyInfo>.GetIns.SetBagBuildsInfo();
            }

            // The can-level-up flag is recomputed after every backpack load.
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
            if (PUISingleTon<UI_TerminalWindow>.IsBuild)
            {
                // CheckUpEnable runs whenever the terminal window exists, even if it is hidden.
                // The bag panel is redrawn only when the window and the panel are both showing.
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.CheckUpEnable();
                if (PUISingleTon<UI_TerminalWindow>.GetIns.IsShow && PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.mIsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.UpdateUI(false);
                }
            }
            if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }
        }
    }

    //cmid == 39
    void OnUsePackItem(JsonData jsonData)
    {
        // useStatus 200 is success. 20 shows tip 173. Any other code has no visible effect.
        int code = jsonData["useStatus"].ToInt();

        if (code == 200)
        {
            JsonData lessInfo = jsonData["lessInfo"];
            // Removes lessInfo.num units of lessInfo.itemId with a third argument of 0. For
            // example, itemId 300 with num 1 removes one unit.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(lessInfo["itemId"].ToInt(), lessInfo["num"].ToInt(), 0);


            // The energy field is optional. When it is present, it becomes the terminal energy and
            // an energy award plays at the main role's position.
            if (jsonData.ContainsKey("energy"))
            {
                JsonData energy = jsonData["energy"];
                PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(energy.ToInt());
                if (PUISingleTon<UI_MainUI>.IsBuild)
                {
                    PUISingleTon<UI_MainUI>.GetIns.AwardEnergy(0, PCompSingleTon<MainRole>.GetIns.transform.position);
                }
            }

            // An open item detail window is updated in place rather than closed, so it can show
            // the remaining count.
            if (PUISingleTon<UI_ItemDetail>.IsBuild)
            {
                if (PUISingleTon<UI_ItemDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_ItemDetail>.GetIns.UpDateOnOperate();
                }
            }
            if (PUISingleTon<UI_TerminalWindow>.IsBuild && PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.mIsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.UpdateUI(false);
                }
            }
        }
        else if (code == 20)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(173);
        }
    }

    //cmid == 20 || cmid == 21
    void OnDeletePackItem(JsonData jsonData)
    {
        // deleteStatus 1 and 2 show their own tips. 200 closes the item detail window and
        // refetches the backpack through cmid 17 rather than deleting locally. Other codes do
        // nothing.
        int code = jsonData["deleteStatus"].ToInt();

        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(242);
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(343);
        }
        else if (code == 200)
        {
            if (PUISingleTon<UI_ItemDetail>.IsBuild)
            {
                if (PUISingleTon<UI_ItemDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_ItemDetail>.GetIns.CloseSelf();
                }
            }


            JsonData send2 = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息

            // When extractItemNum is positive, tip 342 names the count and the extractItemId item,
            // and the award animation gets one entry per unit. For example, a count of 3 for id
            // 501 becomes [501, 501, 501]. A zero count shows tip 345 instead.
            if (jsonData["extractItemNum"].ToInt() > 0)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(342).Str, jsonData["extractItemNum"].ToInt(), ItemManager.Instance.GetItem(jsonData["extractItemId"].ToInt()).Name));

                List<int> tempID = new List<int>();
                for (int i = 0; i < jsonData["extractItemNum"].ToInt(); i++)
                {
                    tempID.Add(jsonData["extractItemId"].ToInt());
                }
                PUISingleTon<UI_MainUI>.GetIns.AwardItems(tempID, PCompSingleTon<MainRole>.GetIns.transform.position);
            }
            else
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(345);
            }
        }
    }

    //cmid == 28
    void OnGetScanInfo(JsonData jsonData)
    {
        // detectStatus 1 and 2 show a tip and stop. Code 4 also stores the energy sent with the
        // refusal before its tip. All other codes fall through to the success path below.
        int code = jsonData["detectStatus"].ToInt();

        if (code == 1)
        {
            //"探测目标不存在于探测力范围之内"
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(103);
            return;
        }

        if (code == 2)
        {
            //"扫描范围已超出历史完成地区 "
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(104);
            return;
        }

        if (code == 4)
        {
            //"能量值不足"
            int statu = jsonData["energy"].ToInt();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(statu);
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(165);
            return;
        }

        //获取物品信息成功
        JsonData info = jsonData["data"];
        // The success path reads energy from the data object and then passes the whole data object
        // to SceneCtrl.OnGetScanInfo.
        int energy = info["energy"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(energy);
        PCompSingleTon<SceneCtrl>.GetIns.OnGetScanInfo(info);

        // Tip 164 comes last, after the scene has received the scan data.
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(164);
    }

    //cmid == 51
    void OnPickUpItem(JsonData jsonData)
    {
        // Only pickStatus 200 has any effect. Every other code is ignored without a tip.
        int code = jsonData["pickStatus"].ToInt();
        if (code == 200)
        {
            JsonData addEnergy = jsonData["addEnergy"];
            // The increments are added directly to the fields, without SetPlayerEnergy or
            // SetPlayerMoney, which most other handlers use.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy += addEnergy.ToInt();

            JsonData addMoney = jsonData["addMoney"];
            PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money += addMoney.ToInt();

            // Either detail window, if it is showing, gets OnPickUpSuc, and both can fire for the
            // same reply.
            if (PUISingleTon<UI_ItemDetail>.IsBuild)
            {
                if (PUISingleTon<UI_ItemDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_ItemDetail>.GetIns.OnPickUpSuc();
                }
            }

            if (PUISingleTon<UI_FortressKeyDetail>.IsBuild)
            {
                if (PUISingleTon<UI_FortressKeyDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_FortressKeyDetail>.GetIns.OnPickUpSuc();
                }
            }
        }

    }
    //cmid == 41
    void OnEnterBattle(JsonData jsonData)
    {
        // battleStatus 200 allows the AR battle. Any other code shows tip 117.
        int code = jsonData["battleStatus"].ToInt();

        if (code == 200)
        {
            //进入预约地区
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole != null)
            {
                // When a fortress role was being entered, its copy role is cleared by that role's
                // entity id before the AR battle starts.
                PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClearCopyRole(PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.mEntityInfo.id);
            }

            // arBattleFlag is read as text and converted to long rather than read with ToInt.
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mArBattleFlag = jsonData["arBattleFlag"].ToString().ToLong();
            if (PUISingleTon<UI_ARCopyInfo>.IsBuild)
            {
                if (PUISingleTon<UI_ARCopyInfo>.GetIns.IsShow)
                {
                    PUISingleTon<UI_ARCopyInfo>.GetIns.OnCanEnterBattle();
                }
            }
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(117);
        }
    }

    //cmid == 42
    void OnLeaveBattle(JsonData jsonData)
    {
        // settlementStatus 200 applies the rewards and opens UI_BattleWin. Code 2 opens
        // UI_BattleFail. Other codes only rotate the screen.
        int code = jsonData["settlementStatus"].ToInt();
        // The screen turns to portrait and UI_MainAR rechecks orientation before the status is
        // examined.
        Screen.orientation = ScreenOrientation.Portrait;
        PUISingleTon<UI_MainAR>.GetIns.ScreenOrientationCheck();

        if (code == 200)
        {
            stBattleResult arRes;
            arRes = new stBattleResult();
            arRes.time = jsonData["timeStamp"].ToInt();
            // The settlement number is cast straight to EBattleGradeType.
            arRes.grade = (EBattleGradeType)jsonData["settlement"].ToInt();
            arRes.addMo = jsonData["addMoney"].ToInt();
            arRes.addEx = jsonData["addExp"].ToInt();

            JsonData itemArrJson = jsonData["itemArr"];
            // Non-zero itemArr entries are added to the backpack once each with source "Key". Zero
            // entries are kept in the result but not added.
            if (itemArrJson.IsArray)
            {
                arRes.itemArr = new int[itemArrJson.Count];
                for (int i = 0; i < itemArrJson.Count; i++)
                {
                    arRes.itemArr[i] = itemArrJson[i].ToInt();
                    if (arRes.itemArr[i] != 0)
                    {
                        PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(arRes.itemArr[i], 1, 0, "Key");
                    }
                }
            }

            JsonData settlementItemArr = jsonData["settlementItemArr"];
            // Every settlementItemArr entry is added once, zeros included.
            if (settlementItemArr.IsArray)
            {
                arRes.settlementItemArr = new int[settlementItemArr.Count];
                for (int i = 0; i < settlementItemArr.Count; i++)
                {
                    arRes.settlementItemArr[i] = settlementItemArr[i].ToInt();
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(arRes.settlementItemArr[i], 1, 0, "Key");
                }
            }



            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleResult = arRes;

            // Exp is added as an increment with SetTCurExpADD.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExpADD(arRes.addEx);

            // Money is set as a total. 100 held plus an addMoney of 30 passes 130.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(arRes.addMo + (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money);
            // Grade ids are filled from the end of the array. Length 1 sets C; length 2 sets B and
            // C; length 3 sets A, B and C; length 4 sets S, A, B and C. For example, [7, 8, 9]
            // gives A=7, B=8, C=9. Any other length leaves all four grade fields as they were.
            if (arRes.settlementItemArr.Length == 1)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId = arRes.settlementItemArr[0];
            }
            if (arRes.settlementItemArr.Length == 2)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId = arRes.settlementItemArr[0];
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId = arRes.settlementItemArr[1];
            }
            if (arRes.settlementItemArr.Length == 3)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeAId = arRes.settlementItemArr[0];
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId = arRes.settlementItemArr[1];
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId = arRes.settlementItemArr[2];
            }
            if (arRes.settlementItemArr.Length == 4)
            {
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeSId = arRes.settlementItemArr[0];
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeAId = arRes.settlementItemArr[1];
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeBId = arRes.settlementItemArr[2];
                PCompSingleTon<DATA_ARCopyinfo>.GetIns.mGradeCId = arRes.settlementItemArr[3];
            }

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();

            // The main UI root is reactivated before the AR UI closes and the win window opens.
            PUISingleTon<UI_MainUI>.GetIns.mUIRoot.SetActive(true);
            PUISingleTon<UI_MainAR>.GetIns.CloseUI();
            PUISingleTon<UI_BattleWin>.GetIns.OpenUI();

            // The gold animation uses addMoney. The exp animation is played with a value of 0.
            PUISingleTon<UI_MainUI>.GetIns.AwardGold(arRes.addMo, PCompSingleTon<MainRole>.GetIns.transform.position);
            PUISingleTon<UI_MainUI>.GetIns.AwardExp(0, PCompSingleTon<MainRole>.GetIns.transform.position);

            if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }

            // The backpack is refetched after the local item additions above.
            JsonData send2 = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息
        }
        else if (code == 2)
        {
            // The loss path restores the main UI and shows UI_BattleFail, with no rewards applied.
            PUISingleTon<UI_MainUI>.GetIns.mUIRoot.SetActive(true);
            PUISingleTon<UI_MainAR>.GetIns.CloseUI();
            PUISingleTon<UI_BattleFail>.GetIns.OpenUI();

        }
    }

    //cmid == 37
    void OnAroundInfo(JsonData jsonData)
    {

        // Appends to SceneCtrl's pending line, area and entity lists without clearing them, then
        // calls LoadEntity once at the end. A lines, areas or objs value that is not an array is
        // skipped.
        JsonData lines = jsonData["lines"];
        if (lines.IsArray)
        {
            for (int i = 0; i < lines.Count; i++)
            {
                JsonData start = lines[i]["start"];
                JsonData end = lines[i]["end"];

                stLinesInfo temp = new stLinesInfo();
                temp.startId = start["id"].ToInt();
                temp.slatitude = start["latitude"].ToString().ToDouble();
                temp.slongitude = start["longitude"].ToString().ToDouble();

                temp.endId = end["id"].ToInt();
                temp.elatitude = end["latitude"].ToString().ToDouble();
                temp.elongitude = end["longitude"].ToString().ToDouble();

                temp.campType = (ECampType)lines[i]["camp"].ToInt();

                // The line key is built from the start and end ids with MakeLineKey, and
                // OnCreateLine uses the same scheme when it checks for known areas.
                temp.strKey = PCompSingleTon<DATA_SceneData>.GetIns.MakeLineKey(temp.startId, temp.endId);

                PCompSingleTon<SceneCtrl>.GetIns.mLineAddList.Add(temp);
            }
        }

        JsonData areas = jsonData["areas"];
        if (areas.IsArray)
        {
            for (int i = 0; i < areas.Count; i++)
            {
                JsonData one = areas[i]["one"];
                JsonData two = areas[i]["two"];
                JsonData three = areas[i]["three"];

                stAreasInfo temp = new stAreasInfo();
                temp.FirId = one["id"].ToInt();
                temp.latitude1 = one["latitude"].ToString().ToDouble();
                temp.longitude1 = one["longitude"].ToString().ToDouble();

                temp.SecId = two["id"].ToInt();
                temp.latitude2 = two["latitude"].ToString().ToDouble();
                temp.longitude2 = two["longitude"].ToString().ToDouble();

                temp.ThirId = three["id"].ToInt();
                temp.latitude3 = three["latitude"].ToString().ToDouble();
                temp.longitude3 = three["longitude"].ToString().ToDouble();

                // The area key is built from the three corner ids with MakeAreaKey.
                temp.strKey = PCompSingleTon<DATA_SceneData>.GetIns.MakeAreaKey(temp.FirId, temp.SecId, temp.ThirId);
                temp.campType = (ECampType)areas[i]["camp"].ToInt();

                PCompSingleTon<SceneCtrl>.GetIns.mAreaAddList.Add(temp);

            }
        }

        JsonData objs = jsonData["objs"];
        if (objs.IsArray)
        {
            for (int i = 0; i < objs.Count; i++)
            {
                stEntitiesBase temp = new stEntitiesBase();
                temp.type = (EEntitiesType)objs[i]["type"].ToInt();
                temp.id = objs[i]["id"].ToInt();
                temp.latitude = objs[i]["latitude"].ToString().ToDouble();
                temp.longitude = objs[i]["longitude"].ToString().ToDouble();
                // timeStamp defaults to 0 and is replaced only for item, copy, npc and fortress
                // key entries.
                temp.timeStamp = 0;

                if (temp.type == EEntitiesType.Item || temp.type == EEntitiesType.Copy || temp.type == EEntitiesType.Npc)
                {
                    temp.detectionIndex = objs[i]["detectionIndex"].ToInt();
                    temp.posIndex = objs[i]["posIndex"].ToInt();
                    temp.timeStamp = objs[i]["timeStamp"].ToString().ToLong();
                }
                // Fortress keys also carry the id of the fortress they belong to.
                if (temp.type == EEntitiesType.FortressKey)
                {
                    temp.detectionIndex = objs[i]["detectionIndex"].ToInt();
                    temp.fortressId = objs[i]["fortressId"].ToInt();
                    temp.posIndex = objs[i]["posIndex"].ToInt();
                    temp.timeStamp = objs[i]["timeStamp"].ToString().ToLong();
                }
                // Only fortresses read a camp. Other entity types keep the struct's default camp.
                if (temp.type == EEntitiesType.Fortress)
                {
                    temp.campType = (ECampType)objs[i]["camp"].ToInt();
                }

                PCompSingleTon<SceneCtrl>.GetIns.mEntityAddList.Add(temp);
            }
        }

        // LoadEntity is called once, after all three lists have been filled.
        PCompSingleTon<SceneCtrl>.GetIns.LoadEntity();
    }

    //cmd == 36
    void OnStationInfo(JsonData jsonData)
    {
        // Parses the fortress node as StationData and pushes it into whichever station windows are
        // showing. Nothing happens when parsing yields null.
        StationData gameData = Parse<StationData>(jsonData["fortress"]?.ToJson());
        if (gameData != null)
        {
            Debuger.Log("jd_stationData: " + gameData.latitude);
            // Ids below 100000 take creatorName from FortressMiracleManager. For example, id 42
            // uses the table while id 100042 keeps the server's value. OnGetFortressKeys applies
            // the same split.
            if ((int)gameData.id < 100000)
            {

                gameData.creatorName = FortressMiracleManager.Instance.GetItem((int)gameData.id).CreatorName;
            }



            if (PUISingleTon<UI_BStationNInfo>.IsBuild)
            {
                if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
                {
                    // Only this path records mCurClickStationData. The other windows receive the
                    // data without updating that field.
                    PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData = gameData;
                    PUISingleTon<UI_BStationNInfo>.GetIns.SetData(gameData);
                    PUISingleTon<UI_BStationNInfo>.GetIns.UpdateUI();
                }
            }
            if (PUISingleTon<UI_BStationDetail>.IsBuild)
            {

                if (PUISingleTon<UI_BStationDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_BStationDetail>.GetIns.SetData(gameData);
                    PUISingleTon<UI_BStationDetail>.GetIns.UpdateUI();
                }
            }
            if (PUISingleTon<UI_FortressKeyDetail>.IsBuild)
            {
                if (PUISingleTon<UI_FortressKeyDetail>.GetIns.IsShow)
                {
                    // The key detail path also asks for cmid 95 for this fortress. Its reply,
                    // OnForressAVS, then calls DoShowDetail on this window.
                    JsonData reqData = new JsonData();
                    reqData["fortressId"] = gameData.id.ToInt();
                    PCompSingleTon<GameClient>.GetIns.SendHttpReq(95, reqData);
                    PUISingleTon<UI_FortressKeyDetail>.GetIns.SetData(gameData);
                    PUISingleTon<UI_FortressKeyDetail>.GetIns.UpdateUI();
                }
            }
        }
    }

    //cmd == 30
    void OnStationCharge(JsonData jsonData)
    {
        // rechargeStatus 200 is success. 3, 2, 4, 25, 30 and 1 each show their own tip. Unlisted
        // codes show nothing.
        int code = jsonData["rechargeStatus"].ToInt();

        if (code == 200)
        {
            if (PUISingleTon<UI_BStationNInfo>.IsBuild)
            {
                if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
                {
                    PUISingleTon<UI_BStationNInfo>.GetIns.CloseUI();
                }
            }


            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(184);
            // Action 2 plays on the role in mCurClickFortressRole, followed by the charge sound.
            PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.FortressPlayAction(2);
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_jizhan_cn", false, false);

            // terminalEnergy is the terminal's energy after paying for the charge.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(jsonData["terminalEnergy"].ToInt());
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
            }

        }
        else if (code == 3)
        {
            //每次充能为: {0}
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(105);
        }
        else if (code == 2)
        {
            //玩家终端能量值不足， 不可充
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(144);
        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(302).Str);
        }
        else if (code == 25)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(329).Str);
        }
        else if (code == 30)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(301).Str);
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("玩家是游侠，只能给自己的基站充能!");
        }
    }

    //cmid == 35
    void OnPersonalStationInfo(JsonData jsonData)
    {

    }

    //cmid == 33
    void OnChargeDepotToTerminal(JsonData jsonData)
    {
        Debuger.Log("OnChargeDepotToTerminal" + jsonData.ToJson());
        // rechargeStatus 200 sets the terminal energy from the reply. 1 and 2 show their own tips.
        // Other codes do nothing.
        int code = jsonData["rechargeStatus"].ToInt();

        if (code == 200)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(jsonData["terminalEnergy"].ToInt());
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
            }
        }
        else if (code == 1)
        {
            //称号达不到
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(106);
        }
        else if (code == 2)
        {
            //补给站没电了
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(109);
        }
    }
    //cmid == 32
    void OnPersonalStationUPLevel(JsonData jsonData)
    {
        Debuger.Log("OnPersonalStationUPLevel" + jsonData.ToJson());
        // The reply's money is written as the new total without a status check, and the main UI
        // then redraws.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(jsonData["money"].ToInt());

        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }

    //cmid == 10
    void OnCreatStation(JsonData jsonData)
    {
        // createStatus 200 handles a new fortress. 5 shows string 300. Other codes do nothing.
        int code = jsonData["createStatus"].ToInt();

        if (code == 200)//创建基站成功
        {
            JsonData info = jsonData["fortressInfo"];

            // If fortressInfo does not parse, string 299 is shown. The item 18 award and the
            // backpack refetch below still run on any 200.
            StationData gameData = Parse<StationData>(info?.ToJson());
            if (gameData != null)
            {
                //基站初始化
                PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(7131, 1, 0);
                if (PUISingleTon<UI_MainUI>.IsBuild && PUISingleTon<UI_MainUI>.GetIns.IsShow)
                {
                    PUISingleTon<UI_MainUI>.GetIns.MainOpenMap();
                }
                if (PUISingleTon<UI_CreateStation>.IsBuild && PUISingleTon<UI_CreateStation>.GetIns.IsShow)
                {
                    PUISingleTon<UI_CreateStation>.GetIns.CloseUI();
                }

                //七牛云上传图片
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressKey = jsonData["key"].ToString();
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressToken = jsonData["token"].ToString();

                // The photo upload runs only on iPhone and Android players. The editor and desktop
                // builds skip it.
                if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.Android)
                {
                    PCompSingleTon<SceneCtrl>.GetIns.UpPhoto();
                }


                //创建基站
                stEntitiesBase temp = new stEntitiesBase();
                temp.type = EEntitiesType.Fortress;
                temp.id = (int)gameData.id;
                temp.latitude = gameData.latitude;
                temp.longitude = gameData.longitude;
                // The new fortress entity takes the player's own camp.
                temp.campType = (ECampType)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp.ToInt();
                PCompSingleTon<SceneCtrl>.GetIns.CreatStation(temp);
                //经验附加
                int addExp = jsonData["addTerminalExp"].ToInt();
                // addTerminalExp is added as an increment, and tip 166 shows the same number.
                PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExpADD(addExp);
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(166).Str, addExp));
                PUISingleTon<UI_MainUI>.GetIns.AwardExp(0, PCompSingleTon<MainRole>.GetIns.transform.position);
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
                if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
                {
                    PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
                }
            }
            else
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(299).Str);
            }
            // An item 18 award animation and tip 324 with a count of 1 play whenever the main UI
            // exists.
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                List<int> tempID = new List<int>();
                tempID.Add(18);
                PUISingleTon<UI_MainUI>.GetIns.AwardItems(tempID, PCompSingleTon<MainRole>.GetIns.transform.position);
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(324).Str, 1));
            }

            JsonData send2 = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息
        }
        else if (code == 5)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(300).Str);
        }
    }
    //cmid == 46
    void OnCreateLine(JsonData jsonData)
    {

        // linkStatus 200 completes a link. Codes 4, 10, 11, 12, 13, 15 and 25 show specific tips.
        // Any other code shows tip 110.
        int code = jsonData["linkStatus"].ToInt();
        if (code == 200)
        {

            // Connect-line mode ends: the flag is cleared, the forward state is restored from
            // mForwardStateLast, and the camera switches back.
            Main.Ins.mIsConnectLine = false;
            Main.Ins.mForwardState = Main.Ins.mForwardStateLast;
            PCompSingleTon<CameraCtrl>.GetIns.OnSwitchBackConnect();

            if (PUISingleTon<UI_FortressConnect>.IsBuild)
            {
                PUISingleTon<UI_FortressConnect>.GetIns.CloseUI();
            }

            JsonData areaInfo = jsonData["areas"];
            // mCreateAreaInfoList is cleared only when areas is an array; otherwise it keeps its
            // last contents. Here the corners are identified by fortressId, while OnAroundInfo
            // uses id.
            if (areaInfo != null && areaInfo.IsArray)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateAreaInfoList.Clear();
                for (int i = 0; i < areaInfo.Count; i++)
                {
                    stAreasInfo temp = new stAreasInfo();
                    temp.FirId = areaInfo[i]["one"]["fortressId"].ToInt();
                    temp.SecId = areaInfo[i]["two"]["fortressId"].ToInt();
                    temp.ThirId = areaInfo[i]["three"]["fortressId"].ToInt();

                    temp.latitude1 = areaInfo[i]["one"]["latitude"].ToString().ToDouble();
                    temp.longitude1 = areaInfo[i]["one"]["longitude"].ToString().ToDouble();

                    temp.latitude2 = areaInfo[i]["two"]["latitude"].ToString().ToDouble();
                    temp.longitude2 = areaInfo[i]["two"]["longitude"].ToString().ToDouble();

                    temp.latitude3 = areaInfo[i]["three"]["latitude"].ToString().ToDouble();
                    temp.longitude3 = areaInfo[i]["three"]["longitude"].ToString().ToDouble();

                    temp.campType = (ECampType)areaInfo[i]["camp"].ToInt();
                    temp.strKey = PCompSingleTon<DATA_SceneData>.GetIns.MakeAreaKey(temp.FirId, temp.SecId, temp.ThirId);
                    // Only areas whose key DATA_SceneData does not already hold are kept, so the
                    // creation animation receives just the new areas.
                    if (PCompSingleTon<DATA_SceneData>.GetIns.IsHaveArea(temp.strKey) == false)
                    {
                        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateAreaInfoList.Add(temp);
                    }
                }
            }

            // One unit of item 18 is removed, with mCreateLineInfo.endId as the third argument.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(18, 1, PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateLineInfo.endId);

            int addLinkEXP = jsonData["addLinkEXP"].ToInt();
            int addAreaEXP = jsonData["addAreaEXP"].ToInt();
            int addAreaNum = jsonData["areaMultiple"].ToInt();

            // Link and area exp are added as one increment. For example, 50 plus 120 adds 170,
            // while the tips below report each part separately.
            if (addLinkEXP + addAreaEXP > 0)
            {

                PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExpADD(addLinkEXP + addAreaEXP);

                PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
            }
            if (addLinkEXP > 0)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(168).Str, addLinkEXP));
            }
            if (addAreaEXP > 0)
            {
                // areaMultiple picks the area tip. Up to 3 uses string 170 with the exp only. 4 to
                // 10 uses 351, 11 to 50 uses 352, and above 50 uses 353, each with the multiple
                // and the exp. For example, a multiple of 12 with 600 exp formats string 352 with
                // 12 and 600.
                if (addAreaNum <= 3)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(170).Str, addAreaEXP));
                }
                else if (addAreaNum > 3 && addAreaNum <= 10)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(351).Str, addAreaNum, addAreaEXP));
                }
                else if (addAreaNum > 10 && addAreaNum <= 50)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(352).Str, addAreaNum, addAreaEXP));
                }
                else if (addAreaNum > 50)
                {
                    PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(353).Str, addAreaNum, addAreaEXP));
                }
            }

            // The exp award animation plays with 0 whether or not any exp was added.
            PUISingleTon<UI_MainUI>.GetIns.AwardExp(0, PCompSingleTon<MainRole>.GetIns.transform.position);

            if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }


            // The line and area animation starts only after the area list and the exp have been
            // updated.
            PCompSingleTon<SceneCtrl>.GetIns.SelfCreateLineAndAreaAnim();

        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(111);
        }
        else if (code == 10)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(291).Str);
        }
        else if (code == 11)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(294).Str);
        }
        else if (code == 12)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(292).Str);
        }
        else if (code == 13)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(293).Str);
        }
        else if (code == 15)
        {

            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(145);
        }
        else if (code == 25)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(328).Str);
        }
        else
        {
            // Any code not listed above, other than 200, falls here and shows tip 110.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(110);
        }
    }
    //cmid == 50
    void OnOccupyStation(JsonData jsonData)
    {
        // occupationStatus 200 is success. Codes 20, 25 and 2 show tips. Other codes do nothing.
        int code = jsonData["occupationStatus"].ToInt();

        if (code == 200)
        {

            if (PUISingleTon<UI_BStationNInfo>.IsBuild)
            {
                if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
                {
                    PUISingleTon<UI_BStationNInfo>.GetIns.CloseUI();
                }
            }
            // createFortressEXP is added as an increment, and tip 237 shows the same number.
            int addEXP = jsonData["createFortressEXP"].ToInt();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExpADD(addEXP);
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(237).Str, addEXP));

            PUISingleTon<UI_MainUI>.GetIns.AwardExp(0, PCompSingleTon<MainRole>.GetIns.transform.position);

            PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();

            // SceneCtrl.OnOccupaFortress receives the fortressId and the player's current camp in
            // an OccupationFortressMsg.
            OccupationFortressMsg data = new OccupationFortressMsg();

            data.fortressId = jsonData["fortressId"].ToInt();
            data.camp = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp;
            PCompSingleTon<SceneCtrl>.GetIns.OnOccupaFortress(data);
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                List<int> tempIDList = new List<int>();
                tempIDList.Add(18);
                // The award plays at mCurEnterFortressRolePos, not at the main role.
                PUISingleTon<UI_MainUI>.GetIns.AwardItems(tempIDList, PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRolePos);
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(324).Str, 1));
            }

            JsonData send2 = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息
        }
        else
        {
            if (code == 20)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(183);
            }
            if (code == 25)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(273).Str);
            }
            if (code == 2)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(188);
            }
        }
    }

    //cmid == 45
    void OnPersonalStationOpen(JsonData jsonData)
    {

    }

    //cmid == 43
    void OnPersonalStationClose(JsonData jsonData)
    {

    }

    //cmid == 34
    void OnChoseSide(JsonData jsonData)
    {
        // changeCampStatus 200 applies the camp. 1 shows a literal tip and 2 shows tip 133. Other
        // codes do nothing.
        int code = jsonData["changeCampStatus"].ToInt();

        if (code == 200)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp = jsonData["camp"].ToInt();

            // The update message uses the player's id and the camp just stored.
            PlayerUpdateCampMsg temp = new PlayerUpdateCampMsg();
            temp.playerId = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId;
            temp.camp = (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp;
            JsonData fortressIdJson = jsonData["fortressIds"];
            // Fortresses are recoloured only when fortressIds is a non-empty array. With none,
            // SceneCtrl is not told about the change.
            if (fortressIdJson != null && fortressIdJson.IsArray && fortressIdJson.Count > 0)
            {
                temp.fortressIds = new int[fortressIdJson.Count];
                for (int i = 0; i < fortressIdJson.Count; i++)
                {
                    temp.fortressIds[i] = fortressIdJson[i].ToInt();
                }
                PCompSingleTon<SceneCtrl>.GetIns.OnPlayerCampUpdate(temp);
            }


            if (PUISingleTon<UI_HunterInfo>.IsBuild && PUISingleTon<UI_HunterInfo>.GetIns.IsShow)
            {
                PUISingleTon<UI_HunterInfo>.GetIns.UpdateUI();
            }

            if (PUISingleTon<UI_ChatWindow>.IsBuild)
            {
                PUISingleTon<UI_ChatWindow>.GetIns.OnChoseSide();
            }

            // The public chat entry for this player moves to the new camp.
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.ChangePublicChatCamp((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId, (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.camp);

            if (PCompSingleTon<MainRole>.IsBuild)
            {
                PCompSingleTon<MainRole>.GetIns.UpDateCamp();
            }

            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                // The main UI colours follow the camp, so they are redrawn last.
                PUISingleTon<UI_MainUI>.GetIns.UpdateUIColor();
            }
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("已有阵营！");
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(133);
        }


    }
    /// <summary>
    /// isRepeat is read as text and converted to int. Only 0 stores playerName. UI_ChangeName
    /// receives the code whatever its value. The chat name is refreshed every time from
    /// Attrib.name, so a repeated name leaves chat showing the current, unchanged name.
    /// </summary>
    void OnChangeName(JsonData jsonData)
    {
        int ccode = jsonData["isRepeat"].ToString().ToInt();//1重复
        if (ccode == 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerName(jsonData["playerName"].ToString());
            if (PUISingleTon<UI_HunterInfo>.IsBuild && PUISingleTon<UI_HunterInfo>.GetIns.IsShow)
            {
                PUISingleTon<UI_HunterInfo>.GetIns.UpdateUI();
            }
        }
        if (PUISingleTon<UI_ChangeName>.IsBuild && PUISingleTon<UI_ChangeName>.GetIns.IsShow)
        {
            PUISingleTon<UI_ChangeName>.GetIns.OnChangedName(ccode);
        }
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.ChangePublicChatName((int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mData.playerId, PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.name);
    }
    void OnChangeSing(JsonData jsonData)
    {
    }
    //cmid == 3
    void OnGetUpHeadInfo(JsonData jsonData)
    {
        // The token and key from cmid 3 go to SetHeadToken, the same call FirstPhoto makes.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetHeadToken(jsonData["token"].ToString(), jsonData["key"].ToString());
    }

    //cmid == 54
    void OnChatServerToken(JsonData jsonData)
    {
        // The GPS point is computed from the main role's x and z position at the moment this reply
        // arrives.
        Vector2 gps = Common.GpsOfGamePos(PCompSingleTon<MainRole>.GetIns.transform.position.x, PCompSingleTon<MainRole>.GetIns.transform.position.z);
        // The token is assigned before Open is called with the notice server address and port from
        // PSystemSetting.
        PCompSingleTon<TileClient>.GetIns.Token = jsonData["token"].ToString();
        PCompSingleTon<TileClient>.GetIns.Open(PSystemSetting.GetIns.mNoticeServerIP, PSystemSetting.GetIns.mNoticeServerPort, gps);
        // TPushHandler is initialised after the connection has been opened.
        PCompSingleTon<TPushHandler>.GetIns.Init();
    }

    //cmid == 60
    void OnGetFriendList(JsonData jsonData)
    {
        JsonData friendList = jsonData["friendList"];

        // The contact list is cleared and mGuider is put at index 0, even when friendList is
        // missing or not an array.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mMyContactInfoList.Clear();
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mMyContactInfoList.Add(PCompSingleTon<DATA_PlayerInfo>.GetIns.mGuider);

        if (friendList != null && friendList.IsArray)
        {
            for (int i = 0; i < friendList.Count; i++)
            {
                // Each friend becomes an stContactInfo with id, name, head image, camp and head
                // image version.
                stContactInfo temp = new stContactInfo();
                temp.playerId = friendList[i]["playerId"].ToInt();
                temp.playerName = friendList[i]["playerName"].ToString();
                temp.playerHeadImage = friendList[i]["playerHeadImage"].ToString();
                temp.playerCamp = friendList[i]["camp"].ToInt();
                temp.imagev = friendList[i]["headImageVersion"].ToInt();
                PCompSingleTon<DATA_ChatContactInfo>.GetIns.mMyContactInfoList.Add(temp);
            }
            // The contact window is redrawn only when the reply contained a friend array.
            if (PUISingleTon<UI_ContactWindow>.IsBuild && PUISingleTon<UI_ContactWindow>.GetIns.IsShow)
            {
                PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.UpDateContack();
            }
        }
    }

    //cmid == 56
    void OnApplyFriend(JsonData jsonData)
    {
        // String 126 is shown for any cmid 56 reply.
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(126).Str);
    }

    //cmid == 58
    void OnAcceptApply(JsonData jsonData)
    {
        // addStatus 1 shows string 274. Both lists are refreshed for every code.
        int code = jsonData["addStatus"].ToInt();
        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(274).Str);
        }
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshAddFriendList();
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshFriendList();
    }

    //cmid == 57
    void OnDeleteApply(JsonData jsonData)
    {
        // Only the pending application list is refreshed.
        PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshAddFriendList();
    }
    //申请列表
    void OnGetAddFriendList(JsonData jsonData)
    {
        // The pending list is cleared and rebuilt only when applyFriendList is an array. Otherwise
        // the old list and flag stay as they were.
        JsonData friendList = jsonData["applyFriendList"];

        if (friendList != null && friendList.IsArray)
        {
            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mApplayContactInfoList.Clear();
            for (int i = 0; i < friendList.Count; i++)
            {
                stContactInfo temp = new stContactInfo();
                temp.playerId = friendList[i]["playerId"].ToInt();
                temp.playerName = friendList[i]["playerName"].ToString();
                temp.playerHeadImage = friendList[i]["playerHeadImage"].ToString();
                temp.playerCamp = friendList[i]["camp"].ToInt();
                temp.imagev = friendList[i]["headImageVersion"].ToInt();
                PCompSingleTon<DATA_ChatContactInfo>.GetIns.mApplayContactInfoList.Add(temp);
            }
            // The flag is raised for a non-empty list. An empty list does not lower a flag that is
            // already raised.
            if (friendList.Count > 0)
            {
                PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveFriendApply = true;
            }

            if (PUISingleTon<UI_MainUI>.IsBuild && !Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }

            if (PUISingleTon<UI_ContactWindow>.IsBuild && PUISingleTon<UI_ContactWindow>.GetIns.IsShow)
            {
                // With the add panel open, the list is redrawn and the flag is cleared. Otherwise
                // only the contact tip is updated so the flag stays visible.
                if (PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.mIsAddOpen)
                {
                    PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.UpDateContackAdd();
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsHaveFriendApply = false;
                }
                else
                {
                    PUISingleTon<UI_ContactWindow>.GetIns.mUIPersonalContac.UpdateUITip();
                }
            }
        }
    }
    //cmid == 55
    void OnSendPrivateChat(JsonData jsonData)
    {

    }

    //cmid == 61
    void OnStationCollection(JsonData jsonData)
    {
        // collectStatus 1, 2, 25, 30 and 10 show tips and stop. Any other non-200 code stops
        // silently. 200 applies the collected items.
        int code = jsonData["collectStatus"].ToInt();
        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(227);
            return;
        }
        if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(250);
            return;
        }
        if (code == 25)
        {
            //基站中立，给点资源给你们收集吧......
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(251).Str);
            return;
        }
        if (code == 30)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(252);
            return;
        }

        if (code == 10)
        {
            // For code 10, timeStamp is a count of seconds, shown through SecondToHMSChinese after
            // tip 141.
            int timetemp = jsonData["timeStamp"].ToInt();
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(141);
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(226).Str, timetemp.SecondToHMSChinese()));
            return;
        }

        if (code != 200)
        {
            return;
        }

        // collectInfo holds itemId and itemNum pairs. A value that is not an array skips the
        // backpack additions, but the tip, window refresh and refetch below still run.
        JsonData info = jsonData["collectInfo"];

        List<int> tempEquipIdList = new List<int>();
        int tempCrystalNum = 0;

        // Tip 244 shows the percentage from the reply.
        PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(244).Str, jsonData["percentage"].ToInt()));

        if (info.IsArray)
        {
            for (int i = 0; i < info.Count; i++)
            {
                int tempItemId = info[i]["itemId"].ToInt();
                int tempItemNum = info[i]["itemNum"].ToInt();

                Item tbItem = ItemManager.Instance.GetItem(tempItemId);

                // Each unit becomes one animation entry, so an itemNum of 2 adds the id twice.
                for (int j = 0; j < tempItemNum; j++)
                {
                    tempEquipIdList.Add(tempItemId);
                }
                // Item 18 is credited with the clicked station's id and name as its source, while
                // every other item uses 0 and "Key". tempCrystalNum ends up holding the count from
                // the last id-18 entry.
                if (tempItemId == 18)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(tempItemId, tempItemNum, (int)PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.id, PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickStationData.name);
                    tempCrystalNum = tempItemNum;
                }
                else
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(tempItemId, tempItemNum, 0, "Key");
                }

            }

            if (tempCrystalNum != 0)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(324).Str, tempCrystalNum));
            }
        }



        if (PUISingleTon<UI_BStationNInfo>.IsBuild)
        {
            if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
            {
                PUISingleTon<UI_BStationNInfo>.GetIns.UpdateUI();
            }
        }
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            // The award animation plays at mCurEnterFortressRolePos.
            PUISingleTon<UI_MainUI>.GetIns.AwardItems(tempEquipIdList, PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRolePos);
        }

        // After the local additions, the backpack is refetched so the server copy replaces them.
        JsonData send2 = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息
    }


    //进入基站副本
    void OnEnterStationCopy(JsonData jsonData)
    {
        // enterStatus 200 loads the copy. 1, 2, 5 and 30 show tips. Other codes do nothing.
        int code = jsonData["enterStatus"].ToInt();
        if (code == 200)
        {
            // When mCurEnterFortressID no longer matches the chosen station's id, the reply is
            // dropped with string 297 and no copy state changes.
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressID != (int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id)
            {
                PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(297).Str);
                return;
            }
            // Any existing copy role for the chosen station is cleared before the copy data is
            // loaded.
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClearCopyRole((int)PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChoseStationData.id);
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mFortressBattleFlag = jsonData["fortressBattleFlag"].ToString().ToLong();
            // Builds arrive nested: the buildInfos object holds its own buildInfos array and an
            // avs object.
            JsonData builds = jsonData["buildInfos"];

            JsonData buildInfo = builds["buildInfos"];
            JsonData TempAVSInfo = builds["avs"];

            // The avs node is parsed into mStationCopyAVData, which OnForressAVS also overwrites.
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData = Parse<StationAVData>(TempAVSInfo?.ToJson());

            if (buildInfo.IsArray)
            {
                for (int i = 0; i < buildInfo.Count; i++)
                {
                    JsonData info = buildInfo[i];
                    JsonData indexpos = info["pos"];

                    stStationBuildInfo temp = new stStationBuildInfo();
                    temp.buildId = info["buildId"].ToInt();
                    temp.indexpos.x = indexpos["x"].ToInt();
                    temp.indexpos.y = indexpos["y"].ToInt();
                    temp.level = info["level"].ToInt();
                    temp.hp = info["hp"].ToInt();
                    temp.playerId = info["playerId"].ToInt();
                    temp.timeStamp = info["timeStamp"].ToInt();
                    temp.buildStatus = info["buildStatus"].ToInt();
                    // Builds are appended to mCopyBuildInfoList, which is not cleared here.
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildInfoList.Add(temp);


                }
            }

            // EnterStaionCopy runs only after every build has been staged.
            PCompSingleTon<StationCopyCtrl>.GetIns.EnterStaionCopy();
        }
        else if (code == 1)
        {
            //此基站副本暂时关闭
            int tempTime = jsonData["tmpCD"].ToInt();
            // tmpCD is the remaining seconds before the copy can be entered again, formatted into
            // string 238 after tip 122.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(122);
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(238).Str, tempTime.SecondToHMSChinese()));
        }
        else if (code == 2)
        {
            //此基站副本被占领
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(123);
        }
        else if (code == 5)
        {
            // String 193 is formatted with the minimum energy from PGlobalSetting.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(193).Str, PGlobalSetting.GetIns.mFortressCopyMinEnergy));
        }
        else if (code == 30)
        {
            //停止维护
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(123);
        }
    }
    //基站副本请求建设
    void OnStationCopyBuild(JsonData jsonData)
    {
        // createStatus 200 stages the build. 1 and 2 tell StationCopyCtrl the build failed and
        // show a tip. 20 shows only a tip.
        int code = jsonData["createStatus"].ToInt();
        if (code == 200)
        {
            //XX建造成功
            JsonData buildInfo = jsonData["buildInfo"];
            JsonData indexpos = buildInfo["pos"];

            // mTempBuildInfo is a shared staging slot. OnStationBuildLevelUpSpeedUp and
            // OnBuildingFinsh fill it the same way.
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.buildId = buildInfo["buildId"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.indexpos.x = indexpos["x"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.indexpos.y = indexpos["y"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.level = buildInfo["level"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.hp = buildInfo["hp"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.playerId = buildInfo["playerId"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.timeStamp = buildInfo["timeStamp"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.buildStatus = buildInfo["buildStatus"].ToInt();

            // OnApplyBuildSuc runs after every field of the staging slot is filled.
            PCompSingleTon<StationCopyCtrl>.GetIns.OnApplyBuildSuc();
        }
        else if (code == 1)
        {
            //无主基站副本
            PCompSingleTon<StationCopyCtrl>.GetIns.OnApplyBuildFail();
            // Codes 1 and 2 call OnApplyBuildFail before their tip. Code 20 shows a tip without
            // that call.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(131);
        }
        else if (code == 2)
        {
            //终端能量不足
            PCompSingleTon<StationCopyCtrl>.GetIns.OnApplyBuildFail();
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(275).Str);
        }
        else if (code == 20)
        {
            //修理及建设功能已被禁用
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(174);
        }
    }

    //离开基站副本地图
    void OnQuitStationCopy(JsonData jsonData)
    {
        // A negative mCurHp is clamped to 0 before it is reported, so -15 is sent as 0. The cmid
        // 83 body carries the energy and the terminal level.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp < 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = 0;
        }

        JsonData upData = new JsonData();
        upData["terminalEnergy"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp;
        upData["terminalLevel"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(83, upData);
    }

    //离开基站副本地图结算
    void OnStationCopyResult(JsonData jsonData)
    {
        // The copy UI shows the battle result first. Then up to three exp bonuses are added, and
        // the energy and backpack are resynchronised through cmid 83 and cmid 17.
        if (PUISingleTon<UI_MainStationCopy>.IsBuild)
        {
            if (PUISingleTon<UI_MainStationCopy>.GetIns.IsShow)
            {
                PUISingleTon<UI_MainStationCopy>.GetIns.OnCopyBattleResult();
            }
        }
        // mCurHp is clamped to 0 before the energy report, as in OnQuitStationCopy.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp < 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = 0;
        }

        int tempFortreessAddEXP = jsonData["addFortressExp"].ToInt();
        int tempFortreessAddLinkEXP = jsonData["addLinkEXP"].ToInt();
        int tempFortressAddAreaEXP = jsonData["addAreaEXP"].ToInt();

        // The three bonuses are added as one increment. For example, 100, 0 and 40 add 140, and
        // each positive part shows its own tip.
        if (tempFortreessAddEXP + tempFortreessAddLinkEXP + tempFortressAddAreaEXP > 0)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExpADD(tempFortreessAddEXP + tempFortreessAddLinkEXP + tempFortressAddAreaEXP);
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
        }

        if (tempFortreessAddEXP > 0)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(167).Str, tempFortreessAddEXP));
        }
        if (tempFortreessAddLinkEXP > 0)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(169).Str, tempFortreessAddLinkEXP));
        }
        if (tempFortressAddAreaEXP > 0)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(171).Str, tempFortressAddAreaEXP));
        }

        // The energy report goes out after the exp is applied, with the current terminal level.
        JsonData upData = new JsonData();
        upData["terminalEnergy"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp;
        upData["terminalLevel"] = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.level;
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(83, upData);

        JsonData send2 = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息

    }

    //基站副本建筑修理
    void OnStationBuildFix(JsonData jsonData)
    {
        // repairStatus 200 applies the repair. 1 and 2 show literal tips. Other codes do nothing.
        int code = jsonData["repairStatus"].ToInt();

        if (code == 200)
        {
            JsonData indexpos = jsonData["pos"];
            // The reply's x and y go into UpDateBuildsHp as received.
            Vector2 tempIndex = new Vector2(indexpos["x"].ToInt(), indexpos["y"].ToInt());
            int curhpPct = jsonData["hp"].ToInt();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy = jsonData["terminalEnergy"].ToInt();
            // mCurHp mirrors the terminal energy inside the copy, so both take the reply's value.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy;
            //更新场景
            PCompSingleTon<StationCopyCtrl>.GetIns.UpDateBuildsHp(tempIndex, curhpPct);
            PUISingleTon<UI_MainStationCopy>.GetIns.ResetEnergyBar();
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("无法维修");
            return;
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("终端能量不足，无法维修");
            return;
        }
    }
    //基站副本建筑升级
    void OnStationBuildLevelUp(JsonData jsonData)
    {
        // upgradeStatus 200 applies the upgrade. 20, 5 and 2 show tips. 50 and 1 are recognised
        // but do nothing.
        int code = jsonData["upgradeStatus"].ToInt();

        if (code == 200)
        {
            int level = jsonData["level"].ToInt();
            JsonData indexpos = jsonData["pos"];
            Vector2 tempIndex = new Vector2(indexpos["x"].ToInt(), indexpos["y"].ToInt());
            int curHp = jsonData["hp"].ToInt();
            // The server grid index is converted with ServerIndexToClient before the copy
            // controller looks up the building.
            tempIndex = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ServerIndexToClient(tempIndex);
            PCompSingleTon<StationCopyCtrl>.GetIns.UpDateBuildsLevel(tempIndex, level, curHp);
            // mChosedCopyBuild is treated as the building that was upgraded: it receives the
            // reply's timestamp and build status and is marked Upgrading.
            CopyBuildBase uptempBuild = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild;
            uptempBuild.mBuildInfo.timeStamp = jsonData["timeStamp"].ToInt();
            uptempBuild.mBuildInfo.buildStatus = jsonData["buildStatus"].ToInt();
            uptempBuild.mCopyBuildState = ECopyBuildingState.Upgrading;
            // Money is set to the reply's total.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(jsonData["money"].ToInt());
            // Each lessItemArr entry removes itemNum units of itemId with the two-argument
            // overload.
            JsonData lessItemArr = jsonData["lessItemArr"];
            if (lessItemArr.IsArray)
            {
                for (int i = 0; i < lessItemArr.Count; i++)
                {
                    int tempID = lessItemArr[i]["itemId"].ToInt();
                    int tempNum = lessItemArr[i]["itemNum"].ToInt();
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(tempID, tempNum);
                }
            }

            // The upgrade effect plays on every build in mCopyBuildList whose buildId equals the
            // chosen build's buildId.
            for (int i = 0; i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList.Count; i++)
            {
                if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.buildId == PCompSingleTon<DATA_StationCopyInfo>.GetIns.mChosedCopyBuild.mBuildInfo.buildId)
                {
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].DoUpdateEff();
                }
            }

            // The detail window is updated and then closed.
            if (PUISingleTon<UI_BuildingDetail>.IsBuild)
            {
                PUISingleTon<UI_BuildingDetail>.GetIns.UpadeDetailUI();
                PUISingleTon<UI_BuildingDetail>.GetIns.CloseUI();
            }
        }
        else if (code == 50)
        {

        }
        else if (code == 20)
        {
            //修理及建设功能被禁用
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(182);
        }
        else if (code == 5)
        {
            //升级需要消耗的资源不足
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(210);
        }
        else if (code == 1)
        {

        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(341);
            return;
        }
    }

    //添加装备
    void OnCarryEquip(JsonData jsonData)
    {
        // assemblyStatus 200 equips the item. 5 shows tip 175. Any other code shows string 276.
        int code = jsonData["assemblyStatus"].ToInt();

        if (code == 200)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(266);
            // equipmentBarType selects the bar, equipmentId the item and equipmentBarIndex the
            // slot.
            int temppos = jsonData["equipmentBarType"].ToInt();
            int tempequipId = jsonData["equipmentId"].ToInt();
            int tempIndex = jsonData["equipmentBarIndex"].ToInt();
            // The slot icon and the equip sound need the equip panel to be showing. Only bar type
            // 1 redraws the AR equip panel.
            if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mIsShow)
            {
                if (temppos == 1)
                {
                    if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.mIsShow)
                    {
                        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.UpdateEUI(tempIndex, tempequipId);
                    }
                }
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_zb");
            }

            if (temppos == 1)
            {
                // Only bar type 1 writes into arEquipmentBar locally.
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[tempIndex].equipmentId = tempequipId;
            }
            // The main weapon changes only when slot 0 holds an id. The cmid 27 reply then
            // re-derives it in OnTerminal.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo = EquipManager.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId);
            }

            JsonData send2 = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(27, send2);//请求玩家装备信息

            if (PUISingleTon<UI_ItemDetail>.IsBuild)
            {
                if (PUISingleTon<UI_ItemDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_ItemDetail>.GetIns.OnEquip();
                }
            }
        }
        else if (code == 5)//仓位已满,无法卸下
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(175);
        }
        else if (code != 200)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(276).Str);
        }
    }

    //卸下装备
    void OnTakeOffEquip(JsonData jsonData)
    {
        // dischargeStatus 200 removes the item. Any other code shows string 277. The main UI is
        // redrawn whatever the code.
        int code = jsonData["dischargeStatus"].ToInt();

        if (code == 200)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(267);
            JsonData send2 = new JsonData();
            // Terminal info is requested before the local slot is cleared below. OnTerminal
            // handles that reply.
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(27, send2);//请求玩家装备信息
            int temppos = jsonData["equipmentBarType"].ToInt();
            int tempIndex = jsonData["equipmentBarIndex"].ToInt();
            int tempequipId = jsonData["equipmentId"].ToInt();
            if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mIsShow)
            {
                if (temppos == 1)
                {
                    if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.mIsShow)
                    {

                        PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.TakeOffIcon(tempIndex);
                    }
                }

            }
            if (temppos == 1)
            {
                // Only bar type 1 clears the slot locally.
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[tempIndex].equipmentId = 0;
            }
            // With slot 0 empty, the main weapon becomes an empty Equip, matching what OnTerminal
            // does.
            if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[0].equipmentId == 0)
            {
                PCompSingleTon<DATA_TerminalInfo>.GetIns.mMyMainWeaponTbInfo = new Equip();
            }
        }

        else if (code != 200)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(277).Str);
        }

        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }



    //终端强化添加装备
    void OnTCarryEquip(JsonData jsonData)
    {
        // strengthenStatus 200 applies the strengthen item. 3, 4 and 5 show tips. The main UI and
        // the item detail window refresh for every code.
        int code = jsonData["strengthenStatus"].ToInt();

        if (code == 200)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(266);
            int tempIndex = jsonData["strengthenIndex"].ToInt();
            int tempequipId = jsonData["strengthenItemId"].ToInt();
            JsonData info = jsonData["info"];
            // The info object replaces baseValue, and the strengthen values are copied by index
            // into the existing array.
            TerminalBattleInfo data = Parse<TerminalBattleInfo>(info?.ToJson());
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.baseValue = data;
            JsonData terminalStrengthenAVS = jsonData["terminalStrengthenAVS"];
            if (terminalStrengthenAVS != null && terminalStrengthenAVS.IsArray)
            {
                for (int i = 0; i < terminalStrengthenAVS.Count; i++)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthenAVS[i] = terminalStrengthenAVS[i].ToInt();
                }
            }

            // SyncTerminalInfo runs once the new values are in place and before any panel redraws.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SyncTerminalInfo();

            if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mIsShow)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.mIsShow)
                {
                    PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_zb");
                    PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.UpdateEUI(tempIndex, tempequipId);
                }
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.UpdateAttackValue();
            }

            // The strengthen slot is written after the panel redraw, then the equipped dictionary
            // is rebuilt from it.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[tempIndex] = tempequipId;

            PCompSingleTon<DATA_PlayerInfo>.GetIns.RefreshTEquipedDic();
        }
        // This check is separate from the 200 branch above, but code 200 matches none of 3, 4 or
        // 5.
        if (code == 3)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(337);
        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(338);
        }
        else if (code == 5)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(349);
        }

        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
        if (PUISingleTon<UI_ItemDetail>.IsBuild)
        {
            if (PUISingleTon<UI_ItemDetail>.GetIns.IsShow)
            {
                PUISingleTon<UI_ItemDetail>.GetIns.OnEquip();
            }
        }
    }

    //终端强化卸下装备
    void OnTTakeOffEquip(JsonData jsonData)
    {
        // strengthenDischargeStatus 200 removes the item. Any other code shows string 277. The
        // main UI redraws afterwards either way.
        int code = jsonData["strengthenDischargeStatus"].ToInt();

        if (code == 200)
        {

            int tempIndex = jsonData["strengthenIndex"].ToInt();
            int tempequipId = jsonData["strengthenItemId"].ToInt();
            JsonData info = jsonData["info"];
            // The parsed info replaces baseValue, and the strengthen values are copied by index,
            // as in OnTCarryEquip.
            TerminalBattleInfo data = Parse<TerminalBattleInfo>(info?.ToJson());
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.baseValue = data;
            JsonData terminalStrengthenAVS = jsonData["terminalStrengthenAVS"];
            if (terminalStrengthenAVS != null && terminalStrengthenAVS.IsArray)
            {
                for (int i = 0; i < terminalStrengthenAVS.Count; i++)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthenAVS[i] = terminalStrengthenAVS[i].ToInt();
                }
            }

            PCompSingleTon<DATA_PlayerInfo>.GetIns.SyncTerminalInfo();

            // Energy comes from terminalElectricEnergy in this reply.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(jsonData["terminalElectricEnergy"].ToInt());
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
            }

            if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mIsShow)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.mIsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mTEquip.TakeOffIcon(tempIndex);
                }
                PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.UpdateAttackValue();
            }
            // The slot is cleared to 0 and the equipped dictionary is rebuilt.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.terminalStrengthen[tempIndex] = 0;

            PCompSingleTon<DATA_PlayerInfo>.GetIns.RefreshTEquipedDic();

        }

        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(277).Str);
        }

        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }


    /// <summary>
    /// addStatus 1 and 2 show tips. 200 removes the consumed item locally and names it using string
    /// 119.
    /// </summary>
    void OnUseRecipesItem(JsonData jsonData)
    {
        int code = jsonData["addStatus"].ToInt();
        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(120);
        }
        if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(173);
        }
        if (code == 200)
        {
            JsonData lessInfo = jsonData["lessInfo"];
            // lessInfo identifies the used item and count, removed with a third argument of 0.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(lessInfo["itemId"].ToInt(), lessInfo["num"].ToInt(), 0);

            string temp = StrDicManager.Instance.GetItem(119).Str;
            // The item's name comes from ItemManager for the same itemId.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(temp, ItemManager.Instance.GetItem(lessInfo["itemId"].ToInt()).Name));

            if (PUISingleTon<UI_ItemDetail>.IsBuild)
            {
                if (PUISingleTon<UI_ItemDetail>.GetIns.IsShow)
                {
                    PUISingleTon<UI_ItemDetail>.GetIns.UpDateOnOperate();
                }
            }

            if (PUISingleTon<UI_TerminalWindow>.IsBuild && PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.mIsShow)
                {
                    PUISingleTon<UI_TerminalWindow>.GetIns.mPackBagPanel.UpdateUI(false);
                }
            }
        }
    }
    /// <summary>
    /// The recipe list is replaced only when synList is an array. The list panel redraws when it is
    /// showing, whether or not the list changed.
    /// </summary>
    void OnGetRecipesList(JsonData jsonData)
    {
        JsonData info = jsonData["synList"];
        if (info.IsArray)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mSynthesizeItemList.Clear();
            for (int i = 0; i < info.Count; i++)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mSynthesizeItemList.Add(info[i].ToInt());
            }

        }
        if (PUISingleTon<UI_TerminalWindow>.IsBuild && PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizeList.mIsShow)
        {
            PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizeList.UpDateUI();
        }
    }
    //玩家申请和另外玩家交易
    void OnGetTradeApply(JsonData jsonData)
    {
        // applyStatus 2 names mTradePlayerName, which has to be set before the reply arrives. 3
        // and 4 show tips. 200 confirms the trade request.
        int code = jsonData["applyStatus"].ToInt();
        if (code == 2)
        {
            //玩家XXX申请交易
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(118).Str, PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerName));
        }

        if (code == 3)
        {
            //不能自己和自己交易
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(143);
        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("对方正在交易");
        }

        //点击同意后
        if (code == 200)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(129);
            // playerBId becomes the trade partner id, and UI_OtherPlayerInfo then records the
            // trade.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mTradePlayerID = jsonData["playerBId"].ToInt();

            PUISingleTon<UI_OtherPlayerInfo>.GetIns.OnRecordTrade();
        }
    }

    //玩家放东西进入交易界面
    void OnTradeLock(JsonData jsonData)
    {
        // putItemStatus 200 locks the trade window. Codes 1 to 5 each show a tip. Other codes do
        // nothing.
        int code = jsonData["putItemStatus"].ToInt();

        if (code == 200)
        {
            if (PUISingleTon<UI_TradeWindow>.IsBuild)
            {
                PUISingleTon<UI_TradeWindow>.GetIns.DoLock();
            }
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("此次交易的物品，其中有物品不足");
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("玩家目前不在交易状态中，不能交易");
        }
        else if (code == 3)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("玩家此次交易的金钱不足");
        }
        else if (code == 4)
        {
            //物品无法交易
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(243);
        }
        else if (code == 5)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("基站key数量不足");
        }
    }

    //合成
    void OnGetSynthesize(JsonData jsonData)
    {
        // Only synthesizeStatus 200 is handled. Other codes show nothing.
        int code = jsonData["synthesizeStatus"].ToInt();
        if (code == 200)
        {
            JsonData synthesize = jsonData["channelInfo"];

            int lessMoney = synthesize["lessMoney"].ToInt();
            // The cost is subtracted from the stored money directly rather than set from a total.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.Attrib.money -= lessMoney;

            JsonData lessInfo = synthesize["lessInfo"];
            JsonData addInfo = synthesize["addInfo"];
            // Each lessInfo entry removes num units of itemId from the backpack.
            if (lessInfo.IsArray)
            {
                for (int i = 0; i < lessInfo.Count; i++)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(lessInfo[i]["itemId"].ToInt(), lessInfo[i]["num"].ToInt());
                }
            }

            if (addInfo.IsArray)
            {
                // The result lines are rebuilt from scratch, but only when addInfo is an array.
                PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizePanel.mTempStr.Clear();
                for (int i = 0; i < addInfo.Count; i++)
                {
                    string temp = string.Empty;
                    // The first line starts with string 325 and later lines with string 326.
                    if (i == 0)
                    {
                        temp += StrDicManager.Instance.GetItem(325).Str;
                    }
                    else
                    {
                        temp += StrDicManager.Instance.GetItem(326).Str;
                    }
                    // Ids above 1000000 take their name from EquipManager, and ids from 1 to
                    // 999999 from ItemManager. An id of exactly 1000000, or 0 and below, adds no
                    // name. Each line then appends the count and string 249.
                    if (addInfo[i]["itemId"].ToInt() > 1000000)
                    {
                        temp += EquipManager.Instance.GetItem(addInfo[i]["itemId"].ToInt()).Name;
                    }
                    if (addInfo[i]["itemId"].ToInt() > 0 && addInfo[i]["itemId"].ToInt() < 1000000)
                    {
                        temp += ItemManager.Instance.GetItem(addInfo[i]["itemId"].ToInt()).Name;
                    }
                    temp += addInfo[i]["num"].ToString();
                    temp += StrDicManager.Instance.GetItem(249).Str;

                    PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizePanel.mTempStr.Add(temp);

                    // Each product is added to the backpack with source "Key".
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(addInfo[i]["itemId"].ToInt(), addInfo[i]["num"].ToInt(), 0, "Key");
                }
            }

            // OnPlaySynSuc runs after the result lines are ready, and the main UI then redraws.
            PUISingleTon<UI_TerminalWindow>.GetIns.mSynthesizePanel.OnPlaySynSuc();
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }

    void OnUseHealEquip(JsonData jsonData)
    {
        int code = jsonData["treatmentStatus"].ToInt();
        if (code == 200)
        {
            int statu = jsonData["termianlEnergy"].ToInt();
        }
    }

    void OnUseBoomEquip(JsonData jsonData)
    {
        int code = jsonData["useStatus"].ToInt();
        if (code == 200)
        {
        }

    }

    /// <summary>
    /// Applies the energy returned for a cmid 83 report and redraws the energy bar. A missing
    /// mEnergyBarCtrl is logged as an error instead of redrawn.
    /// </summary>
    void OnGetHeartInCopy(JsonData jsonData)
    {
        int statu = jsonData["terminalEnergy"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(statu);
        if (PUISingleTon<UI_MainUI>.GetIns.mEnergyBarCtrl != null)
        {
            PUISingleTon<UI_MainUI>.GetIns.mEnergyBarCtrl.UpdateEnergy();
        }
        else
        {
            Debuger.LogError("UI_MainUI.GetIns.mEnergyBarCtrl == null");
        }
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }

    void OnGetOtherInfo(JsonData jsonData)
    {
        // The other player's id, name, level, camp, message board, head image and attack value are
        // copied into UI_OtherPlayerInfo fields before the window is checked.
        JsonData info = jsonData["playerInfo"];
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerID = info["playerId"].ToInt();
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerName = info["name"].ToString();
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerLevel = info["level"].ToInt();
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerCamp = info["camp"].ToInt();
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerMessageBoard = info["messageBord"].ToString();
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerHeadPic = info["headImage"].ToString();
        PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerPower = info["attackValue"].ToInt();

        if (jsonData.ContainsKey("headImageVersion"))
        {
            PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerImageV = info["headImageVersion"].ToInt();
        }
        else
        {
           
            PUISingleTon<UI_OtherPlayerInfo>.GetIns.mOtherPlayerImageV = 0;
        }

        // The window is redrawn only when it is built. The stored fields stay ready for when it
        // opens.
        if (PUISingleTon<UI_OtherPlayerInfo>.IsBuild)
        {
            PUISingleTon<UI_OtherPlayerInfo>.GetIns.UpdateUI();
        }
    }

    void OnGetFortressKeys(JsonData jsonData)
    {
        // The list is emptied before fortressKeys is read. When fortressKeys is missing, the list
        // stays empty and neither window is updated.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList.Clear();
        JsonData keys = jsonData["fortressKeys"];
        if (keys != null)
        {
            if (keys.IsArray)
            {
                for (int i = 0; i < keys.Count; i++)
                {
                    stConnectKeys temp = new stConnectKeys();
                    temp.fortressId = keys[i]["fortressId"].ToInt();
                    temp.name = keys[i]["name"].ToString();
                    temp.keyNum = keys[i]["keyNum"].ToInt();
                    temp.image = keys[i]["image"].ToString();
                    temp.level = keys[i]["level"].ToInt();
                    temp.latitude = keys[i]["latitude"].ToString().ToFloat();
                    temp.longitude = keys[i]["longitude"].ToString().ToFloat();

                    // Ids below 100000 take creatorName from FortressMiracleManager. Higher ids
                    // use the reply's creatorName.
                    if (temp.fortressId < 100000)
                    {
                        //将ID找对应的
                        temp.creatorName = FortressMiracleManager.Instance.GetItem(temp.fortressId).CreatorName;
                    }
                    else
                    {
                        temp.creatorName = keys[i]["creatorName"].ToString();
                    }
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mConnetKeysList.Add(temp);
                }
            }

            // The connect window and the station info connect button both redraw from the rebuilt
            // list.
            if (PUISingleTon<UI_FortressConnect>.IsBuild && PUISingleTon<UI_FortressConnect>.GetIns.IsShow)
            {
                PUISingleTon<UI_FortressConnect>.GetIns.UpdateUI();
            }

            if (PUISingleTon<UI_BStationNInfo>.IsBuild && PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
            {
                PUISingleTon<UI_BStationNInfo>.GetIns.UpdateConnectKeyBtn();
            }

        }
    }

    void OnGetStaionLevel(JsonData jsonData)
    {
        // Only the first role with a matching entity id receives the level, and the loop stops
        // there.
        int id = jsonData["fortressId"].ToInt();
        int level = jsonData["level"].ToInt();
        for (int i = 0; i < PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList.Count; i++)
        {
            if (id == PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].mEntityInfo.id)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mFortressRoleList[i].OnGetFortressLevel(level);
                break;
            }
        }
    }

    void OnGetRankList(JsonData jsonData)
    {
        // rankInfo holds four boards, each with myRank and rankValue.
        JsonData info = jsonData["rankInfo"];

        JsonData jd_terminal = info["terminalRank"];
        JsonData jd_controlFortress = info["controlFortressRank"];
        JsonData jd_controlArea = info["controlAreaRank"];
        JsonData jd_applyFortressNum = info["applyFortressNumRank"];

        int ptMyrank = jd_terminal["myRank"].ToInt();
        int ptRankValue = jd_terminal["rankValue"].ToInt();

        int pfMyrank = jd_controlFortress["myRank"].ToInt();
        int pfRankValue = jd_controlFortress["rankValue"].ToInt();

        int paMyrank = jd_controlArea["myRank"].ToInt();
        int paRankValue = jd_controlArea["rankValue"].ToInt();

        int pcMyrank = jd_applyFortressNum["myRank"].ToInt();
        int pcRankValue = jd_applyFortressNum["rankValue"].ToInt();

        // The dictionary is cleared before the four Add calls, because Dictionary.Add throws on a
        // key that is already present.
        PCompSingleTon<DATA_RankInfo>.GetIns.mRankInfoDic.Clear();

        stSelfRank temp1 = new stSelfRank();
        temp1.myRank = ptMyrank;
        temp1.rankValue = ptRankValue;
        // Keys are the ERankListType names as strings.
        PCompSingleTon<DATA_RankInfo>.GetIns.mRankInfoDic.Add(ERankListType.PersonalTerminalLevel.ToString(), temp1);

        stSelfRank temp2 = new stSelfRank();
        temp2.myRank = pfMyrank;
        temp2.rankValue = pfRankValue;
        PCompSingleTon<DATA_RankInfo>.GetIns.mRankInfoDic.Add(ERankListType.PersonalControlFortressNum.ToString(), temp2);

        stSelfRank temp3 = new stSelfRank();
        temp3.myRank = paMyrank;
        temp3.rankValue = paRankValue;
        PCompSingleTon<DATA_RankInfo>.GetIns.mRankInfoDic.Add(ERankListType.PersonalControlAreaSize.ToString(), temp3);

        stSelfRank temp4 = new stSelfRank();
        temp4.myRank = pcMyrank;
        temp4.rankValue = pcRankValue;
        PCompSingleTon<DATA_RankInfo>.GetIns.mRankInfoDic.Add(ERankListType.PersonalApproveStationNum.ToString(), temp4);

        // The rank window opens and redraws after all four entries are stored.
        PUISingleTon<UI_RankListWindow>.GetIns.OpenUI();
        PUISingleTon<UI_RankListWindow>.GetIns.UpdateUI();
    }

    void OnGetRankListDetail(JsonData jsonData)
    {
        // info and value are parallel arrays: entry i of info is a '|' separated text whose value
        // is entry i of value.
        JsonData info = jsonData["rankInfo"];
        JsonData names = info["info"];
        JsonData values = info["value"];

        PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Clear();
        for (int i = 0; i < names.Count; i++)
        {
            stRankListDetail temp = new stRankListDetail();
            // Field 0 is the name and field 2 the camp. Rank is position plus one, so the first
            // entry is rank 1. For example, "abc|7|2" at index 0 gives name "abc", camp 2 and rank
            // 1.
            string[] tempArrry = names[i].ToString().Split('|');
            temp.name = tempArrry[0];
            temp.rank = i + 1;
            temp.rankValue = values[i].ToInt();
            // int.Parse throws FormatException on a non-numeric third field, and an entry with
            // fewer than three fields throws IndexOutOfRangeException.
            temp.camp = int.Parse(tempArrry[2]);
            PCompSingleTon<DATA_RankInfo>.GetIns.CurOtherInfos.Add(temp);
        }

        PUISingleTon<UI_RankListWindow>.GetIns.UpdateChoseList();
    }

    void OnSyncTEngergy(JsonData jsonData)
    {
        // The gate reopens before the energy is read.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanSyncEnergy = true;
        int energy = jsonData["terminalEnergy"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(energy);
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }

    void OnDesBuildReward(JsonData jsonData)
    {
        // An itemId of -1 means no reward. Otherwise the id and count go to AddBuildReward.
        JsonData info = jsonData["item"];
        if (info != null && info["itemId"].ToInt() != -1)
        {
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.AddBuildReward(info["itemId"].ToInt(), info["itemNum"].ToInt());
        }
    }
    void OnForressAVS(JsonData jsonData)
    {
        // buildAVS replaces mStationCopyAVData, the field OnEnterStationCopy also fills.
        JsonData info = jsonData["buildAVS"];
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyAVData = Parse<StationAVData>(info?.ToJson());
        // The three station windows, when showing, redraw their detail, and two of them also
        // redraw their output display.
        if (PUISingleTon<UI_FortressKeyDetail>.IsBuild)
        {
            if (PUISingleTon<UI_FortressKeyDetail>.GetIns.IsShow)
            {
                PUISingleTon<UI_FortressKeyDetail>.GetIns.DoShowDetail();
            }
        }
        if (PUISingleTon<UI_BStationNInfo>.IsBuild)
        {
            if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
            {
                PUISingleTon<UI_BStationNInfo>.GetIns.DoOutputshow();
                PUISingleTon<UI_BStationNInfo>.GetIns.DoShowDetail();
            }
        }
        if (PUISingleTon<UI_BStationDetail>.IsBuild)
        {
            if (PUISingleTon<UI_BStationDetail>.GetIns.IsShow)
            {
                PUISingleTon<UI_BStationDetail>.GetIns.DoOutputshow();
                PUISingleTon<UI_BStationDetail>.GetIns.DoShowDetail();
            }
        }
    }
    void OnDeleteKey(JsonData jsonData)
    {
        // An open key detail window is closed before the backpack is refetched.
        if (PUISingleTon<UI_FortressKeyDetail>.IsBuild)
        {
            if (PUISingleTon<UI_FortressKeyDetail>.GetIns.IsShow)
            {
                PUISingleTon<UI_FortressKeyDetail>.GetIns.CloseUI();
            }
        }

        JsonData send2 = new JsonData();
        PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, send2);//请求玩家背包信息

        // The extract tip and the one-entry-per-unit award list follow the same rules as in
        // OnDeletePackItem.
        if (jsonData["extractItemNum"].ToInt() > 0)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(342).Str, jsonData["extractItemNum"].ToInt(), ItemManager.Instance.GetItem(jsonData["extractItemId"].ToInt()).Name));

            List<int> tempID = new List<int>();
            for (int i = 0; i < jsonData["extractItemNum"].ToInt(); i++)
            {
                tempID.Add(jsonData["extractItemId"].ToInt());
            }
            PUISingleTon<UI_MainUI>.GetIns.AwardItems(tempID, PCompSingleTon<MainRole>.GetIns.transform.position);
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(345);
        }
    }

    /// <summary>
    /// rechargeStatus 200 recharges. 3, 2, 4, 30 and 1 show tips. Other codes do nothing.
    /// </summary>
    void OnKeyReCharge(JsonData jsonData)
    {
        int code = jsonData["rechargeStatus"].ToInt();

        if (code == 200)
        {

            if (PUISingleTon<UI_FortressKeyDetail>.IsBuild)
            {
                if (PUISingleTon<UI_FortressKeyDetail>.GetIns.IsShow)
                {
                    JsonData reqData = new JsonData();
                    // The fortress id comes from the key detail window's mPackData. That window
                    // then shows its recharge result.
                    reqData["fortressId"] = PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData.fortressId.ToInt();
                    PCompSingleTon<GameClient>.GetIns.SendHttpReq(36, reqData);
                    PUISingleTon<UI_FortressKeyDetail>.GetIns.ReChangeSuc();
                }
            }
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(184);
            // terminalEnergy is the terminal's energy after paying for the recharge.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerEnergy(jsonData["terminalEnergy"].ToInt());
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
            }

        }
        else if (code == 3)
        {
            //每次充能为: {0}
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(105);
        }
        else if (code == 2)
        {
            //玩家终端能量值不足， 不可充
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(144);
        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("不是同一阵营!");
        }
        else if (code == 30)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("基站副本正在被操作，此时不能给基站充能!");
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("玩家是游侠，只能给自己的基站充能!");
        }
    }

    void OnGetGuiderMsg(JsonData jsonData)
    {
        // msgs is the message array and kind selects the channel group. Guild and neighborhood
        // kinds do nothing.
        JsonData msgs = jsonData["msgs"];
        ESeversChatChannelType tempChannel = (ESeversChatChannelType)jsonData["kind"].ToInt();

        switch (tempChannel)
        {
            case ESeversChatChannelType.Wrold:
            case ESeversChatChannelType.Camp:
                if (msgs.IsArray)
                {
                    // World and camp messages are appended one by one after filtering.
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mIsSortOffline = false;
                    for (int i = 0; i < msgs.Count; i++)
                    {
                        //过滤离线阵营信息
                        if (msgs[i]["camp"].ToInt() != (int)PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp)
                        {
                            continue;
                        }
                        // Messages from a camp other than mCreatePlayerCamp are skipped above.
                        // Already-known messages are skipped here by uid and timestamp.
                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.CheckIsHavemOffLineMsgUID(msgs[i]["uid"].ToString(), msgs[i]["timeStamp"].ToInt()))
                        {
                            continue;
                        }
                        stPublicChatInfo message = new stPublicChatInfo();
                        message.playerId = msgs[i]["playerId"].ToInt();
                        message.playerName = msgs[i]["playerName"].ToString();
                        message.camp = (ECampType)msgs[i]["camp"].ToInt();
                        message.channel = (EPublicChatChannelType)msgs[i]["channel"].ToInt();
                        message.message = msgs[i]["message"].ToString();
                        message.timeStamp = msgs[i]["timeStamp"].ToInt();
                        // Each of the three per-channel counters is checked against 50 whatever
                        // channel this message belongs to. The oldest entry of a full channel is
                        // removed before the new message is added.
                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount >= 50)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveBattleProgressInfo();
                        }

                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mWorldChannelCount >= 50)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveWorldChannelInfo();
                        }

                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount >= 50)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveCampChannelInfo();
                        }
                        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatInfoList.Add(message);
                        // Only the counter of the reply's own kind grows, by one per stored
                        // message.
                        if (tempChannel == ESeversChatChannelType.Wrold)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mWorldChannelCount++;
                        }
                        else if (tempChannel == ESeversChatChannelType.Camp)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount++;
                        }
                    }
                    // The redraw decision uses only the first message's channel. Channel 1 redraws
                    // only while the world channel is selected. Channel 2 redraws whenever the
                    // public panel, index 0, is showing.
                    if (msgs.Count > 0)
                    {
                        if (msgs[0]["channel"].ToInt() == 1)
                        {
                            if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.IsShow && (int)PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == 0 && PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == EPublicChatChannelType.WorldChannel)
                            {
                                PUISingleTon<UI_ChatWindow>.GetIns.mUIPublicChat.UpDateUI();
                            }
                        }
                        else if (msgs[0]["channel"].ToInt() == 2)
                        {
                            if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.IsShow && (int)PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == 0)
                            {
                                PUISingleTon<UI_ChatWindow>.GetIns.mUIPublicChat.UpDateUI();
                            }
                        }
                    }
                }
                break;
            case ESeversChatChannelType.Situation:
                if (msgs.IsArray)
                {
                    for (int i = 0; i < msgs.Count; i++)
                    {
                        // Situation messages have no timestamp check; -1 is passed in its place
                        // for the uid lookup.
                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.CheckIsHavemOffLineMsgUID(msgs[i]["uid"].ToString(), -1))
                        {
                            continue;
                        }
                        stPublicChatInfo message = new stPublicChatInfo();

                        // Situation messages have no sender, so playerId is -1 and the name is
                        // empty. The camp comes from toPlayerCamp.
                        message.playerId = -1;
                        message.playerName = string.Empty;
                        message.camp = (ECampType)msgs[i]["toPlayerCamp"].ToInt();
                        message.fromFortressId = msgs[i]["fromFortressId"].ToInt();
                        message.toFortressId = msgs[i]["toFortressId"].ToInt();
                        message.channel = EPublicChatChannelType.BattleProgress;
                        int tempMsgType = msgs[i]["msgType"].ToInt();
                        // A non-zero msgType has its text built by PushMsgChange from the content,
                        // type and camp. Type 0 uses msgContent as it is.
                        if (tempMsgType != 0)
                        {
                            message.message = PCompSingleTon<DATA_ChatContactInfo>.GetIns.PushMsgChange(msgs[i]["msgContent"].ToString(), tempMsgType, message.camp);
                        }
                        else
                        {
                            message.message = msgs[i]["msgContent"].ToString();
                        }

                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount >= 50)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveBattleProgressInfo();
                        }

                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mWorldChannelCount >= 50)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveWorldChannelInfo();
                        }

                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.mCampChannleCount >= 50)
                        {
                            PCompSingleTon<DATA_ChatContactInfo>.GetIns.RemoveCampChannelInfo();
                        }
                        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleChatInfoList.Add(message);


                        // Each stored situation message increments the battle progress counter,
                        // which the cap check above reads.
                        PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleProgressCount++;
                    }
                    // Reverse applies to the whole mBattleChatInfoList, including entries stored
                    // before this reply.
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.mBattleChatInfoList.Reverse();
                    // The battle progress view redraws only while the public panel and channel
                    // index 0 are both selected.
                    if (PUISingleTon<UI_ChatWindow>.IsBuild && PUISingleTon<UI_ChatWindow>.GetIns.IsShow && (int)PCompSingleTon<DATA_ChatContactInfo>.GetIns.mChatPanel == 0 && (int)PCompSingleTon<DATA_ChatContactInfo>.GetIns.mPublicChatChannel == 0)
                    {
                        PUISingleTon<UI_ChatWindow>.GetIns.mUIBattleProgress.UpDateUI();
                    }
                }
                break;
            case ESeversChatChannelType.Guild:
                break;
            case ESeversChatChannelType.neighborhood:
                break;
            case ESeversChatChannelType.Private:
                if (msgs != null && msgs.IsArray)
                {
                    // Private messages are walked from last to first.
                    for (int i = msgs.Count - 1; i >= 0; i--)
                    {
                        // Only messages whose playerId equals mCreatePlayerId are delivered.
                        // Others are skipped, as are uids already seen offline.
                        if (msgs[i]["playerId"].ToInt() != PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId)
                        {
                            continue;
                        }
                        //过滤离线大唔信息
                        if (PCompSingleTon<DATA_ChatContactInfo>.GetIns.CheckIsHaveOffLineGuiderMsgUID(msgs[i]["uid"].ToString()))
                        {
                            continue;
                        }
                        PCompSingleTon<TPushHandler>.GetIns.MsgFromGuider((msgs[i]["msg"].ToString()), string.Empty, false);
                    }
                    // The offline guider count is refreshed once, after all messages are
                    // delivered.
                    PCompSingleTon<DATA_ChatContactInfo>.GetIns.RefreshOfflineGuiderNum();
                }
                break;
            default:
                break;
        }
    }

    //获取基站副本建筑信息
    void OnGetFortressCopyInfo(JsonData jsonData)
    {
        JsonData fortress = jsonData["fortress"];
        // The fortress node is parsed first because its id is needed for both checks below.
        StationData gameData = Parse<StationData>(fortress?.ToJson());

        // When a live copy role already exists for this fortress, nothing is created.
        if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.IsHaveCopyRoleAlive((int)gameData.id))
        {
            return;
        }

        Vector3 outPos;
        // IsHaveFortress supplies the fortress position through outPos. Without a matching
        // fortress, no role is created.
        if (PCompSingleTon<DATA_FortressInfo>.GetIns.IsHaveFortress((int)gameData.id, out outPos))
        {
            JsonData buildInfoTemp = jsonData["buildInfo"];
            JsonData buildInfo = buildInfoTemp["buildInfos"];
            JsonData TempAVSInfo = buildInfoTemp["avs"];
            GameObject gobj = new GameObject();
            StationCopyRole StationCopyRoleTemp = gobj.AddComponent<StationCopyRole>();
            // The new role is registered in mStationCopyRoleList before it is positioned and given
            // its data.
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mStationCopyRoleList.Add(StationCopyRoleTemp);
            StationCopyRoleTemp.transform.position = outPos;
            StationCopyRoleTemp.SetData(gameData);
            // The avs node becomes this role's own mCopyRoleAVData, separate from
            // mStationCopyAVData.
            StationCopyRoleTemp.mCopyRoleAVData = Parse<StationAVData>(TempAVSInfo?.ToJson());
            if (buildInfo.IsArray)
            {
                for (int i = 0; i < buildInfo.Count; i++)
                {
                    JsonData info = buildInfo[i];
                    JsonData indexpos = info["pos"];

                    stStationBuildInfo temp = new stStationBuildInfo();
                    temp.buildId = info["buildId"].ToInt();
                    temp.indexpos.x = indexpos["x"].ToInt();
                    temp.indexpos.y = indexpos["y"].ToInt();
                    temp.level = info["level"].ToInt();
                    temp.hp = info["hp"].ToInt();
                    temp.playerId = info["playerId"].ToInt();
                    temp.timeStamp = info["timeStamp"].ToInt();
                    temp.buildStatus = info["buildStatus"].ToInt();
                    StationCopyRoleTemp.mCopyBuildInfoList.Add(temp);
                }
            }

            // CreateCopy runs after every build info has been added to the role.
            StationCopyRoleTemp.CreateCopy();
        }


    }

    //加装核心
    void OnAddCore(JsonData jsonData)
    {
        // addStatus 1, 3, 4, 30 and 10 show tips. 200 applies the core. Other codes do nothing.
        int code = jsonData["addStatus"].ToInt();
        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(177);
        }
        else if (code == 3)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(178);
        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(179);
        }
        else if (code == 30)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(123);
        }
        else if (code == 10)
        {
            // String 191 is formatted with UpgradeLevel from the FortressManager row for the shown
            // station's id and level.
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(191).Str, FortressManager.Instance.GetItem((int)PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.id, (int)PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.level).UpgradeLevel));
        }
        else if (code == 200)
        {
            int level = jsonData["fortressLevel"].ToInt();
            int itemid = jsonData["itemId"].ToInt();
            // One unit of the reply's itemId is removed, and string 180 names the new fortress
            // level.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.DeletePackageItemByIDAndNum(itemid, 1, 0);
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(180).Str, level));
            // The level is applied to mCurClickFortressRole, and the station info window closes if
            // it is built.
            PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.UpdateFortress(level);
            if (PUISingleTon<UI_BStationNInfo>.IsBuild)
            {
                PUISingleTon<UI_BStationNInfo>.GetIns.CloseUI();
            }
        }
    }

    /// <summary>
    /// tryEntryStatus 1 shows string 303. 2 clears the saved login keys and reopens the login
    /// window. 200 reads the login status and routes to the right screen. Other codes do nothing
    /// beyond the log line.
    /// </summary>
    void TryEnterGame(JsonData jsonData)
    {
        Debuger.Log("尝试连接" + jsonData.ToJson());

        int code = jsonData["tryEntryStatus"].ToInt();

        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(303).Str);
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(304).Str);
            // LoginUniqueToken, LoginInOnce and ShowEpicOnce are each deleted only when present,
            // then the login window reopens.
            if (PlayerPrefs.HasKey("LoginUniqueToken"))
            {
                PlayerPrefs.DeleteKey("LoginUniqueToken");
            }
            if (PlayerPrefs.HasKey("LoginInOnce"))
            {
                PlayerPrefs.DeleteKey("LoginInOnce");
            }
            if (PlayerPrefs.HasKey("ShowEpicOnce"))
            {
                PlayerPrefs.DeleteKey("ShowEpicOnce");
            }

            PUISingleTon<UI_LoginWindow>.GetIns.OpenUI();
        }
        else
        {
            if (code == 200)
            {
                JsonData info = jsonData["playerLoginStatusInfo"];
                // The three whetherHave values are 1 or 0 and decide the screen opened below.
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveName = info["whetherHaveName"].ToInt();//1玩家有 ; 0玩家没有
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveHeadImage = info["whetherHaveHeadImage"].ToInt();//1有
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveCamp = info["whetherHaveCamp"].ToInt();//1有

                JsonData campInfo = info["campInfo"];
                // Guardian maps to the green fields and Pioneer to the blue ones. Member counts
                // are parsed as float and area sizes as int; OnGetCampArea uses the same mapping.
                PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenMemberNum = campInfo["GuardianNum"].ToString().ToFloat();
                PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueMemberNum = campInfo["PioneerNum"].ToString().ToFloat();
                PCompSingleTon<LoginLoadCtrl>.GetIns.mCampGreenAreaNum = campInfo["GuardianAreaSize"].ToInt();
                PCompSingleTon<LoginLoadCtrl>.GetIns.mCampBlueAreaNum = campInfo["PioneerAreaSize"].ToInt();
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerId = info["playerId"].ToInt();
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName = info["playerName"].ToString();
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp = (ECampType)info["playerCamp"].ToInt();
                PCompSingleTon<DATA_PlayerInfo>.GetIns.registrationTime = info["registrationTime"].ToString();
                // Routing by (name, head image, camp): (1,1,1) opens UI_IDCard; (1,1,0) opens
                // UI_TitleCreat at step 6; (1,0,0) at step 5; (0,0,0) at step 3 or 2. Any other
                // combination, for example (0,1,1), opens nothing. The head image and its version
                // are read only when name and head are both 1.
                if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveName == 1 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveHeadImage == 1 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveCamp == 1)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage = info["headImage"].ToString();
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion = info["headImageVersion"].ToInt();
                    //正常登陆
                    PUISingleTon<UI_IDCard>.GetIns.OpenUI();
                }
                else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveName == 1 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveHeadImage == 1 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveCamp == 0)
                {
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadImage = info["headImage"].ToString();
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreateHeadVersion = info["headImageVersion"].ToInt();
                    //进创建界面   阵营选择
                    PUISingleTon<UI_TitleCreat>.GetIns.OpenUI();
                    PUISingleTon<UI_TitleCreat>.GetIns.StarttoShow(6);

                }
                else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveName == 1 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveHeadImage == 0 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveCamp == 0)
                {
                    //进创建界面   开启AR上传图像流程
                    PUISingleTon<UI_TitleCreat>.GetIns.OpenUI();
                    PUISingleTon<UI_TitleCreat>.GetIns.StarttoShow(5);
                }
                else if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveName == 0 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveHeadImage == 0 && PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveCamp == 0)
                {
                    //进创建界面   开启首次游戏
                    if (PlayerPrefs.HasKey("LoginInOnce"))
                    {
                        // A saved LoginInOnce key selects step 3. Without it, step 2 is used.
                        PUISingleTon<UI_TitleCreat>.GetIns.OpenUI();
                        PUISingleTon<UI_TitleCreat>.GetIns.StarttoShow(3);
                    }
                    else
                    {
                        PUISingleTon<UI_TitleCreat>.GetIns.OpenUI();
                        PUISingleTon<UI_TitleCreat>.GetIns.StarttoShow(2);
                    }

                }

            }
        }
    }

    void FirstName(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        // createStatus 200 stores the name when UI_TitleCreat is built and advances it. 3 flags a
        // duplicate name and changes the button state. 4 flags a too-long name.
        int code = jsonData["createStatus"].ToInt();

        if (code == 200)
        {
            if (PUISingleTon<UI_TitleCreat>.IsBuild)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerName = jsonData["playerName"].ToString();
                PUISingleTon<UI_TitleCreat>.GetIns.StarttoShow(5);
            }
            // mWhetherHaveName is taken from the reply even when UI_TitleCreat is not built.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveName = jsonData["whetherHaveName"].ToInt();
        }
        else if (code == 3)
        {
            PUISingleTon<UI_TitleCreat>.GetIns.SameName();
            PUISingleTon<UI_TitleCreat>.GetIns.SameNameBtnInteractableChg();
        }
        else if (code == 4)
        {
            PUISingleTon<UI_TitleCreat>.GetIns.LongName();
        }
    }

    void FirstPhoto(JsonData jsonData)
    {
        Debuger.Log("FirstPhoto");
        // Only createStatus 200 has an effect. The token and key go to SetHeadToken, the same call
        // OnGetUpHeadInfo uses.
        int code = jsonData["createStatus"].ToInt();
        if (code == 200)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetHeadToken(jsonData["token"].ToString(), jsonData["key"].ToString());
            // UI_UpHeadFirst opens, with UI_TitleCreat.OnPhotoStartUp as its start callback,
            // either when UI_UpHead is not built or when UI_UpHeadFirst is not showing.
            if (!PUISingleTon<UI_UpHead>.IsBuild)
            {
                PUISingleTon<UI_UpHeadFirst>.GetIns.OnStartUp = PUISingleTon<UI_TitleCreat>.GetIns.OnPhotoStartUp;
                PUISingleTon<UI_UpHeadFirst>.GetIns.OpenUI();
            }
            else if (PUISingleTon<UI_UpHeadFirst>.GetIns.IsShow == false)
            {
                PUISingleTon<UI_UpHeadFirst>.GetIns.OnStartUp = PUISingleTon<UI_TitleCreat>.GetIns.OnPhotoStartUp;
                PUISingleTon<UI_UpHeadFirst>.GetIns.OpenUI();
            }
        }
    }

    void FirstCamp(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        // Only createStatus 200 has an effect. The camp is stored and the creation screen advances
        // only when UI_TitleCreat is built, while mWhetherHaveCamp is updated either way.
        int code = jsonData["createStatus"].ToInt();
        if (code == 200)
        {
            if (PUISingleTon<UI_TitleCreat>.IsBuild)
            {
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mCreatePlayerCamp = (ECampType)jsonData["camp"].ToInt();
                PUISingleTon<UI_TitleCreat>.GetIns.StarttoShow(9);
            }
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mWhetherHaveCamp = jsonData["whetherHaveCamp"].ToInt();
        }
    }

    void FirstPhotoBack(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        // Only createStatus 200 has an effect. whetherHaveHeadImage is passed to UI_TitleCreat,
        // which decides what follows.
        int code = jsonData["createStatus"].ToInt();
        if (code == 200)
        {
            int whahave = jsonData["whetherHaveHeadImage"].ToInt();
            PUISingleTon<UI_TitleCreat>.GetIns.OnCreateHeadEnd(whahave);
        }
    }

    //大地图开宝箱
    void OnOpenChest(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        // openStatus 200 applies the chest contents. 1 shows string 305. Other codes do nothing.
        int code = jsonData["openStatus"].ToInt();
        if (code == 200)
        {
            JsonData info = jsonData["openChestInfo"];
            JsonData itemArr = info["itemArr"];
            if (itemArr.IsArray)
            {
                for (int i = 0; i < itemArr.Count; i++)
                {
                    // Each entry is added to the backpack with source "Key".
                    PCompSingleTon<DATA_PlayerInfo>.GetIns.AddPackageItemByIDAndNum(itemArr[i]["itemId"].ToInt(), itemArr[i]["num"].ToInt(), 0, "Key");
                    int ss = itemArr[i]["num"].ToInt();
                    // The reward list gets one id per unit, so num 3 adds the id three times.
                    for (int j = 0; j < ss; j++)
                    {
                        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward.Add(itemArr[i]["itemId"].ToInt());
                    }
                }
            }
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
                // ChestAwardItems receives the whole mChestReward list, which is appended to here
                // and not cleared.
                PUISingleTon<UI_MainUI>.GetIns.ChestAwardItems(PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurChoseChest.mChestReward);
            }
        }
        else if (code == 1)
        {
            //开启失败
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(305).Str);
        }
    }

    //建造和升级加速 
    void OnStationBuildLevelUpSpeedUp(JsonData jsonData)
    {
        // accelerateStatus 1 shows string 306. 200 applies the finished build. Other codes do
        // nothing.
        int code = jsonData["accelerateStatus"].ToInt();
        if (code == 1)
        {
            //您拥有的资源不足，无法完成加速
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(306).Str);
        }
        else if (code == 200)
        {
            // Money is set to the reply's total before the build is staged.
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(jsonData["money"].ToInt());

            JsonData buildInfo = jsonData["buildInfo"];
            JsonData indexpos = buildInfo["pos"];

            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.buildId = buildInfo["buildId"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.indexpos.x = indexpos["x"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.indexpos.y = indexpos["y"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.level = buildInfo["level"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.hp = buildInfo["hp"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.playerId = buildInfo["playerId"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.timeStamp = buildInfo["timeStamp"].ToInt();
            PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.buildStatus = buildInfo["buildStatus"].ToInt();

            for (int i = 0; i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList.Count; i++)
            {
                // Builds in the list hold client indices, so each one is converted to a server
                // index before comparing with the reply's pos.
                Vector2 tempServerIndex = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.indexpos);
                // A build matches on both buildId and server position. Every match is updated,
                // since the loop does not stop at the first.
                if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.buildId == buildInfo["buildId"].ToInt() && tempServerIndex.x == indexpos["x"].ToInt() && tempServerIndex.y == indexpos["y"].ToInt())
                {
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].UpdateData(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo);
                    // A build with mBuilding02Eff finishes its construction effect. Otherwise one
                    // with mBuildingUp02Eff finishes its upgrade effect.
                    if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuilding02Eff != null)
                    {
                        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].FinishConstructEff();
                    }
                    else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildingUp02Eff != null)
                    {
                        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].FinishUpdateEff();
                    }
                }
            }



            // Both detail windows redraw when built, whether or not a build matched.
            if (PUISingleTon<UI_BuildingDetailOnMap>.IsBuild)
            {
                PUISingleTon<UI_BuildingDetailOnMap>.GetIns.UpadeDetailUI();
            }
            if (PUISingleTon<UI_BuildingDetail>.IsBuild)
            {
                PUISingleTon<UI_BuildingDetail>.GetIns.UpadeDetailUI();
            }
        }
    }

    /// <summary>
    /// Same staging and matching as OnStationBuildLevelUpSpeedUp, but without a status code or
    /// money change.
    /// </summary>
    void OnBuildingFinsh(JsonData jsonData)
    {

        JsonData buildInfo = jsonData["buildInfo"];
        JsonData indexpos = buildInfo["pos"];

        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.buildId = buildInfo["buildId"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.indexpos.x = indexpos["x"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.indexpos.y = indexpos["y"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.level = buildInfo["level"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.hp = buildInfo["hp"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.playerId = buildInfo["playerId"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.timeStamp = buildInfo["timeStamp"].ToInt();
        PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo.buildStatus = buildInfo["buildStatus"].ToInt();

        for (int i = 0; i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList.Count; i++)
        {
            Vector2 tempServerIndex = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.indexpos);
            if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.buildId == buildInfo["buildId"].ToInt() && tempServerIndex.x == indexpos["x"].ToInt() && tempServerIndex.y == indexpos["y"].ToInt())
            {
                PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].UpdateData(PCompSingleTon<DATA_StationCopyInfo>.GetIns.mTempBuildInfo);
                if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuilding02Eff != null)
                {
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].FinishConstructEff();
                }
                else if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildingUp02Eff != null)
                {
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].FinishUpdateEff();
                }
            }
            // These refreshes sit inside the loop, so they run once for each build in
            // mCopyBuildList.
            if (PUISingleTon<UI_BuildingDetailOnMap>.IsBuild)
            {
                PUISingleTon<UI_BuildingDetailOnMap>.GetIns.UpadeDetailUI();
            }
            if (PUISingleTon<UI_BuildingDetail>.IsBuild)
            {
                PUISingleTon<UI_BuildingDetail>.GetIns.UpadeDetailUI();
            }
        }

    }

    /// <summary>
    /// SetPlayerMoney takes a total, as OnLeaveBattle shows by passing addMoney plus current money.
    /// This reply's money is therefore stored as the new total.
    /// </summary>
    void OnMoneyAdd(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        int code = jsonData["money"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(code);
    }

    /// <summary>
    /// currentExperience is stored as the total. The level-up flag, terminal window and main UI
    /// then follow the same refresh pattern as OnGlodFingerAddEXP.
    /// </summary>
    void OnExpAdd(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        int code = jsonData["currentExperience"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExp(code);
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
        if (PUISingleTon<UI_TerminalWindow>.IsBuild)
        {
            if (PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.OnGetTerminalInfo();
            }
        }
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            if (!Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }

    /// <summary>
    /// mCurHp mirrors the terminal energy, so both take the reply's electricEnergy before the main
    /// UI redraws.
    /// </summary>
    void OnEnergyChange(JsonData jsonData)
    {
        int code = jsonData["electricEnergy"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy = code;
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp = code;
        PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
    }

    //获取地址
    void OnGetCurAddress(JsonData jsonData)
    {
        // The reply's address text is passed straight to the main UI.
        Debuger.Log(jsonData.ToJson());
        PUISingleTon<UI_MainUI>.GetIns.UpdateAdressUI(jsonData["address"].ToString());
    }

    /// <summary>
    /// openStatus 200 sets money to the reply's total and runs UI_Chest.DoCodeCloud. 1 shows string
    /// 307. Other codes do nothing.
    /// </summary>
    void OnCloudCrack(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        int code = jsonData["openStatus"].ToInt();
        if (code == 200)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(jsonData["money"].ToInt());
            PUISingleTon<UI_Chest>.GetIns.DoCodeCloud();
            if (PUISingleTon<UI_MainUI>.IsBuild)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
            }
        }
        else if (code == 1)
        {
            //开启失败
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(307).Str);
        }
    }

    /// <summary>
    /// The camp-area gate reopens before the reply is read.
    /// </summary>
    void OnGetCampArea(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCanCampArea = true;
        JsonData campInfo = jsonData["campInfo"];
        // Unless misTestCampArea is set, the stored blue and green totals are copied to the
        // progress bar's mLast fields before being overwritten. For example, green going from 10
        // to 14 leaves mLastCampGreenAreaNum at 10. The bar refreshes either way.
        if (!PUISingleTon<UI_MainUI>.GetIns.misTestCampArea)
        {
            PUISingleTon<UI_MainUI>.GetIns.mCampAreaProgress.mLastCampBlueAreaNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum;
            PUISingleTon<UI_MainUI>.GetIns.mCampAreaProgress.mLastCampGreenAreaNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum;
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum = campInfo["GuardianAreaSize"].ToInt();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum = campInfo["PioneerAreaSize"].ToInt();
        }

        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.mCampAreaProgress.RefreshCampAreaProgressBar();
        }
    }

    /// <summary>
    /// Codes 1, 2, 10 and 30 match OnStationCollection's tips. 5 uses a literal tip. 25 shows tip
    /// 251 directly. Only 200 continues to OnPreCollect, and other codes do nothing.
    /// </summary>
    void OnCheckWhetherCanCollect(JsonData jsonData)
    {
        Debuger.Log("checkStatus:" + jsonData.ToJson());
        int code = jsonData["checkStatus"].ToInt();
        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(227);
            return;
        }
        if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(250);
            return;
        }
        if (code == 5)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage("基站中立，不可收集");
            return;
        }
        if (code == 10)
        {
            int timetemp = jsonData["timeStamp"].ToInt();
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(141);
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(226).Str, timetemp.SecondToHMSChinese()));
            return;
        }
        if (code == 25)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(251);
            return;
        }
        if (code == 30)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(252);
            return;
        }

        if (code == 200)
        {
            PUISingleTon<UI_BStationNInfo>.GetIns.OnPreCollect();
        }
    }

    /// <summary>
    /// checkStatus 2, 20 and 25 show strings 308, 183 and 273. 200 continues the control flow.
    /// Other codes do nothing.
    /// </summary>
    void OnCheckWhetherCanControl(JsonData jsonData)
    {
        int code = jsonData["checkStatus"].ToInt();
        if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(308).Str);
            return;
        }

        if (code == 20)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(183).Str);
            return;
        }

        if (code == 25)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(273).Str);
            return;
        }

        if (code == 200)
        {
            // The station info window takes over when it is showing. Otherwise the entered
            // fortress role, if any, runs OnPreControl.
            if (PUISingleTon<UI_BStationNInfo>.IsBuild)
            {
                if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
                {
                    PUISingleTon<UI_BStationNInfo>.GetIns.OnPreControl();
                }
                else
                {
                    if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole != null)
                    {
                        PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.OnPreControl();
                    }
                }
            }
            else
            {
                if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole != null)
                {
                    PCompSingleTon<DATA_FortressInfo>.GetIns.mCurEnterFortressRole.OnPreControl();
                }
            }
        }
    }

    //直接交换
    void ChangeEquip(JsonData jsonData)
    {
        Debuger.Log("更换装备：" + jsonData.ToJson());
        // changeStatus 200 swaps the equipment. 1, 2 and 5 show strings 309, 310 and 311. Other
        // codes do nothing.
        int code = jsonData["changeStatus"].ToInt();
        if (code == 200)
        {
            int pos = jsonData["equipmentBarIndex"].ToInt();
            JsonData send2 = new JsonData();
            // Terminal info is requested so OnTerminal re-derives the slots and the main weapon
            // from the server copy.
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(27, send2);//请求玩家终端信息
            if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mIsShow)
            {
                if (PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.mIsShow)
                {
                    // Only the AR equip panel's slot at equipmentBarIndex is redrawn, and only
                    // when both panels are showing.
                    PUISingleTon<UI_TerminalWindow>.GetIns.mTerminalPanel.mEquipPanel.mAREquip.UpdateEUI(pos, jsonData["equipmentId"].ToInt());
                }
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_zd_zb");
            }

        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(309).Str);
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(310).Str);
        }
        else if (code == 5)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(311).Str);
        }
    }

    void OnGetFortressResourceNum(JsonData jsonData)
    {
        // The count reaches mCurClickFortressRole only while UI_BStationNInfo is built.
        // UI_BStationDetail keeps its own copy.
        if (PUISingleTon<UI_BStationNInfo>.IsBuild)
        {
            if (PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole != null)
            {
                PCompSingleTon<DATA_FortressInfo>.GetIns.mCurClickFortressRole.mResourceNum = jsonData["resourceNum"].ToInt();
            }
            if (PUISingleTon<UI_BStationNInfo>.GetIns.IsShow)
            {
                PUISingleTon<UI_BStationNInfo>.GetIns.DoShowResourceNum();
            }
        }

        if (PUISingleTon<UI_BStationDetail>.IsBuild)
        {
            PUISingleTon<UI_BStationDetail>.GetIns.mResourceNum = jsonData["resourceNum"].ToInt();
            if (PUISingleTon<UI_BStationDetail>.GetIns.IsShow)
            {
                PUISingleTon<UI_BStationDetail>.GetIns.DoShowResourceNum();
            }
        }
    }
    void OnDestoryBuildInCopy(JsonData jsonData)
    {
        // destoryStatus 1 shows string 312. 200 removes the matching build. Other codes do
        // nothing.
        int code = jsonData["destoryStatus"].ToInt();

        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(StrDicManager.Instance.GetItem(312).Str);
            return;
        }
        if (code == 200)
        {
            int id = jsonData["buildId"].ToInt();
            JsonData pos = jsonData["pos"];
            int posx = pos["x"].ToInt();
            int posy = pos["y"].ToInt();

            for (int i = 0; i < PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList.Count; i++)
            {
                Vector2 tempClientIndex = PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.indexpos;
                // Builds hold client indices, so each is converted to a server index before
                // comparing with the reply's pos.
                Vector2 tempServerIndex = PCompSingleTon<DATA_StationCopyInfo>.GetIns.ClientIndexToServer(tempClientIndex);
                if (PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mBuildInfo.buildId == id && tempServerIndex.x == posx && tempServerIndex.y == posy)
                {
                    // The grid cells covered by the build's BuildArea are freed using the client
                    // index before the build destroys itself.
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.SetBlockNoBuild(tempClientIndex, PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].mTableBuildInfo.BuildArea);
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList[i].DestorySelf();
                    // The break after RemoveAt matters: removal shifts later entries down, and
                    // only the first matching build is removed.
                    PCompSingleTon<DATA_StationCopyInfo>.GetIns.mCopyBuildList.RemoveAt(i);
                    break;
                }
            }
        }
    }

    void OnCheckWhetherCanAddCore(JsonData jsonData)
    {
        // Same tip table as OnAddCore. Code 10 formats string 191 from the FortressManager row
        // keyed by 1 and the station's level.
        int code = jsonData["checkStatus"].ToInt();
        if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(177);
        }
        else if (code == 3)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(178);
        }
        else if (code == 4)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(179);
        }
        else if (code == 30)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(123);
        }
        else if (code == 10)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(191).Str, FortressManager.Instance.GetItem(1, (int)PUISingleTon<UI_BStationNInfo>.GetIns.mStationData.level).UpgradeLevel));
        }
        else if (code == 200)
        {
            PUISingleTon<UI_BStationNInfo>.GetIns.OpenJiaZhuang();
        }
    }

    /// <summary>
    /// The exp value is stored as the new total with SetTCurExp. The level-up flag, terminal window
    /// and main UI refresh as in OnExpAdd.
    /// </summary>
    void OnGlodFingerAddEXP(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        int code = jsonData["exp"].ToInt();
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetTCurExp(code);
        PCompSingleTon<DATA_TerminalInfo>.GetIns.mIsTerminalCanUp = PCompSingleTon<DATA_TerminalInfo>.GetIns.CheckCanLevelUp();
        if (PUISingleTon<UI_TerminalWindow>.IsBuild)
        {
            if (PUISingleTon<UI_TerminalWindow>.GetIns.IsShow)
            {
                PUISingleTon<UI_TerminalWindow>.GetIns.OnGetTerminalInfo();
            }
        }
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            if (!Main.Ins.mIsInStationCopy && !Main.Ins.mIsReal)
            {
                PUISingleTon<UI_MainUI>.GetIns.UpdateUITip();
            }
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }

    /// <summary>
    /// The money value is stored as the new total, then the main UI redraws if built.
    /// </summary>
    void OnGlodFingerAddGlod(JsonData jsonData)
    {
        Debuger.Log(jsonData.ToJson());
        PCompSingleTon<DATA_PlayerInfo>.GetIns.SetPlayerMoney(jsonData["money"].ToInt());
        if (PUISingleTon<UI_MainUI>.IsBuild)
        {
            PUISingleTon<UI_MainUI>.GetIns.UpDateUI();
        }
    }
    /// <summary>
    /// applyStatus 200 stores the upload key, put token and info token, then starts
    /// SceneCtrl.UpPhoto. 1 shows tip 362 and clears mIsCheckStation. Other codes leave the flag as
    /// it is.
    /// </summary>
    void OnGetUpPicToken(JsonData jsonData)
    {
        int code = jsonData["applyStatus"].ToInt();
        if (code == 200)
        {
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressKey = jsonData["key"].ToString();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressToken = jsonData["putToken"].ToString();
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mUpLoadFortressInfoToken = jsonData["infoToken"].ToString();

            PCompSingleTon<SceneCtrl>.GetIns.UpPhoto();
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(362);
            PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCheckStation = false;
        }
    }

    /// <summary>
    /// applyStatus 200 closes the review window and shows tip 363. 1 shows 362. 2 shows string 101
    /// with the minimum fortress distance. Any other code shows 364.
    /// </summary>
    void OnCheckCreateStation(JsonData jsonData)
    {
        int code = jsonData["applyStatus"].ToInt();
        if (code == 200)
        {
            PUISingleTon<UI_CheckStation>.GetIns.OnCloseUIClk();
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(363);
        }
        else if (code == 1)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(362);
        }
        else if (code == 2)
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(string.Format(StrDicManager.Instance.GetItem(101).Str, PGlobalSetting.GetIns.mFortressMinDis));
        }
        else
        {
            PUISingleTon<UI_SysMsgTip>.GetIns.ShowMessage(364);
        }

        // mIsCheckStation is cleared after every status, so a new review request can be made.
        PCompSingleTon<DATA_PlayerInfo>.GetIns.mIsCheckStation = false;

    }
}
