/*
 * Keeps shared fortress state: the list of fortress roles, a pool of fortress model objects, the
 * fortress that was last clicked or entered, and the indicator interfaces. GetFortressModel hands
 * out a pooled model for a camp and level, reusing one that is not in use or creating a new child
 * object. The IsHaveFortress overloads look up a fortress by entity id. ResetAreaInfoForAnim
 * reorders an area's three points so that a line's start comes first and its end second. Both
 * lists are created in AwakeCallback, which has to run before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class DATA_FortressInfo : PCompSingleTon<DATA_FortressInfo>
{
    public List<FortressRole> mFortressRoleList;                //防御塔列表    
    public List<FortressModelRole> mFortressModelRoleList;      //模型列表

    public FortressRole mCurClickFortressRole;                  //记录当前点击的防御塔
    public int mCurClickFortressID;                             //记录当前点击的防御塔ID
    public StationData mCurClickStationData;                    //记录当前点击的防御塔区域数据

    public FortressRole mCurEnterFortressRole;                      //记录建筑交互返回的防御塔
    public Vector3 mCurEnterFortressRolePos;                        //记录建筑交互返回的防御塔位置
    public int mCurEnterFortressID;                                 //记录建筑交互返回的 建立防御塔的区域id

    public FCtrl_Occupy mFCtrlOccupy;                               //占领防御塔通行指示器接口
    public FCtrl_LevelUp mFCtrlLevelUp;                             //增援防御塔通行指示器接口
    public FCtrl_Collect mFCtrlCollect;                             //采集防御塔通行指示器接口


    public bool mCanCheckOccupy = true;                             //判断玩家占领是否在读秒的变量

    public string mUPParStr = "particle__dt_jizhan_up_";        //建造时间的粒子路径
    public string mEndParStr = "particle__dt_jizhan_end_";      //占领时间的粒子路径

    public string mBlueModelStr = "model__jz_blue_lv";          //蓝色防御塔模型资源路径
    public string mGreeModelStr = "model__jz_green_lv";         //绿色防御塔模型资源路径


    protected override void AwakeCallback()
    {
        // The lookups and GetFortressModel walk these lists without null checks, so they must be
        // created here first.
        mFortressRoleList = new List<FortressRole>();                   //防御塔列表 
        mFortressModelRoleList = new List<FortressModelRole>();         //模型列表
        mCurClickFortressID = 0;                                        //记录当前点击的防御塔ID
        mCurEnterFortressID = 0;                                        //记录建筑交互返回的 建立防御塔的区域id
    }

    /// <summary>
    /// 根据请求获取 模型信息
    /// </summary>
    /// <returns></returns>
    public FortressModelRole GetFortressModel(ECampType camp, int level)
    {
        //根据需求搜索模型是否池中存在
        for (int i = 0; i < mFortressModelRoleList.Count; i++)
        {
            // A pooled model is reused only when both its level and its camp match. The first
            // unused match is marked as in use and returned.
            if (mFortressModelRoleList[i].mModelInfo.level == level && mFortressModelRoleList[i].mModelInfo.campType == camp)
            {
                if (!mFortressModelRoleList[i].mIsUsing)
                {
                    mFortressModelRoleList[i].mIsUsing = true;
                    return mFortressModelRoleList[i];
                }
            }
        }
        //池中没有可用的，新建一个

        stFortressModel model = new stFortressModel();
        model.campType = camp;
        model.level = level;
        // The new model object is made a child of this singleton's object. Passing false keeps its
        // local transform relative to the new parent.
        GameObject tempobj = new GameObject();
        tempobj.transform.SetParent(transform, false);
        FortressModelRole modelinfo = tempobj.AddComponent<FortressModelRole>();
        modelinfo.mModelInfo = model;
        // mModelInfo is assigned before CreateModel is called, so that call runs with this camp
        // and level already set.
        modelinfo.CreateModel();

        // A new model is marked as in use at once, so a later request cannot return the same model
        // while the caller holds it.
        modelinfo.mIsUsing = true;

        // Added to the pool so that a later request for the same camp and level can find it once
        // mIsUsing is false again.
        mFortressModelRoleList.Add(modelinfo);
        return modelinfo;
    }


    /// <summary>
    /// 判断防御塔列表中是否有该id的防御塔
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool IsHaveFortress(int id)
    {
        // This is a linear search that stops at the first fortress whose entity id matches.
        for (int i = 0; i < mFortressRoleList.Count; i++)
        {
            if (mFortressRoleList[i].mEntityInfo.id == id)
            {
                return true;
            }
        }
        return false;
    }


    /// <summary>
    /// 判断防御塔列表中是否有该id的防御塔,并返回位置
    /// </summary>
    /// <param name="id"></param>
    /// <param name="pos"></param>
    /// <returns></returns>
    public bool IsHaveFortress(int id, out Vector3 pos)
    {
        for (int i = 0; i < mFortressRoleList.Count; i++)
        {
            if (mFortressRoleList[i].mEntityInfo.id == id)
            {
                pos = mFortressRoleList[i].transform.position;
                return true;
            }
        }
        // When no fortress is found, pos is Vector3.zero. Callers must check the return value,
        // because a real fortress could also sit at the origin.
        pos = Vector3.zero;
        return false;
    }


    /// <summary>
    /// 判断防御塔列表中是否有该id的防御塔,并返回防御塔
    /// </summary>
    /// <param name="id"></param>
    /// <param name="tarRole"></param>
    /// <returns></returns>
    public bool IsHaveFortress(int id, out FortressRole tarRole)
    {
        for (int i = 0; i < mFortressRoleList.Count; i++)
        {
            if (mFortressRoleList[i].mEntityInfo.id == id)
            {
                tarRole = mFortressRoleList[i];
                return true;
            }
        }
        // When no fortress is found, tarRole is null.
        tarRole = null;
        return false;
    }


    /// <summary>
    /// 重置areainfo，用来给动画使用
    /// </summary>
    /// <param name="areainfo"></param>
    /// <param name="lineinfo"></param>
    /// <returns></returns>
    public stAreasInfo ResetAreaInfoForAnim(stAreasInfo areainfo, stLinesInfo lineinfo)
    {
        // The result starts as a default struct. Any slot whose id does not match the line's start
        // or end keeps its default id and coordinates.
        stAreasInfo tempAreaInfo = new stAreasInfo();

        //所有从开始id出发的区域变换为标准开始区域
        if (areainfo.FirId == lineinfo.startId)
        {
            // For example, with FirId 3, SecId 7, ThirId 9, start 7 and end 9, the result is FirId
            // 7 with the second coordinates, SecId 9 with the third coordinates, and ThirId 3 with
            // the first coordinates.
            tempAreaInfo.FirId = areainfo.FirId;
            tempAreaInfo.latitude1 = areainfo.latitude1;
            tempAreaInfo.longitude1 = areainfo.longitude1;
        }
        else if (areainfo.SecId == lineinfo.startId)
        {
            tempAreaInfo.FirId = areainfo.SecId;
            tempAreaInfo.latitude1 = areainfo.latitude2;
            tempAreaInfo.longitude1 = areainfo.longitude2;
        }
        else if (areainfo.ThirId == lineinfo.startId)
        {
            tempAreaInfo.FirId = areainfo.ThirId;
            tempAreaInfo.latitude1 = areainfo.latitude3;
            tempAreaInfo.longitude1 = areainfo.longitude3;
        }

        //包含终点的区域变换为标准终点区域
        if (areainfo.FirId == lineinfo.endId)
        {
            tempAreaInfo.SecId = areainfo.FirId;
            tempAreaInfo.latitude2 = areainfo.latitude1;
            tempAreaInfo.longitude2 = areainfo.longitude1;
        }
        else if (areainfo.SecId == lineinfo.endId)
        {
            tempAreaInfo.SecId = areainfo.SecId;
            tempAreaInfo.latitude2 = areainfo.latitude2;
            tempAreaInfo.longitude2 = areainfo.longitude2;
        }
        else if (areainfo.ThirId == lineinfo.endId)
        {
            tempAreaInfo.SecId = areainfo.ThirId;
            tempAreaInfo.latitude2 = areainfo.latitude3;
            tempAreaInfo.longitude2 = areainfo.longitude3;
        }

        //挑选出第三个点
        if (areainfo.FirId != lineinfo.endId && areainfo.FirId != lineinfo.startId)
        {
            // The third slot takes the first of the three ids that is neither the line's start nor
            // its end.
            tempAreaInfo.ThirId = areainfo.FirId;
            tempAreaInfo.latitude3 = areainfo.latitude1;
            tempAreaInfo.longitude3 = areainfo.longitude1;
        }
        else if (areainfo.SecId != lineinfo.endId && areainfo.SecId != lineinfo.startId)
        {
            tempAreaInfo.ThirId = areainfo.SecId;
            tempAreaInfo.latitude3 = areainfo.latitude2;
            tempAreaInfo.longitude3 = areainfo.longitude2;
        }
        else if (areainfo.ThirId != lineinfo.endId && areainfo.ThirId != lineinfo.startId)
        {
            tempAreaInfo.ThirId = areainfo.ThirId;
            tempAreaInfo.latitude3 = areainfo.latitude3;
            tempAreaInfo.longitude3 = areainfo.longitude3;
        }
        // The key and camp are copied unchanged, so only the order of the points differs from the
        // input.
        tempAreaInfo.strKey = areainfo.strKey;
        tempAreaInfo.campType = areainfo.campType;
        return tempAreaInfo;
    }



}
