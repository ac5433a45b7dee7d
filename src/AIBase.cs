/*
 * Timer-driven enemy state machine that picks a state, plays that state's animation and moves
 * mSelf toward or around mTarget. Each UpdateAI call either runs a "think" tick, which happens
 * once every 3 seconds, or runs the regular update. The think tick picks a random idle state
 * (stand, rotate, run) unless an attack is still under way. The regular update switches between
 * chase, attack and normal by distance to the target, then moves the unit for the current state.
 * Every state change goes through setEmemyState, which applies that state's entry effects and
 * plays its animation. Init and SetMaster must run before UpdateAI, because every movement call
 * dereferences mSelf.
 */
using UnityEngine;

public abstract class AIBase
{
	/// <summary>
	/// These state codes are what State holds and what setEmemyState and UpdateEmenyState switch
	/// on.
	/// </summary>
	public const int EMEMY_NORMAL=0;	//普通状态
	public const int EMEMY_ROTATION=1;  //旋转状态
	public const int EMEMY_RUN=2;		//奔跑状态
	public const int EMEMY_CHASE=3;		//追踪状态
	public const int EMEMY_ATTACK=4;	//攻击状态
	public const int EMEMY_ATTACK_RUN=5;//攻击奔跑状态

	public GameObject mSelf;
	public GameObject mTarget;
	public Animator mAnimator;

	/// <summary>
	/// AttackDistance is re-rolled from [MinAttackDistance, MaxAttackDistance] by RandomSetAttack,
	/// while the chase range stays fixed at 30.
	/// </summary>
	private float	  mMinAttackDistance=5;
	public float 	  MinAttackDistance {
		get{return mMinAttackDistance;}
		set{mMinAttackDistance=value;}
	}
	private float	  mMaxAttackDistance=5;
	public float 	  MaxAttackDistance {
		get{return mMaxAttackDistance;}
		set{mMaxAttackDistance=value;}
	}
	private float	  mAttackDistance=5;
	public float 	  AttackDistance {
		get{return mAttackDistance;}
		set{mAttackDistance=value;}
	}
	private float	  mChaseDistance=30;
	/// <summary>
	/// Distance per update call along local forward, not scaled by deltaTime, so speed depends on
	/// frame rate: 0.04 per call is 2.4 units per second at 60 calls per second.
	/// </summary>
	private float	  mMoveSpeed = 0.04f;
	public float 	  MoveSpeed {
		get{return mMoveSpeed;}
		set{mMoveSpeed=value;}
	}
	private int mState = 0;
	public int State {
		get{return mState;}
		set{mState=value;}
	}
	private int mRotationState =0;
	public int RotationState {
		get{return mRotationState;}
		set{mRotationState=value;}
	}
	/// <summary>
	/// Starts at 0, so the first call to isAIthank once Time.time reaches 3 returns true.
	/// </summary>
	private float aiThankLastTime;
	/// <summary>
	/// In attack state, once this reaches 3 it is reset to 0 and the unit switches to attack-run.
	/// </summary>
	public int mAttackCount;
	protected float aiAttackRunLastTime;
	protected Vector3 aiAttackRunTargetPoint;

	public virtual void Init()
	{
		RandomSetAttack ();
		State = EMEMY_NORMAL;
		// With no animator, setEmemyState changes state but skips playback until one is assigned
		// after Init.
		mAnimator = null;
	}
	public void SetMaster(GameObject master)
	{
		mSelf = master;
	}
	public void SetTarget(GameObject target)
	{
		mTarget = target;
	}
	public void UnSetTarget()
	{
		mTarget = null;
		setEmemyState (EMEMY_NORMAL);
	}
	/// <summary>
	/// Checks the target against the fixed chase range; a target at exactly 30 still counts as in
	/// range.
	/// </summary>
	public bool isCanChaseTarget()
	{
		if (mTarget == null) {
			return false;	
		}
		float distance = Vector3.Distance (mTarget.transform.position, mSelf.transform.position);
		if (distance > mChaseDistance) {
			return false;
		}
		return true;
	}
	public bool isCanAttackTarget()
	{
		if (mTarget == null) {
			return false;	
		}
		float distance = Vector3.Distance (mTarget.transform.position, mSelf.transform.position);
		if (distance > AttackDistance) {
			return false;
		}
		return true;
	}
	/// <summary>
	/// Attack-run lasts 2 seconds, counted from the moment setEmemyState entered it.
	/// </summary>
	public bool isAttackRunTimeOver()
	{
		if (Time.time - aiAttackRunLastTime >= 2) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Random point within radius 1 on the XZ plane around mSelf, with height unchanged; used as
	/// the attack-run heading.
	/// </summary>
	public Vector3 randomaa()
	{
		Vector2 ac = UnityEngine.Random.insideUnitCircle * 1f;
		Vector3 v3 = mSelf.transform.position+new Vector3 (ac.x,0,ac.y);
		return v3;
	}
	public void RandomSetAttack()
	{
		// With Min and Max both 5 this always gives 5; when they differ the result is any float
		// between them.
		AttackDistance = UnityEngine.Random.Range (MinAttackDistance, MaxAttackDistance);
	}
	private static readonly System.Random sRandom=new System.Random ();
	public int getRandom(int count)
	{
		// All calls share one generator, so calls made close together still return independent
		// numbers.
		return sRandom.Next (count);
	}
	/// <summary>
	/// Calling this has a side effect: a true result resets the 3-second timer, so each call that
	/// returns true uses up that tick.
	/// </summary>
	public bool isAIthank()
	{

		if (Time.time - aiThankLastTime >= 3) {
			aiThankLastTime = Time.time;
			return true;
		}
		return false;
	}
	/// <summary>
	/// On a think tick the regular update is skipped, so the unit does not move during that call.
	/// </summary>
	public virtual void UpdateAI()
	{
		if (isAIthank ()) {
			AIthankEnemyState ();
		} else {
			UpdateEmenyState ();
		}
	}
	public virtual void AIthankEnemyState()
	{
		// While attacking, three attacks trigger an attack-run, and the current state is kept if
		// the target is still within attack range.
		if (State == EMEMY_ATTACK) {
			if (mAttackCount >= 3) {
				mAttackCount = 0;
				setEmemyState (EMEMY_ATTACK_RUN);
			}
			// If the target has left attack range, the random pick below overwrites whatever state
			// was set above.
			if (isCanAttackTarget ()) {
				return;
			}
		}


		// getRandom(3) returns 0, 1 or 2, so each idle state has a one-third chance.
		int actionNum = getRandom (3);
		switch (actionNum) {
		case 0:
			setEmemyState (EMEMY_NORMAL);
			break;
		case 1:
			setEmemyState (EMEMY_ROTATION);
			break;
		case 2:
			setEmemyState (EMEMY_RUN);
			break;
		default:
			break;
		}
	}
	public virtual void setEmemyState(int newState)
	{
		// Re-requesting the current state does nothing, so entry effects such as a new rotation or
		// a re-rolled attack distance happen only on a real change.
		if (State == newState) {
			return;
		}
		State = newState;

		// This fallback name is used only for a state code with no case below.
		string animName = "stand01";
		switch (State) {
		case EMEMY_NORMAL:
			animName = "stay01";
			break;
		case EMEMY_RUN:
			animName = "run01";
			break;
		case EMEMY_ROTATION:
			animName = "stay01";
			// A value from 0 to 3 becomes the target yaw RotationState*90 in UpdateEmenyState, so
			// 0, 90, 180 or 270 degrees.
			RotationState = getRandom (4);
			break;
		case EMEMY_CHASE:
			animName = "run01";
			RandomSetAttack ();
			// Entering chase or attack dereferences mTarget, so these states need a target to be
			// set.
			mSelf.transform.LookAt (mTarget.transform);
			break;
		case EMEMY_ATTACK:
			animName = "att01";
			mSelf.transform.LookAt (mTarget.transform);
			break;
		case EMEMY_ATTACK_RUN:
			animName = "run01";
			aiAttackRunTargetPoint=randomaa();
			mSelf.transform.LookAt (aiAttackRunTargetPoint);
			aiAttackRunLastTime = Time.time;
			break;
		default:
			break;
		}
		if (mAnimator != null) {
			// The animation is played only when layer 0 is not already in that state, so repeated
			// calls don't restart it.
			if (!mAnimator.GetCurrentAnimatorStateInfo (0).IsName (animName)) {
				mAnimator.Play (animName);
			}
		}
	}
	public virtual void UpdateEmenyState()
	{
		// During attack-run the target distance is ignored until the 2 seconds have passed.
		if (State == EMEMY_ATTACK_RUN) {
			if (isAttackRunTimeOver ()) {
				setEmemyState (EMEMY_NORMAL);
			}
		} else {
			if (isCanChaseTarget ()) {
				if (isCanAttackTarget ()) {
					setEmemyState (EMEMY_ATTACK);
				} else {
					setEmemyState (EMEMY_CHASE);
				}
			} else {
				// Losing the target sends only chase or attack back to normal; idle, rotate and
				// run continue as they were.
				if (State == EMEMY_CHASE || State == EMEMY_ATTACK) {
					setEmemyState (EMEMY_NORMAL);	
				}
			}
		}
		switch (State) {
		case EMEMY_ROTATION:
			// Lerp with t = deltaTime covers only part of the remaining angle each call: at 60
			// calls per second, about 1/60 of the gap.
			mSelf.transform.rotation = Quaternion.Lerp (mSelf.transform.rotation, Quaternion.Euler (0, RotationState*90, 0), Time.deltaTime * 1);
			break;
		case EMEMY_RUN:
			mSelf.transform.Translate (Vector3.forward * MoveSpeed);
			break;
		case EMEMY_CHASE:
			mSelf.transform.LookAt (mTarget.transform);
			mSelf.transform.Translate (Vector3.forward * MoveSpeed);
			break;
		case EMEMY_ATTACK:
			mSelf.transform.LookAt (mTarget.transform);
			break;
		case EMEMY_ATTACK_RUN:
			mSelf.transform.Translate (Vector3.forward * MoveSpeed);
			break;
		default:
			break;
		}
	}
}
