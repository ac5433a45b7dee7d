/*
 * Drives a lagging "damage" fill image behind the main map energy bar. It starts from the player's
 * current electric energy. Each frame it snaps the recorded value up to current energy when the
 * main bar is more than 0.01 above the trail. Otherwise it drains the recorded value by
 * MaxEnergy/200 per frame while it is above current energy. UpdateEnergy snaps the trail to
 * current energy at once.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnergyBarGetHurt : PMonoBase
{

    Image mEnergyBarHurt;
    Image mEnergyBarInMap;
    float mRecordEnergy;//被伤害过的血条占比

    float mRate;

    protected override void AwakeCallback()
    {
        mEnergyBarHurt = gameObject.GetComponent<Image>();
        mEnergyBarInMap = PUISingleTon<UI_MainUI>.GetIns.mEnergyBarRect;
        mRecordEnergy = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy;
    }

    protected override void UpdateCallback()
    {
        // Compares against the rate from the previous frame, so a rise in energy resets the trail
        // immediately.
        if (mEnergyBarInMap.fillAmount > mRate+ 0.01f)
        {
            mRecordEnergy =PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy;
        }
        // The fill is capped at 1. It is not clamped below 0.
        mRate = mRecordEnergy / PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;
        if (mRate >= 1)
        {
            mRate = 1;
        }

        mEnergyBarHurt.fillAmount = mRate;

        if ((int)mRecordEnergy > PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy)
        {
            // For example, with MaxEnergy 1000 the trail falls 5 per frame, so a drop of 300 is
            // caught up in 60 frames.
            mRecordEnergy -= PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy / 200;
        }
    }

    public void UpdateEnergy()
    {
        mRecordEnergy = PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.electricEnergy;
        mRate = mRecordEnergy / PCompSingleTon<DATA_PlayerInfo>.GetIns.mTBattleInfo.MaxEnergy;

        if (mRate >= 1)
        {
            mRate = 1;
        }
        mEnergyBarHurt.fillAmount = mRate;
    }


}
