/*
 * On awake, adds a UI_updatebagitem to the child named Scroll and moves the panel under Canvas,
 * keeping its local placement.
 */
using UnityEngine;

public class UI_BuildingPanel : PUISingleTon<UI_BuildingPanel> {
    protected override void AwakeCallback()
    {
        UI_updatebagitem basebidle = PGameObjectExtend.GetChild(gameObject, "Scroll").AddComponent<UI_updatebagitem>();
        transform.SetParent(GameObject.Find("Canvas").transform,false);
    }
}
