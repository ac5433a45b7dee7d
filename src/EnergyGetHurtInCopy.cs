/*
 * Drives the same lagging damage fill for the player's HP inside a copy, scaled against MaxEnergy.
 * The recorded value snaps up whenever current HP is at least its truncated value. Otherwise it
 * drains by MaxEnergy/200 per frame while above HP.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyGetHurtInCopy : PMonoBase
{

    Image mEnergyBarHurt;
    float mRecordEnergy;//被伤害过的血条占比

    float mRate;

    protected override void AwakeCallback()
    {
        mEnergyBarHurt = gameObject.GetComponent<Image>();
        mRecordEnergy = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp;
    }

    protected override void UpdateCallback()
    {
        // The record is truncated to int before comparing, so a record only a fraction above HP
        // counts as caught up and snaps to HP.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp >= (int)mRecordEnergy)
        {
            mRecordEnergy =PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp;
        }
        mRate = mRecordEnergy / PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        if (mRate >= 1)
        {
            mRate = 1;
        }

        mEnergyBarHurt.fillAmount = mRate;

        if ((int)mRecordEnergy > PCompSingleTon<DATA_PlayerInfo>.GetIns.mCurHp)
        {
            mRecordEnergy -= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy / 200;
        }
    }

    /// <summary>
    /// Only sets the record. The fill changes on the next UpdateCallback.
    /// </summary>
    public void SetEnergy(int energy)
    {
        mRecordEnergy = energy;
    }
}
