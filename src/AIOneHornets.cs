/*
 * Single hornet that joins a formation slot owned by an AIHornets leader and follows it.
 * SetHornetsAI must be called first. ReturnTeam claims a slot, enters the back-to-team state and
 * tweens to the slot in 0.5 seconds. UpdateEmenyState2 then keeps the hornet facing the slot and
 * retargets the tween whenever the slot moves. LevelTeam releases the slot and returns the hornet
 * to normal.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class AIOneHornets : UnitAI
{
	private DG.Tweening.Tweener mTween;
	public AIHornets mHornetsAI;
	private GameObject mTeamPositionTarget;
	private Vector3 targetLastPos;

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
		AnimNames[EMEMY_BACK_TEAM]="walk";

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

	public override void ReturnTeam()
	{
		GameObject teamObj = mHornetsAI.SetTeamReturn (mSelf);
		if (teamObj != null) {
			mTeamPositionTarget = teamObj;
			setEmemyState (EMEMY_BACK_TEAM);
			// SetAutoKill(false) keeps the tween alive after it completes, so it can be retargeted
			// and restarted later.
			mTween = mSelf.transform.DOMove (mTeamPositionTarget.transform.position, 0.5f, false).SetAutoKill(false);
			targetLastPos = mTeamPositionTarget.transform.position;
		}
	}
	public void LevelTeam()
	{
		bool isTeam = mHornetsAI.SetLevel (mSelf);
		if (isTeam) {
			mTeamPositionTarget = null;
			setEmemyState (EMEMY_NORMAL);		
		}
	}
	public override void SetHornetsAI(AIHornets hornetsai)
	{
		mHornetsAI = hornetsai;
	}
	public override void AIthankEnemyState()
	{
	}
	public override void UpdateEmenyState1()
	{
	}
	public override void UpdateEmenyState2()
	{
		switch (State) {
		case EMEMY_BACK_TEAM:
			mSelf.transform.LookAt (mTeamPositionTarget.transform);
			if (targetLastPos != mTeamPositionTarget.transform.position) {
				// With snapStartValue true, the tween restarts from the hornet's current position
				// and runs another 0.5 seconds to the slot's new position.
				mTween.ChangeEndValue (mTeamPositionTarget.transform.position, true).Restart(true);
				targetLastPos = mTeamPositionTarget.transform.position;
			}
			break;
		default:
			break;
		}
	}
}
