/*
 * Sets up a test squad. A leader AIHornets runs on an empty object named Hornets and is given a
 * formation, five waypoints and a patrol order. Ten cube units are each bound to that leader
 * through AIOneHornets. Every frame the leader is updated first, then each unit. Two on-screen
 * buttons send ReturnTeam or LevelTeam to all ten units.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class aiTest : MonoBehaviour {

    private GameObject team;

    public List<AIOneHornets> mAIs;

    UnitAI mHornetsAI;
    // Use this for initialization
    void Start () {
        List<Vector3> waypoints = new List<Vector3>();
        waypoints.Add(new Vector3(4, 2, 6));
        waypoints.Add(new Vector3(8, 6, 14));
        waypoints.Add(new Vector3(4, 6, 14));
        waypoints.Add(new Vector3(0, 6, 6));
        waypoints.Add(new Vector3(-3, 0, 0));

        GameObject TeamLeader = new GameObject();                                       //这是飞机大军小队长
        TeamLeader.name = "Hornets";
        mHornetsAI = new AIHornets();
        mHornetsAI.SetMaster(TeamLeader);
        mHornetsAI.Init();
        mHornetsAI.buildFormation(10, 1.0f);
        mHornetsAI.SetWayPoints(waypoints);
        mHornetsAI.patrol();


        mAIs = new List<AIOneHornets>();
        // The lookup is by name, so it can return the leader created above or any other object
        // called Hornets.
        team = GameObject.Find("Hornets");

        for (int i = 0; i < 10; i++)                                                    // 10个飞机小兵
        {
            AIOneHornets mHornets = null;

            GameObject enemy = GameObject.CreatePrimitive(PrimitiveType.Cube);
            enemy.name = "OneHornet";

            mHornets = new AIOneHornets();
            mHornets.SetMaster(enemy);
            // Each unit's state changes are written to the log by OnUnitStateChange.
            mHornets.OnUnitStateChange = (OnUnitStateChangeDelegate)OnUnitStateChange;
            mHornets.Init();
            mHornets.SetHornetsAI(mHornetsAI as AIHornets);
            mHornets.RunSpeed = 5;
            // Random.Range for floats can return either bound, so speeds fall between 5.1 and 6.5.
            mHornets.RunSpeed += UnityEngine.Random.Range(0.1f, 1.5f);

            mAIs.Add(mHornets);
        }

    }



    // Update is called once per frame
    void Update () {
        // The leader is updated before its units, so the units read the leader's state for the
        // current frame.
        mHornetsAI.UpdateAI();

        if(mAIs != null)
        {
            for (int i = 0; i < mAIs.Count; i++)
            {
                if (mAIs[i] != null)
                {
                    mAIs[i].UpdateAI();

                }
            }
        }
    }

    public void OnUnitStateChange(int stateName, int value)
    {
        
        Debuger.Log(String.Format("stateName:{0} value:{1}", stateName, value));
    }

    void OnGUI()
    {
        GUILayout.BeginArea(new Rect(Screen.width / 2 - 50, 0, 100, 250));
        if (GUILayout.Button("ReturnTeam", GUILayout.Width(150), GUILayout.Height(30)))
        {
            // The bound of 10 matches the ten units created in Start, so mAIs must hold at least
            // ten entries.
            for(int i = 0; i < 10; i++)
            {
                mAIs[i].ReturnTeam();
            }
        }
        if (GUILayout.Button("LevelTeam", GUILayout.Width(150), GUILayout.Height(30)))
        {
            for (int i = 0; i < 10; i++)
            {
                mAIs[i].LevelTeam();
            }
        }
        GUILayout.EndArea();
    }
}
