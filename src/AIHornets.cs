/*
 * Leader of a hornet formation: patrol moves the leader along a looping DOTween path, and
 * formation slots trail behind it. buildFormation creates num empty slot objects at the leader's
 * position. During patrol, UpdateEmenyState2 records a breadcrumb each time the leader gets
 * farther than mTeamItemsDis from the last one, and places the slots on the newest breadcrumbs.
 * Followers claim slots with SetTeamReturn and release them with SetLevel. Call Init,
 * buildFormation, SetWayPoints and patrol, in that order.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;

public class AIHornets : UnitAI
{
	/// <summary>
	/// These defaults are replaced by buildFormation's arguments.
	/// </summary>
	public int mTeamItemsCount = 8;
	public float mTeamItemsDis = 1;

	private List<Vector3> mWaypoints;
	private List<GameObject> mTeamPositions;
	private List<GameObject> mTeamItems;
	/// <summary>
	/// The breadcrumb positions and forward vectors each hold one entry per slot, oldest first.
	/// </summary>
	private List<Vector3> mTeamPosList;
	private List<Vector3> mTeamRotList;
	private DG.Tweening.PathType mPathType = DG.Tweening.PathType.CatmullRom;

	public override void Init()
	{
		base.Init ();
		AnimNames[EMEMY_NORMAL]="stay01";
		AnimNames[2]="stay01";
		AnimNames[3]="run01";
		AnimNames[4]="stay01";
		AnimNames[5]="run01";
		AnimNames[6]="att01";
		AnimNames[7]="run01";
		AnimNames[8]="run01";
		AnimNames[EMEMY_NORMAL_PATROL]="walk";

		MinAttackDistance = 3;
		MaxAttackDistance = 3;
		ChaseDistance = 100;
		AttackRunTime = 10;
		FindTargetTime = 1;
		IdleRunTime = 1;
		IdleTime = 1;

		ChangeAttackCount = 0;

		RunSpeed = 1.5f;
		ChaseSpeed =4.5f;
		AttackRunSpeed = 6;
		LeaveHomeDistance = 4f;

		RandomSetAttack ();
	}

	public override void buildFormation(int num,float dis)
	{
		mTeamItemsCount = num;
		mTeamItemsDis = dis;
		mTeamPositions = new List<GameObject> ();
		mTeamItems  = new List<GameObject> ();
		mTeamPosList = new List<Vector3> ();
		mTeamRotList = new List<Vector3> ();

		Vector3[] waypoints = new Vector3[3];

		for (int i = 0; i < num; i++) {
			GameObject go = new GameObject ();
			go.name = "TP" + i;
			go.transform.SetParent( PCompSingleTon<ARCopyCtrl>.GetIns.mEnmeyRoot.transform);
			go.transform.position = mSelf.transform.position;
			mTeamPositions.Add (go);

			Vector3 cc = new Vector3 ();
			// Every breadcrumb starts at the leader's position, so the trail begins collapsed onto
			// the leader.
			cc = go.transform.position;
			mTeamPosList.Add (cc);
			Vector3 nn = new Vector3 ();
			nn = go.transform.forward;
			mTeamRotList.Add (nn);
		}
		// Each entry records the follower holding the slot at that index; null means the slot is
		// free.
		for (int i = 0; i < mTeamItemsCount; i++) {
			mTeamItems.Add (null);
		}
	}

	public override GameObject SetTeamReturn(GameObject team)
	{	
		int ind = -1;
		// The follower takes the first free slot and gets back that slot's object; when all slots
		// are full the result is null. Calling it twice with the same follower takes a second
		// slot.
		for (int i = 0; i < mTeamItemsCount; i++) {
			if (mTeamItems [i] == null) {
				mTeamItems [i] = team;
				ind = i;
				break;		
			}
		}
		if (ind > -1) {
			return mTeamPositions [ind];		
		}
		return null;
	}
	public override bool SetLevel(GameObject team)
	{	
		int ind = -1;
		// Clears the first slot held by team and reports whether one was found.
		for (int i = 0; i < mTeamItemsCount; i++) {
			if (mTeamItems [i] == team) {
				mTeamItems [i] = null;
				ind = i;
				break;		
			}
		}
		if (ind > -1) {
			return true;		
		}
		return false;

	}
	public override void SetWayPoints(List<Vector3> waypoints)
	{
		mWaypoints = waypoints;
	}

	public override void patrol()
	{
		// Snaps to the first waypoint, so SetWayPoints must have supplied at least one point.
		mSelf.transform.position = mWaypoints[0];
		// Path runs for 20 seconds per lap as a closed CatmullRom curve, facing slightly ahead
		// along the path; linear easing with loops set to -1 repeats it indefinitely.
		Tween tween=mSelf.transform.DOPath(mWaypoints.ToArray(), 20, mPathType, DG.Tweening.PathMode.Full3D,10,null).SetOptions(true).SetLookAt(0.001f,null,null);
		tween.SetEase(DG.Tweening.Ease.Linear).SetLoops(-1);
		setEmemyState (EMEMY_NORMAL_PATROL);
	}

	/// <summary>
	/// These are empty overrides, so these steps do nothing for the leader.
	/// </summary>
	public override void AIthankEnemyState()
	{
	}
	public override void UpdateEmenyState1()
	{
	}
	public override void UpdateEmenyState2()
	{
		switch (State) {
		case EMEMY_NORMAL_PATROL:
			if (mTeamPositions.Count > 0) {
				// Distance is measured from the newest breadcrumb, so a new one is recorded only
				// after the leader moves past mTeamItemsDis.
				float disxx = Vector3.Distance (mTeamPosList [mTeamPosList.Count - 1],mSelf.transform.position);
				if (disxx > mTeamItemsDis) {
					mTeamPosList.RemoveAt (0);
					Vector3 cc = new Vector3 ();
					cc = mSelf.transform.position;
					mTeamPosList.Add (cc);

					mTeamRotList.RemoveAt (0);
					Vector3 nn = new Vector3 ();
					nn = mSelf.transform.forward;
					mTeamRotList.Add (nn);
					for (int i = 0; i < mTeamPositions.Count; i++) {
						// Slot i takes the i-th newest breadcrumb: slot 0 sits at the leader's
						// latest recorded spot, and slot 1 sits one spacing further back.
						mTeamPositions [i].transform.forward = mTeamRotList [mTeamPosList.Count - 1 - i];
						mTeamPositions [i].transform.position = mTeamPosList [mTeamPosList.Count - 1 - i];
				}
				}
			}
			break;
		}
	}
}
