/*
 * Shared state and overridable hooks for monsters: blood bar offset, AI, death, visibility and
 * movement flags, plus hit, removal, selection UI, death-cancel and sound callbacks.
 */
using UnityEngine;

/// <summary>
/// 怪物通知基类，做所有类型怪物的一些通知参数和函数，暂时只做boss,怪物应该都用这个类型
/// </summary>
public class MonsterBase : PCompBase
{
    public Vector3 mPosOffset;       //上血条偏移坐标
    public UnitAI mAI;               //AI
    public GameObject mBloodBar;     //血条

    public bool mIsDeath = false;    //是否死亡
    public bool mIsVisible;          //是否可视，不可视的时候部计算功能
    public bool mIsMove = false;

    public BattleRoleBase mBattleRoleBase;

    /// <summary>
    /// The base versions of these hooks do nothing, so a subclass that does not override one
    /// ignores that event.
    /// </summary>
    public virtual void OnHitted( int val, int critical )
    {

    }
    public virtual void OnHittedByObj( int val, int critical, BattleRoleBase battlerole )
    {

    }
    public virtual void RemoveMonster()
    {
    }

    public virtual void ShowSp2SelectUI()
    {
    }
    public virtual void HideSp2SelectUI()
    {
    }

    public virtual void CancelInvokeDeath()
    {

    }

    public virtual void PlaySoundMCJJS()
    {

    }

}
