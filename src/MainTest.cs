/*
 * A test host component: Awake sets PSysConfig's mUseLocalRes flag to true before this component's
 * Start, and OnGUI draws one CreateOneLocalPlayer button near the top centre.
 */
using UnityEngine;

public class MainTest : PMonoBase
{
	public static MainTest Ins;

	void Awake()
	{
		PSysConfig.GetIns.mUseLocalRes = true;
	}

	void Start()
	{
		GameObject rootObj = GameObject.Find ("Root");
	}

	void StartGame()
	{
	}

	void Update()
	{
	}

	public void ResetLogin()
	{
	}

	void OnDestroy()
	{
	}
	
	void OnGUI()
	{
		GUILayout.BeginArea(new Rect(Screen.width/2-50,0,100,250));

		if (GUILayout.Button("CreateOneLocalPlayer", GUILayout.Width(150), GUILayout.Height(30))) 
		{
		}
		
		GUILayout.EndArea();
	}
}
