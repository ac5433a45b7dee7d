/*
 * Spawns a group of hornet monsters from a table row: SetData stores the row and starts a
 * coroutine that parses patrol points, builds one shared AIHornets controller over this object and
 * creates MobNum MonsterRole objects pointing at it. FixedUpdate drives that controller only once
 * the coroutine has set mInitDone, and calling SetData again clears the flag so updates pause
 * until the new setup ends.
 */
using System.Collections.Generic;
using UnityEngine;

public class MonsterHornetRole : PMonoBase
{
    private UnitAI mHornetAI;

    private Table.CopyBrush mBrushTBInfo;

    private bool mInitDone = false;
    #region 初始化
    public void SetData(Table.CopyBrush tbinfo)
    {
        mBrushTBInfo = tbinfo;

        mInitDone = false;

        StartCoroutine(InitHornets());
    }
    System.Collections.IEnumerator InitHornets()
    {
        List<Vector3> waypoints = new List<Vector3>();
        // PatrolPoints holds 'x,y,z' triples joined by '|', each offset by the battle center: with
        // '1,0,2|3,0,4' and center (10,0,0) the waypoints are (11,0,2) and (13,0,4); entries with
        // fewer than three parts are skipped.
        string[] tempstrs = mBrushTBInfo.PatrolPoints.Split('|');
        for (int i = 0; i < tempstrs.Length; i++)
        {
            string[] tempstrps = tempstrs[i].Split(',');
            if (tempstrps.Length < 3)
                continue;
            Vector3 tempv3 = new Vector3(tempstrps[0].ToFloat(), tempstrps[1].ToFloat(), tempstrps[2].ToFloat());
            waypoints.Add(tempv3 + PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleCenterPos);
        }
        if (waypoints.Count > 0)
        {
            transform.position = waypoints[0];
        }

        mHornetAI = new AIHornets();
        mHornetAI.SetMaster(gameObject);
        mHornetAI.Init();
        mHornetAI.buildFormation(mBrushTBInfo.MobNum, 3f);

        mHornetAI.SetWayPoints(waypoints);
        if (waypoints.Count > 0)
            mHornetAI.patrol();

        for (int i = 0; i < mBrushTBInfo.MobNum; i++)
        {
            GameObject tmpCube = new GameObject();
            tmpCube.name = "OneHornet";
            tmpCube.transform.SetParent(PCompSingleTon<ARCopyCtrl>.GetIns.mEnmeyRoot.transform, false);
            tmpCube.transform.position = transform.position;
            MonsterRole tempnpc = tmpCube.AddComponent<MonsterRole>();
            tempnpc.mClientInfo = new stClientMob();
            tempnpc.mClientInfo.tableID = mBrushTBInfo.MobID;
            tempnpc.mClientInfo.refreshtime = 0;
            tempnpc.mClientInfo.moverange = new Rect();
            tempnpc.mHornetAI = mHornetAI;
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mEnemyRoleClientList.Add(tempnpc);
        }

        yield return new WaitForEndOfFrame();

        mInitDone = true;
    }

    #endregion

    void FixedUpdate()
    {
        if (mInitDone)
        {
            mHornetAI.UpdateAI();
        }
    }
}
