/*
 * Runs the AR battle: entering it, leaving it, and showing weapons while inside. ShowEnterARCover
 * shows a cover, and after a delay one of two coroutines switches the map, camera, role and UI
 * between real and non-real modes. The same coroutines spawn or clear enemies and move the audio
 * listener. mIsEnterDone is the shared flag that decides whether the next cover call enters or
 * leaves, and only the end of each coroutine changes it. mWeaponType selects one of three weapon
 * singletons for show, close and orientation resets. SendARCopyResult posts the settlement from
 * DATA_ARCopyinfo, and DestoryAREnterRole later acts on the chosen local copy.
 */
using UnityEngine;
using System.Collections;
using System;
using DG.Tweening;
using LitJson;

public class ARCopyCtrl : PCompSingleTon<ARCopyCtrl>
{
    public GameObject mEnmeyRoot;      //攻防敌人总Root

    /// <summary>
    /// Currently shown weapon. ShowWeapon falls back to ARRemoteMain when the chosen secondary or
    /// melee slot is empty, and all weapon calls here switch on this value.
    /// </summary>
    public ETermianlItemType mWeaponType = ETermianlItemType.ARRemoteMain;

    public GameObject mSwitchPar;      //武器切换特效

    public bool mIsFire = false;       //正在攻击

    /// <summary>
    /// False until CreateARCopy finishes its frame, and reset by CloseARCopy. ShowEnterARCover
    /// reads it to choose between entering and leaving.
    /// </summary>
    public bool mIsEnterDone = false;

    public bool mIsBattleEnd = false;  //攻防战斗结束

    /// <summary>
    /// Cleared by SwitchWeapon and restored two seconds later by ReCanSwitch. SwitchWeapon does not
    /// read it itself, so callers must check it.
    /// </summary>
    public bool mIsCanSwitch = true;

    protected override void AwakeCallback()
    {
        // Every spawned enemy is parented here, so OnLeaveBattle can clear enemies that were never
        // added to mEnemyRoleClientList.
        mEnmeyRoot = new GameObject();
        mEnmeyRoot.name = "EnemyRoot";
        mEnmeyRoot.transform.SetParent(transform, false);

        // Parented to the 3D camera root so the switch effect moves with the camera. CameraCtrl's
        // mCamera3DRoot must already be set when this runs.
        mSwitchPar = PResMgr.GetObj("particle__ar_wq_hqtx");
        mSwitchPar.transform.SetParent(CameraCtrl.GetIns.mCamera3DRoot.transform, false);
    }

    public void OnEnterBattle()
    {
        //--------加载所有刷怪区段
        for (int i = 0; i < DATA_ARCopyinfo.GetIns.mTableBrushInfoList.Count; i++)
        {
            // Each brush row is an offset from the battle centre. For example, a centre of
            // (10,0,20) and an offset of (2,0,-4) give a spawn centre of (12,0,16).
            Vector3 tTempCenterPos = DATA_ARCopyinfo.GetIns.mBattleCenterPos;
            tTempCenterPos = tTempCenterPos + new Vector3(DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].X, DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].Y, DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].Z);
            // The Rect lies on the ground plane: Length runs along world x, Width along world z,
            // and the Rect's y stands for world z.
            Rect tBrushRect = new Rect();
            tBrushRect.width = DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].Length;
            tBrushRect.height = DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].Width;
            // The centre must be set after the size, because the width and height setters keep
            // xMin and yMin fixed. Centred at (12,16) with Length 4 and Width 6, the area spans x
            // 10..14 and z 13..19.
            tBrushRect.center = new Vector2(tTempCenterPos.x, tTempCenterPos.z);
            //-----------------普通敌人
            if (DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].MobKind == 0)
            {
                // Kind 0 spawns MobNum separate monsters from this row. A MobNum of 0 spawns none.
                for (int j = 0; j < DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].MobNum; j++)
                {
                    GameObject tTempMonsterObj = new GameObject();
                    tTempMonsterObj.name = "Enemy";
                    tTempMonsterObj.transform.SetParent(mEnmeyRoot.transform, false);
                    // Each monster gets its own random point inside the area, at the centre's
                    // height.
                    tTempMonsterObj.transform.position = new Vector3(UnityEngine.Random.Range(tBrushRect.xMin, tBrushRect.xMax), tTempCenterPos.y,  UnityEngine.Random.Range(tBrushRect.yMin, tBrushRect.yMax));
                    MonsterRole tTempMonster = tTempMonsterObj.AddComponent<MonsterRole>();
                    tTempMonster.mClientInfo = new stClientMob();
                    tTempMonster.mClientInfo.tableID = DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i].MobID;
                    tTempMonster.mClientInfo.refreshtime = 0;
                    tTempMonster.mClientInfo.moverange = new Rect();
                    // Only ordinary monsters are registered. OnLeaveBattle calls RemoveMonster on
                    // every entry in this list.
                    DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Add(tTempMonster);
                }
            }
            //---------------马蜂
            else
            {
                // Any other kind spawns a single hornet role, whatever MobNum is. The role
                // receives the whole brush row through SetData and is not added to
                // mEnemyRoleClientList.
                GameObject tTempEnemyHornetsObj = new GameObject();
                tTempEnemyHornetsObj.name = "HornetsEnemy";
                tTempEnemyHornetsObj.transform.SetParent(mEnmeyRoot.transform, false);
                tTempEnemyHornetsObj.transform.position = new Vector3(UnityEngine.Random.Range(tBrushRect.xMin, tBrushRect.xMax), tTempCenterPos.y, UnityEngine.Random.Range(tBrushRect.yMin, tBrushRect.yMax));
                MonsterHornetRole tTempEnemyHornets = tTempEnemyHornetsObj.AddComponent<MonsterHornetRole>();
                tTempEnemyHornets.SetData(DATA_ARCopyinfo.GetIns.mTableBrushInfoList[i]);
            }
        }
    }

    public void OnLeaveBattle()
    {
        //--------移除所有敌对怪
        for (int i = 0; i < DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Count; i++)
        {
            // RemoveMonster runs on each registered monster before the list is cleared and the
            // root's children are destroyed. Hornets are reached only through the root.
            DATA_ARCopyinfo.GetIns.mEnemyRoleClientList[i].RemoveMonster();
        }
        DATA_ARCopyinfo.GetIns.mEnemyRoleClientList.Clear();
        mEnmeyRoot.DestroyChild();
    }

    /// <summary>
    /// 显示武器
    /// </summary>
    public void ShowWeapon()
    {
        // Slot 0 is main, 1 secondary and 2 melee. A weapon gets its table data only when its slot
        // holds an id above 0.
        if (DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[0].equipmentId > 0)
        {
            WeaponRemoteMain.GetIns.SetData(DATA_ARCopyinfo.GetIns.mAREquipTbData[0]);     //主武器索引是0
        }
        if (DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[1].equipmentId > 0)
        {
            WeaponRemoteSecondary.GetIns.SetData(DATA_ARCopyinfo.GetIns.mAREquipTbData[1]);     //副武器索引是1
        }
        if (DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[2].equipmentId > 0)
        {
            WeaponCloseWeapon.GetIns.SetData(DATA_ARCopyinfo.GetIns.mAREquipTbData[2]);     //近战武器索引是2
        }

        //武器切换位置
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            // Landscape offset, the same one SceneLandscapeReset sets. The other branch uses the
            // portrait offset from ScenePortraitReset.
            mSwitchPar.transform.localPosition = new Vector3(0.445f, -0.347f, 0.634f);
        }
        else
        {
            mSwitchPar.transform.localPosition = new Vector3(0.1434f, -0.3474f, 0.6335f);
        }

        mSwitchPar.PlayParticle();

        // If the chosen weapon's slot is empty, the main weapon is shown instead. For example,
        // ARCloseWeapon with slot 2 id 0 becomes ARRemoteMain. The main slot itself is not
        // checked.
        if (mWeaponType == ETermianlItemType.ARRemoteSecondary && DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[1].equipmentId <= 0)
        {
            mWeaponType = ETermianlItemType.ARRemoteMain;
        }
        if (mWeaponType == ETermianlItemType.ARCloseWeapon && DATA_PlayerInfo.GetIns.mTData.arEquipmentBar[2].equipmentId <= 0)
        {
            mWeaponType = ETermianlItemType.ARRemoteMain;
        }

        // Only the weapon matching the possibly corrected mWeaponType is shown.
        switch (mWeaponType)
        { 
            case ETermianlItemType.ARRemoteSecondary:
                WeaponRemoteSecondary.GetIns.ShowWeapon();
                break;
            case ETermianlItemType.ARRemoteMain:
                WeaponRemoteMain.GetIns.ShowWeapon();
                break;
            case ETermianlItemType.ARCloseWeapon:
                WeaponCloseWeapon.GetIns.ShowWeapon();
                break;
        }
    }

    /// <summary>
    /// 关闭武器
    /// </summary>
    public void CloseWeapon()
    {
        //武器切换位置
        if (Screen.orientation == ScreenOrientation.LandscapeLeft || Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            mSwitchPar.transform.localPosition = new Vector3(0.445f, -0.347f, 0.634f);
        }
        else
        {
            mSwitchPar.transform.localPosition = new Vector3(0.1434f, -0.3474f, 0.6335f);
        }

        mSwitchPar.PlayParticle();

        switch (mWeaponType)
        {
            case ETermianlItemType.ARRemoteSecondary:
                WeaponRemoteSecondary.GetIns.CloseWeapon();
                break;
            case ETermianlItemType.ARRemoteMain:
                WeaponRemoteMain.GetIns.CloseWeapon();
                break;
            case ETermianlItemType.ARCloseWeapon:
                WeaponCloseWeapon.GetIns.CloseWeapon();
                break;
        }
    }

    //切换武器
    public void SwitchWeapon(ETermianlItemType targetType)
    {
        // Choosing the current weapon does nothing: no sound, no effect, no lock.
        if (mWeaponType != targetType)
        {
            mIsCanSwitch = false;
            Invoke(ReCanSwitch, 2f);
            SoundCtrl.GetIns.PlayAudio("sound__yx_wq_hq", false, false);
            // The old weapon is closed while mWeaponType still names it. Only then does the type
            // change and the new weapon get shown, which may fall back to main.
            CloseWeapon();
            mWeaponType = targetType;
            ShowWeapon();
        }
    }

    void ReCanSwitch()
    {
        mIsCanSwitch = true;
    }


    //切换到竖屏模式
    public void ScenePortraitReset()
    {
        switch (mWeaponType)
        {
            case ETermianlItemType.ARRemoteSecondary:
                WeaponRemoteSecondary.GetIns.ScenePortraitReset();
                break;
            case ETermianlItemType.ARRemoteMain:
                WeaponRemoteMain.GetIns.ScenePortraitReset();
                break;
            case ETermianlItemType.ARCloseWeapon:
                WeaponCloseWeapon.GetIns.ScenePortraitReset();
                break;
        }

        // Sets the portrait offset directly, with no particle replay, unlike ShowWeapon and
        // CloseWeapon.
        mSwitchPar.transform.localPosition = new Vector3(0.1434f, -0.3474f, 0.6335f);
    }

    //切换到横屏模式
    public void SceneLandscapeReset()
    {
        switch (mWeaponType)
        {
            case ETermianlItemType.ARRemoteSecondary:
                WeaponRemoteSecondary.GetIns.SceneLandscapeReset();
                break;
            case ETermianlItemType.ARRemoteMain:
                WeaponRemoteMain.GetIns.SceneLandscapeReset();
                break;
            case ETermianlItemType.ARCloseWeapon:
                WeaponCloseWeapon.GetIns.SceneLandscapeReset();
                break;
        }

        mSwitchPar.transform.localPosition = new Vector3(0.445f, -0.347f, 0.634f);
    }

    /// <summary>
    /// 显示进入转场黑幕
    /// </summary>
    public void ShowEnterARCover()
    {
        // A finished entry means this call leaves AR, 1.3 seconds later as entry does.
        if (mIsEnterDone)
        {
            // The cover goes up first, and the coroutine starts only after the delay. Each
            // coroutine closes the cover itself after its end-of-frame wait.
            UI_MainUI.GetIns.OnShowEnterCover();
            Invoke(StartLeaveARCopy, 1.3f);
        }
        else
        {
            UI_MainUI.GetIns.OnShowEnterCover();
            Invoke(StartEnterARCopy, 1.3f);
        }
    }

    /// <summary>
    /// 开始进入ARCopy
    /// </summary>
    void StartEnterARCopy()
    {
        // A coroutine is used so the end-of-frame wait can separate the switch from closing the
        // cover.
        StartCoroutine(CreateARCopy());
    }

    /// <summary>
    /// 开始退出ARCopy
    /// </summary>
    void StartLeaveARCopy()
    {
        StartCoroutine(CloseARCopy());
    }

    /// <summary>
    /// 进入ARCopy
    /// </summary> 
    IEnumerator CreateARCopy()
    {
        // Reset on every entry so that a previous battle's end state does not carry over.
        mIsBattleEnd = false;
        MainMap.GetIns.OnSwitchToReal();
        // mIsReal must be set before CameraSwitch, because it is passed as the target state.
        // MainRole and UI_MainUI switch after it.
        Main.Ins.mIsReal = true;
        //--真实环境摄像头
        if (DATA_PlayerInfo.GetIns.mIsUseCamera == 1)
        {
            Main.Ins.mRealCameraCrl.CameraSwitch(Main.Ins.mIsReal);
        }

        MainRole.GetIns.SwitchReal();
        UI_MainUI.GetIns.SwitchReal();
        SceneCtrl.GetIns.OnEnterCopyHide();
        // Spawns this battle's enemies from the brush table after the scene has been hidden.
        OnEnterBattle();

        //----声音监听者设为Camera
        SoundCtrl.GetIns.ChangeListenerParent(CameraCtrl.GetIns.mCamera3DRoot.transform);

        // mIsEnterDone flips only after this frame ends, so a cover call made before then still
        // chooses entry.
        yield return new WaitForEndOfFrame();
        mIsEnterDone = true;
        UI_MainUI.GetIns.OnCloseEnterCover();
    }

    /// <summary>
    /// 关闭ArCopy
    /// </summary>
    IEnumerator CloseARCopy()
    {
        // Mirrors CreateARCopy in reverse, with mIsReal now false, and also clears mIsInBattle
        // before enemies are removed.
        UI_MainAR.GetIns.LeaveAR();
        MainMap.GetIns.OnSwitchToUnReal();
        Main.Ins.mIsReal = false;
        //--真实环境摄像头
        if (DATA_PlayerInfo.GetIns.mIsUseCamera == 1)
        {
            Main.Ins.mRealCameraCrl.CameraSwitch(Main.Ins.mIsReal);
        }

        MainRole.GetIns.SwitchReal();
        UI_MainUI.GetIns.SwitchReal();

        Main.Ins.mIsInBattle = false;
        OnLeaveBattle();
        SceneCtrl.GetIns.OnLeaveCopyShow();

        //----声音监听者设为角色
        SoundCtrl.GetIns.ChangeListenerParent(transform);

        yield return new WaitForEndOfFrame();
        mIsEnterDone = false;
        UI_MainUI.GetIns.OnCloseEnterCover();
        UI_MainUI.GetIns.UpdateUITip();

        // The chosen copy is handled a second after the cover closes, using the win flag that
        // SendARCopyResult also reads.
        Invoke(DestoryAREnterRole, 1f);
    }

    void DestoryAREnterRole()
    {
        // Only local copies with a chosen entry are affected. A win removes the entry through
        // DestoryRemove; a loss calls OnLeaveARCopy. Non-local battles do nothing here.
        if (DATA_ARCopyinfo.GetIns.mIsBattleWin)
        {
            if (DATA_ARCopyinfo.GetIns.mIsLocalARCopy && MapCopyCtrl.GetIns.mCurChoseARCopy != null)
            {
                MapCopyCtrl.GetIns.mCurChoseARCopy.DestoryRemove();
            }
        }
        else
        {
            if (DATA_ARCopyinfo.GetIns.mIsLocalARCopy && MapCopyCtrl.GetIns.mCurChoseARCopy != null)
            {
                MapCopyCtrl.GetIns.mCurChoseARCopy.OnLeaveARCopy();
            }
        }
    }

    /// <summary>
    /// 发送ArCopy结算信息
    /// </summary>
    public void SendARCopyResult()
    {
        // Four branches, all sent as request 42 with no callback. copyType is 0 for local and 1
        // for NPC, and settlementStatusCode is 1 for a win and 0 for a loss.
        if (DATA_ARCopyinfo.GetIns.mIsBattleWin)
        {
            if (DATA_ARCopyinfo.GetIns.mIsLocalARCopy)
            {
                JsonData sendData = new JsonData();
                sendData["arBattleFlag"] = DATA_ARCopyinfo.GetIns.mArBattleFlag;
                sendData["copyType"] = 0;
                sendData["settlementStatusCode"] = 1;
                sendData["copyId"] = DATA_ARCopyinfo.GetIns.mBattleCopyTbInfo.ID;
                sendData["killTotal"] = DATA_ARCopyinfo.GetIns.mBattleKillCount;
                sendData["battleBlood"] = DATA_ARCopyinfo.GetIns.mBattleHurtAccum;
                sendData["hitRate"] = DATA_ARCopyinfo.GetIns.mBattleHitRate;
                // Local copies have no map position, so both indices are sent as 0, and copyId
                // comes from the copy table.
                sendData["posIndex"] = 0;
                sendData["detectionIndex"] = 0;
                GameClient.GetIns.SendHttpReq(42, sendData, null);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["arBattleFlag"] = DATA_ARCopyinfo.GetIns.mArBattleFlag;
                sendData["copyType"] = 1;
                sendData["settlementStatusCode"] = 1;
                sendData["copyId"] = DATA_ARCopyinfo.GetIns.mBattleNpc.id;
                sendData["killTotal"] = DATA_ARCopyinfo.GetIns.mBattleKillCount;
                sendData["battleBlood"] = DATA_ARCopyinfo.GetIns.mBattleHurtAccum;
                sendData["hitRate"] = DATA_ARCopyinfo.GetIns.mBattleHitRate;
                sendData["posIndex"] = DATA_ARCopyinfo.GetIns.mBattleNpc.posIndex;
                sendData["detectionIndex"] = DATA_ARCopyinfo.GetIns.mBattleNpc.detectionIndex;
                GameClient.GetIns.SendHttpReq(42, sendData, null);
                // The NPC is removed from scene data by id and both indices right after sending.
                // The loss branch below does the same.
                DATA_SceneData.GetIns.RemoveNpcById(DATA_ARCopyinfo.GetIns.mBattleNpc.id, DATA_ARCopyinfo.GetIns.mBattleNpc.detectionIndex, DATA_ARCopyinfo.GetIns.mBattleNpc.posIndex);
            }
        }
        else
        {
            if (DATA_ARCopyinfo.GetIns.mIsLocalARCopy)
            {
                JsonData sendData = new JsonData();
                sendData["arBattleFlag"] = DATA_ARCopyinfo.GetIns.mArBattleFlag;
                sendData["copyType"] = 0;
                sendData["settlementStatusCode"] = 0;
                sendData["copyId"] = DATA_ARCopyinfo.GetIns.mBattleCopyTbInfo.ID;
                sendData["killTotal"] = DATA_ARCopyinfo.GetIns.mBattleKillCount;
                sendData["battleBlood"] = DATA_ARCopyinfo.GetIns.mBattleHurtAccum;
                sendData["hitRate"] = DATA_ARCopyinfo.GetIns.mBattleHitRate;
                sendData["posIndex"] = 0;
                sendData["detectionIndex"] = 0;
                GameClient.GetIns.SendHttpReq(42, sendData, null);
            }
            else
            {
                JsonData sendData = new JsonData();
                sendData["arBattleFlag"] = DATA_ARCopyinfo.GetIns.mArBattleFlag;
                sendData["copyType"] = 1;
                sendData["settlementStatusCode"] = 0;
                sendData["copyId"] = DATA_ARCopyinfo.GetIns.mBattleNpc.id;
                sendData["killTotal"] = DATA_ARCopyinfo.GetIns.mBattleKillCount;
                sendData["battleBlood"] = DATA_ARCopyinfo.GetIns.mBattleHurtAccum;
                sendData["hitRate"] = DATA_ARCopyinfo.GetIns.mBattleHitRate;
                sendData["posIndex"] = DATA_ARCopyinfo.GetIns.mBattleNpc.posIndex;
                sendData["detectionIndex"] = DATA_ARCopyinfo.GetIns.mBattleNpc.detectionIndex;
                GameClient.GetIns.SendHttpReq(42, sendData, null);
                DATA_SceneData.GetIns.RemoveNpcById(DATA_ARCopyinfo.GetIns.mBattleNpc.id, DATA_ARCopyinfo.GetIns.mBattleNpc.detectionIndex, DATA_ARCopyinfo.GetIns.mBattleNpc.posIndex);
            }
        }
    }
}
