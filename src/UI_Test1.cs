/*
 * Debug IMGUI panel for trying out tables and server requests. The first button reads one row from
 * each table manager and logs one field. Most of the others build a LitJson JsonData body with
 * fixed test values and pass it, with a numeric request id, to the GameClient singleton's
 * SendHttpReq. Nothing is stored between frames, and each click acts once during that OnGUI pass.
 */
using UnityEngine;
using LitJson;
using Table;

public class UI_Test1 : PUISingleTon<UI_Test1> {
    protected override void AwakeCallback()
    {
    }

	void OnGUI()
	{
        // The 100-wide area starts at half the screen width minus 50, so it is centred
        // horizontally and is 500 pixels tall.
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 50, 0, 100, 500));
		
        if (GUILayout.Button("TabTest", GUILayout.Width(100), GUILayout.Height(30)))
        {
            Debuger.Log("个人补给站数据为：" + DepotManager.Instance.GetItem(1, 1).Name);
            Debuger.Log("基站数据为：" + FortressManager.Instance.GetItem(1, 1).Name);
            Debuger.Log("物品数据为：" + ItemManager.Instance.GetItem(1).Name);
            Debuger.Log("NPC数据为：" + NpcManager.Instance.GetItem(1).Name);
            Debuger.Log("宠物数据为：" + PetsManager.Instance.GetItem(1, 2).Name);
            Debuger.Log("玩家升级经验数据为：" + PlayerExpManager.Instance.GetItem(2).Experience);
            Debuger.Log("终端数据为：" + TerminalManager.Instance.GetItem(1).Money);
            Debuger.Log("副本数据为：" + CopyManager.Instance.GetItem(1).Name);
            Debuger.Log("副本刷新怪物数据为：" + CopyBrushManager.Instance.GetItem(1).MobID);
        }

        // This button passes no layout options, so GUILayout sizes it from its label.
        if (GUILayout.Button("从内存池里面取对象"))
        {
        }

        if (GUILayout.Button("进入游戏", GUILayout.Width(100), GUILayout.Height(30)))
        {
           JsonData jd = new JsonData();

            jd["token"] = "YOUR_LOGIN_TOKEN";
            jd["ip"] = "192.168.199.79";

            PCompSingleTon<GameClient>.GetIns.SendHttpReq(1, jd);
        }
        if (GUILayout.Button("上报位置", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();

            // Coordinates go in as strings here, while UI_Test2 sends its coordinates as doubles.
            jd["latitude"] = "37.3738";
            jd["longitude"] = "112.3456";

            PCompSingleTon<GameClient>.GetIns.SendHttpReq(2, jd);
        }

        if (GUILayout.Button("获取战绩", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();

            // Requests 4, 17 and 18 send an empty JsonData body.
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(4, jd);
        }
        if (GUILayout.Button("玩家拾取", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();

            // itemId and num are ints; the delete button below sends the same shape with num -1 to
            // request 21.
            jd["itemId"] = 3;
            jd["num"] = 2;

            PCompSingleTon<GameClient>.GetIns.SendHttpReq(7, jd);
        }
        if (GUILayout.Button("获取背包", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(17, jd);
        }
        if (GUILayout.Button("等级排行", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(18, jd);
        }
        if (GUILayout.Button("获取排行", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();
            jd["rname"] = "level";
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(19, jd);
        }
        if (GUILayout.Button("删除可碟", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();
            jd["itemId"] = 3;
            jd["num"] = -1;
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(21, jd);
        }
        if (GUILayout.Button("创建基站", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();

            jd["fortressName"] = "牛逼的基站";
            jd["description"] = "这是基站的牛逼描述";
            jd["request"] = "我要请求创建一个基站";
            // Same coordinates as the detection-refresh button, so both requests name one point.
            jd["latitude"] = "44.8324";
            jd["longitude"] = "99.5584";

            PCompSingleTon<GameClient>.GetIns.SendHttpReq(10, jd);
        }
        if (GUILayout.Button("探测刷新", GUILayout.Width(100), GUILayout.Height(30)))
        {
            JsonData jd = new JsonData();

            jd["latitude"] = "44.8324";
            jd["longitude"] = "99.5584";
            PCompSingleTon<GameClient>.GetIns.SendHttpReq(28, jd);
        }

	    GUILayout.EndArea();
	}
}
