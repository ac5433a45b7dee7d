/*
 * Passive monster preset: after UnitAI's Init it sets animation names for each state, fixes the
 * attack distance at 3, and sets a chase range of 100 along with timers and slow speeds.
 */
using UnityEngine;

public class AIMonsterPassive : UnitAI
{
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
}
