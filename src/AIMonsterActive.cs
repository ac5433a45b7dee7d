/*
 * Active monster preset: after UnitAI's Init it sets animation names for each state, an attack
 * distance rolled between 10 and 70, a chase range of 75, attack and hit counts of 1, and faster
 * speeds.
 */
using UnityEngine;

public class AIMonsterActive : UnitAI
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

		MinAttackDistance = 10;
		MaxAttackDistance = 70;
		ChaseDistance = 75;
		AttackRunTime = 10;
		FindTargetTime = 1;
		IdleRunTime = 1;
		IdleTime = 1;

		ChangeAttackCount = 1;
		ChangeHitCount = 1;

		RunSpeed = 3f;
		ChaseSpeed =9;
		AttackRunSpeed = 9;

		RandomSetAttack ();
	}

}
