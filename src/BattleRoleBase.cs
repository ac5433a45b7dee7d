/// <summary>
/// Stores a combatant's attack and critical values and passes damage on to subscribed callbacks;
/// the role changes no state of its own when hurt.
/// </summary>
public class BattleRoleBase : PMonoBase
{
    public PAction<int, int> OnGetHurt;  //实际造成的血量改变和是否暴击
    public PAction<int, int, BattleRoleBase> OnGetHurtByObj;  //被其他对象攻击
    public int AttackValue;  //攻击值
    public int CriticalValue; //暴击概率
    public EBattleRoleType mBattleRoleType;

    public bool IsEnable = true;


    //被一般伤害
    public void GetHurt(int val, int critical)
    {
        // With no subscriber, the damage is silently dropped.
        if (OnGetHurt != null)
        {
            OnGetHurt(val, critical);
        }
    }

    //被对象伤害
    public void GetHurtByObj(int val, int critical, BattleRoleBase obj)
    {
        if (OnGetHurtByObj != null)
        {
            OnGetHurtByObj(val, critical, obj);
        }
    }
}




