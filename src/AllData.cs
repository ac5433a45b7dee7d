/*
 * Holds per-building placement state and static values shared across the scene: bag sizes,
 * building count, map dimensions and the item being placed.
 */
using UnityEngine;

public class BuildingData {

    public bool isInstantiate;
    public bool isBuild;
    public Vector2 MapCoordinate;
    public string name;
    public BuildingLocState LocState;
}


//单例类，储存场景共用量



public class AllData : PCompSingleTon<AllData>{

    public static float SizeofBag;
    public static float SizeofSpace;
    public static int NumOfBld = 11;
    public static int Mapx = 20;
    public static int Mapy = 20;


    public static UI_itemdrop MyChooseItem;
}
