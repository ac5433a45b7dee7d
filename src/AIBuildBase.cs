/*
 * Building attack loop with three states: standby, attack (waiting) and attacking (the firing
 * window). Each UpdateAI call runs AIthankEnemyState. From standby it looks for a target with
 * IsHaveTarget, then waits for the start delay and the fire rate. Once both have passed it enters
 * attacking, which fires OnAttackStart. During the window OnAttacking receives the seconds elapsed
 * on each call, and at the end OnAttackEnd fires. Init must run before AddAITarget because it
 * creates the lists, and SetAIMaster must run before updating because range checks read mSelf.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class AIBuildBase
{
	public const int BUILD_STANDBY = 0;
	public const int BUILD_ATTACK = 1;
	public const int BUILD_ATTACKING = 2;

	public GameObject mSelf;
	public BattleRoleBase mCurTarget;
	public List<BattleRoleBase> mTargetList;
	private List<BattleRoleBase> mTempTargetList;
	public int mState;
	public float mAttackDeley;
	public float mAttackRate;
	public float mAttackingTime;
	public float mAttackPreTime;
	public float mAttackTime;
	public float mAttackRange;
	public PAction OnAttackStart;
	public PAction<float> OnAttacking;
	public PAction OnAttackEnd;

	public virtual void Init()
	{
		mState = BUILD_STANDBY;
		mCurTarget = null;
		mTargetList = new List<BattleRoleBase> ();
		mTempTargetList = new List<BattleRoleBase> ();
		mAttackDeley = 0.5f;
		mAttackRate = 1;
		// By default the attacking window is half the rate: 1 * 0.5 = 0.5 seconds.
		mAttackingTime = mAttackRate*0.5f;
		mAttackPreTime = 0;
		mAttackTime = 0;
		mAttackRange = 10;
	}
	public virtual void InitData(float deley, float rate, float ingtime, float range)
	{
		mAttackDeley = deley;
		mAttackRate = rate;
		mAttackingTime = ingtime;
		mAttackRange = range;
	}
	public void SetAIMaster(GameObject obj)
	{
		mSelf = obj;
	}
	public void AddAITarget(BattleRoleBase battleRole)
	{
		mTargetList.Add (battleRole);
	}

	private bool IsInAttackRange(Vector3 pos)
	{
		// The range test is inclusive, so a target at exactly mAttackRange counts as in range.
		if ((mSelf.transform.position - pos).magnitude <= mAttackRange) {
			return true;
		}
		return false;
	}

	private bool IsHaveTarget()
	{
		// Null entries are collected first and removed in a second pass, so the list is never
		// modified while it is being iterated.
		mTempTargetList.Clear ();
		for (int i = 0; i < mTargetList.Count; i++) {
			if (mTargetList [i] == null) {
				mTempTargetList.Add (mTargetList [i]);	
			}
		}
		for (int i = 0; i < mTempTargetList.Count; i++) {
			mTargetList.Remove (mTempTargetList [i]);
		}
		if (mTargetList.Count <= 0) {
			return false;	
		}
		// The current target is kept while it is enabled and in range; otherwise the first
		// qualifying target in list order becomes current.
		if (mCurTarget != null) {
			if (!mCurTarget.IsEnable) {
				mCurTarget = null;
			}
			else
			{
				if(IsInAttackRange(mCurTarget.transform.position) == true)
				{
					return true;		
				}
				mCurTarget = null;
			}
		}
		for (int i = 0; i < mTargetList.Count; i++) {
			if ( mTargetList [i] != null && mTargetList [i].IsEnable == true && IsInAttackRange (mTargetList [i].transform.position)  ==  true) {
				mCurTarget = mTargetList [i];
				return true;
			}
		}
		return false;
	}

	public virtual void UpdateAI()
	{
		AIthankEnemyState ();
	}
	public virtual void AIthankEnemyState()
	{
		if (mState == BUILD_STANDBY && IsHaveTarget() == true)
		{
			// The start time is set only while it is still 0, and nothing in this class resets it,
			// so the delay counts from the first target found.
			if (mAttackPreTime == 0) {
				mAttackPreTime = Time.time;	
			}
			SetBuildState (BUILD_ATTACK);
		} 
		// Example with delay 0.5 and rate 1: the first attack starts 0.5 s after acquisition, and
		// each later one starts at least 1 s after the previous start.
		if (mState == BUILD_ATTACK && Time.time - mAttackPreTime >= mAttackDeley && Time.time - mAttackTime >= mAttackRate) {
			SetBuildState (BUILD_ATTACKING);
		}
		if (mState == BUILD_ATTACKING) {
			// These checks run in sequence within one call, so standby can move to attack and then
			// to attacking in the same update.
			if (Time.time - mAttackTime >= mAttackingTime) {
				if (OnAttackEnd != null) {
					OnAttackEnd ();	
				}
				if (IsHaveTarget () == true) {
					SetBuildState (BUILD_ATTACK);
				} else {
					SetBuildState (BUILD_STANDBY);
				}
			} else {
				if (OnAttacking != null) {
					OnAttacking (Time.time - mAttackTime);	
				}
			}
		}
	}
	public virtual void SetBuildState(int newState)
	{
		if (mState == newState) {
			return;
		}
		mState = newState;
		switch (mState) {
		case BUILD_STANDBY:
			break;
		case BUILD_ATTACK:
			break;
		case BUILD_ATTACKING:
			// The attack start time drives both the rate check and the length of the attacking
			// window.
			mAttackTime = Time.time;
			if (OnAttackStart != null) {
				OnAttackStart ();	
			}
			break;
		default:
			break;
		}
	}
}
