/*
 * Passes Unity trigger entries and click selections on to callbacks the owner assigns. After
 * AddName, only colliders whose GameObject name is on the list fire callbacks. For an accepted
 * collider, the attack callback runs first, and only if it carries a BattleRoleBase; then the
 * plain enter callback runs, then the name callback.
 */
using UnityEngine;
using System.Collections.Generic;
using DG.Tweening;
using Table;

public class ColliderTrigger : MonoBehaviour {
    public PAction OnTriggerEnterCallBack;
    public PAction<string> OnTargetEnterCallBack;
    public PAction OnClickChoseCallBack;
	public PAction<int, int> OnTriggerAttack;

    /// <summary>
    /// 是否检查名字
    /// </summary>
    public bool mIsCheckName = false;

    /// <summary>
    /// 检查名字时的名单
    /// </summary>
    public List<string> mTriggerNameList;

	private BattleRoleBase mClBattleBase;

    /// <summary>
    /// The first name creates the list and switches filtering on for good; the same name can be
    /// added twice.
    /// </summary>
    public void AddName(string name) {
        if(mTriggerNameList == null){
            mTriggerNameList = new List<string>();
        }
        mTriggerNameList.Add(name);
        mIsCheckName = true;
    }

    //碰撞
	public void OnTriggerEnter(Collider other) {
        // Both branches fire the same callbacks; the name filter only decides whether they fire.
        if (!mIsCheckName) {
            //碰撞到的
            //attack event
			if (OnTriggerAttack != null) {
				mClBattleBase = other.GetComponent<BattleRoleBase>();
                if (mClBattleBase != null) {
                    OnTriggerAttack(mClBattleBase.AttackValue, mClBattleBase.CriticalValue);
                }
            }

			if (OnTriggerEnterCallBack != null) {
				OnTriggerEnterCallBack();
			}
			if (OnTargetEnterCallBack != null) {
				OnTargetEnterCallBack(other.name);
			}
        }else if (CheckIsName(other.name)) {
            if (OnTriggerAttack != null)
            {
                mClBattleBase = other.GetComponent<BattleRoleBase>();
                if (mClBattleBase != null)
                {
                    OnTriggerAttack(mClBattleBase.AttackValue, mClBattleBase.CriticalValue);
                }
            }

			if (OnTriggerEnterCallBack != null) {
				OnTriggerEnterCallBack();
			}
			if (OnTargetEnterCallBack != null) {
				OnTargetEnterCallBack(other.name);
			}
        }
    }

    /// <summary>
    /// Linear scan with exact, case-sensitive string equality.
    /// </summary>
    bool CheckIsName(string name) {
        for (int i = 0; i < mTriggerNameList.Count; i++) {
            if (mTriggerNameList[i] == name) {
                return true;
            }
        }
        return false;
    }

    //选中
	public void OnClickChose()
    {
		// Does nothing when no callback is assigned; ChestRole assigns its selection handler here.
		if (OnClickChoseCallBack != null) {
			OnClickChoseCallBack();
		}
	}
}
