/*
 * Loads the building panel prefab from Resources, instantiates it and adds a UI_BuildingPanel
 * component to the new copy, which handles the panel from there.
 */
using UnityEngine;

public class UIControl : PUISingleTon<UIControl> {
    //控制面板
    //管理UI栏界面

    private GameObject BuildingPanel;

    //预制体路径
    private string BuildingPath = "TestUI/BuildingPanel";

    protected override void AwakeCallback()
    {
        //载入UI面板
        BuildingPanel = Resources.Load(BuildingPath, typeof(GameObject)) as GameObject;
        GameObject gameObject = Instantiate(BuildingPanel);
        UI_BuildingPanel building;
        building = gameObject.AddComponent<UI_BuildingPanel>();

    }
}
