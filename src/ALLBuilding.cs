/*
 * Places a chosen building on a grid map and records which cells are taken. On wake it
 * instantiates the ground prefab and sizes an occupancy matrix from AllData's map size. Each
 * update it checks AllData.MyChooseItem once its isBuild flag is raised, then sets its LocState to
 * dropout, able or overlap.
 */
using UnityEngine;

public class ALLBuilding :  PUISingleTon<ALLBuilding> {
    //这个类用于管理所有建造的建筑

    private GameObject StationGround;
    private  int mNumOfBld;
    private  int Mapx;
    private  int Mapy;
    /// <summary>
    /// Cell value 0 means free. A placed building stores its mUniqueIndex, which starts at 1, so a
    /// taken cell is never 0.
    /// </summary>
    private int[,] BuildingMatrix;

    //预制体路径
    private string GroundPath = "TestUI/StationGround";


    protected override void AwakeCallback()
    {
        StationGround = Resources.Load(GroundPath, typeof(GameObject)) as GameObject;
        Instantiate(StationGround);
        mNumOfBld = AllData.NumOfBld;
        Mapx = AllData.Mapx;
        Mapy = AllData.Mapy;
        BuildingMatrix = new int[Mapx, Mapy];
    }

    protected override void UpdateCallback() {
        if(AllData.MyChooseItem != null && AllData.MyChooseItem.MyBuildingData.isBuild)
        {
            // The int cast truncates, so with Mapx 20 an x of 19.7 maps to column 19, while 20.0
            // falls outside.
            if((int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.x >= AllData.Mapx ||
               (int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.x < 0 ||
               (int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.y >= AllData.Mapy ||
               (int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.y < 0)
            {
                AllData.MyChooseItem.MyBuildingData.LocState = BuildingLocState.dropout;
                print("这么大个框，你还能放外面？");
            }
            else if(BuildingMatrix[(int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.x, (int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.y] == 0)
            {
                AllData.MyChooseItem.MyBuildingData.LocState = BuildingLocState.able;
                BuildingMatrix[(int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.x, (int)AllData.MyChooseItem.MyBuildingData.MapCoordinate.y] = AllData.MyChooseItem.mUniqueIndex;
                AllData.MyChooseItem.MyBuildingData.isBuild = false;
                print("建好了，棒棒哒！");
            }
            else
            {
                AllData.MyChooseItem.MyBuildingData.LocState = BuildingLocState.overlap;
                print("是不是瞎，这有东西！");
            }
            // Clearing isBuild after every branch means each release is judged once.
            AllData.MyChooseItem.MyBuildingData.isBuild = false;
        }
    }
}
