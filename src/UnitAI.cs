using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// AIBase's enemy with the tuning of the NpcModel table (SetDate) and a richer state machine:
/// wander (idle, turn, run) near home, notice a target within ChaseDistance, chase it, attack it,
/// and break off on an attack run after ChangeAttackCount attacks or ChangeHitCount hits (0 turns
/// that off). Each frame UpdateAI thinks when the current state's time is up (AIthankEnemyState),
/// follows the target (UpdateEmenyState1) and moves (UpdateEmenyState2). Every state change is
/// reported through OnUnitStateChange: (old state, 1) on leaving, (new state, 0) on entering.
/// </summary>
public abstract class UnitAI : AIBase
{
    // State values; AnimNames is indexed by them. EMEMY_NORMAL (0) is AIBase's: think at once.
    public const int EMEMY_IDLE = 1;
    public new const int EMEMY_ROTATION = 2;
    public new const int EMEMY_RUN = 3;
    public const int EMEMY_FIND_TARGET = 4;
    public new const int EMEMY_CHASE = 5;
    public new const int EMEMY_ATTACK = 6;
    public new const int EMEMY_ATTACK_RUN = 7;
    public const int EMEMY_BACK_HOME = 8;
    public const int EMEMY_NORMAL_PATROL = 9;
    public const int EMEMY_BACK_TEAM = 10;

    /// <summary>
    /// Animation played on entering each state; null plays nothing.
    /// </summary>
    public string[] AnimNames;
    public int mHitCount;
    public OnUnitStateChangeDelegate OnUnitStateChange;

    public float ChaseDistance;
    public float AttackRunTime;
    public float FindTargetTime;
    public float IdleRunTime;
    public float IdleTime;
    public int ChangeAttackCount;
    public int ChangeHitCount;
    public float RunSpeed;
    public float ChaseSpeed;
    public float AttackRunSpeed;
    /// <summary>
    /// A wandering unit farther than this from where it started walks back; 0 never does.
    /// </summary>
    public float LeaveHomeDistance;

    float mStateStartTime;
    float mStateTime;
    float mTurnAngle;
    bool mHasHome;
    Vector3 mHomePos;

    public override void Init()
    {
        AnimNames = new string[EMEMY_BACK_TEAM + 1];
        base.Init();
        mStateStartTime = Time.time;
        mStateTime = 0;
        mHasHome = false;
    }

    public void SetDate(float minAttackDistance, float maxAttackDistance, float chaseDistance, float attackRunTime,
        float findTargetTime, float idleRunTime, float idleTime, int changeAttackCount, int changeHitCount,
        float runSpeed, float chaseSpeed, float attackRunSpeed, float leaveHomeDistance)
    {
        MinAttackDistance = minAttackDistance;
        MaxAttackDistance = maxAttackDistance;
        ChaseDistance = chaseDistance;
        AttackRunTime = attackRunTime;
        FindTargetTime = findTargetTime;
        IdleRunTime = idleRunTime;
        IdleTime = idleTime;
        ChangeAttackCount = changeAttackCount;
        ChangeHitCount = changeHitCount;
        RunSpeed = runSpeed;
        ChaseSpeed = chaseSpeed;
        AttackRunSpeed = attackRunSpeed;
        LeaveHomeDistance = leaveHomeDistance;
        RandomSetAttack();
    }

    public override void UpdateAI()
    {
        if (!mHasHome)
        {
            mHomePos = mSelf.transform.position;
            mHasHome = true;
        }

        if (Time.time - mStateStartTime >= mStateTime)
        {
            AIthankEnemyState();
        }
        UpdateEmenyState1();
        UpdateEmenyState2();
    }

    /// <summary>
    /// Runs when the current state's time is up.
    /// </summary>
    public override void AIthankEnemyState()
    {
        switch (State)
        {
            case EMEMY_FIND_TARGET:
            case EMEMY_ATTACK_RUN:
                setEmemyState(mTarget != null ? EMEMY_CHASE : EMEMY_NORMAL);
                break;
            case EMEMY_NORMAL:
            case EMEMY_IDLE:
            case EMEMY_ROTATION:
            case EMEMY_RUN:
                if (LeaveHomeDistance > 0 && Vector3.Distance(mSelf.transform.position, mHomePos) > LeaveHomeDistance)
                {
                    setEmemyState(EMEMY_BACK_HOME);
                }
                else
                {
                    // Rolling the current state again restarts its time.
                    int next = EMEMY_IDLE + getRandom(3);
                    mStateStartTime = Time.time;
                    setEmemyState(next);
                }
                break;
        }
    }

    /// <summary>
    /// Follows the target: notice it, chase it, attack it, lose it.
    /// </summary>
    public virtual void UpdateEmenyState1()
    {
        if (mTarget == null)
        {
            if (State >= EMEMY_FIND_TARGET && State <= EMEMY_ATTACK_RUN)
            {
                setEmemyState(EMEMY_NORMAL);
            }
            return;
        }

        float dis = Vector3.Distance(mTarget.transform.position, mSelf.transform.position);
        switch (State)
        {
            case EMEMY_NORMAL:
            case EMEMY_IDLE:
            case EMEMY_ROTATION:
            case EMEMY_RUN:
            case EMEMY_BACK_HOME:
                if (dis <= ChaseDistance)
                {
                    setEmemyState(EMEMY_FIND_TARGET);
                }
                break;
            case EMEMY_CHASE:
                if (dis > ChaseDistance)
                {
                    setEmemyState(EMEMY_NORMAL);
                }
                else if (dis <= AttackDistance)
                {
                    setEmemyState(EMEMY_ATTACK);
                }
                break;
            case EMEMY_ATTACK:
                if ((ChangeAttackCount > 0 && mAttackCount >= ChangeAttackCount) || (ChangeHitCount > 0 && mHitCount >= ChangeHitCount))
                {
                    setEmemyState(EMEMY_ATTACK_RUN);
                }
                else if (dis > AttackDistance)
                {
                    setEmemyState(EMEMY_CHASE);
                }
                break;
        }
    }

    /// <summary>
    /// Moves and turns as the state says; speeds are units per second.
    /// </summary>
    public virtual void UpdateEmenyState2()
    {
        float step = Time.deltaTime;
        switch (State)
        {
            case EMEMY_ROTATION:
                mSelf.transform.rotation = Quaternion.Lerp(mSelf.transform.rotation, Quaternion.Euler(0, mTurnAngle, 0), step * 2);
                break;
            case EMEMY_RUN:
                mSelf.transform.Translate(Vector3.forward * RunSpeed * step);
                break;
            case EMEMY_FIND_TARGET:
            case EMEMY_ATTACK:
                LookAtFlat(mTarget.transform.position);
                break;
            case EMEMY_CHASE:
                LookAtFlat(mTarget.transform.position);
                mSelf.transform.Translate(Vector3.forward * ChaseSpeed * step);
                break;
            case EMEMY_ATTACK_RUN:
                mSelf.transform.Translate(Vector3.forward * AttackRunSpeed * step);
                break;
            case EMEMY_BACK_HOME:
                LookAtFlat(mHomePos);
                mSelf.transform.Translate(Vector3.forward * RunSpeed * step);
                if (Vector3.Distance(mSelf.transform.position, mHomePos) <= RunSpeed * step + 0.1f)
                {
                    setEmemyState(EMEMY_NORMAL);
                }
                break;
        }
    }

    public override void setEmemyState(int newState)
    {
        if (State == newState)
        {
            return;
        }
        if (OnUnitStateChange != null)
        {
            OnUnitStateChange(State, 1);
        }

        State = newState;
        mStateStartTime = Time.time;
        mStateTime = float.MaxValue;
        switch (newState)
        {
            case EMEMY_NORMAL:
                mStateTime = 0;
                break;
            case EMEMY_IDLE:
                mStateTime = IdleTime;
                break;
            case EMEMY_ROTATION:
                mStateTime = IdleTime;
                mTurnAngle = getRandom(4) * 90;
                break;
            case EMEMY_RUN:
                mStateTime = IdleRunTime;
                mSelf.transform.eulerAngles = new Vector3(0, Random.Range(0f, 360f), 0);
                break;
            case EMEMY_FIND_TARGET:
                mStateTime = FindTargetTime;
                break;
            case EMEMY_CHASE:
                RandomSetAttack();
                break;
            case EMEMY_ATTACK_RUN:
                mStateTime = AttackRunTime;
                mAttackCount = 0;
                mHitCount = 0;
                // Turns away from the target before running.
                mSelf.transform.Rotate(0, Random.Range(135f, 225f), 0);
                break;
        }

        if (mAnimator != null && AnimNames[State] != null && !mAnimator.GetCurrentAnimatorStateInfo(0).IsName(AnimNames[State]))
        {
            mAnimator.Play(AnimNames[State]);
        }
        if (OnUnitStateChange != null)
        {
            OnUnitStateChange(State, 0);
        }
    }

    void LookAtFlat(Vector3 pos)
    {
        mSelf.transform.LookAt(new Vector3(pos.x, mSelf.transform.position.y, pos.z));
    }

    // Team behaviour of the hornet AIs; other units have no team.
    public virtual GameObject SetTeamReturn(GameObject team)
    {
        return null;
    }

    public virtual bool SetLevel(GameObject team)
    {
        return false;
    }

    public virtual void ReturnTeam()
    {
    }

    public virtual void SetHornetsAI(AIHornets hornetsai)
    {
    }

    public virtual void SetWayPoints(List<Vector3> waypoints)
    {
    }

    public virtual void buildFormation(int num, float dis)
    {
    }

    public virtual void patrol()
    {
    }
}

/// <summary>
/// Base of the flying units' AI (AIBirdA); they think and move like the other units.
/// </summary>
public abstract class BirdBaseAI : UnitAI
{
}
