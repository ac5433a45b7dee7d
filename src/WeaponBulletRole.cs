/*
 * Moves a projectile in a straight line from mShootStart to mShootTarget over mShootTime seconds,
 * but hits through physics trigger events rather than distance checks. A hit needs a collider
 * named mColliderName whose object has a BattleRoleBase of a type listed in mTargetTypeList. That
 * role takes damage once and the bullet destroys itself. If the flight time ends first, the bullet
 * is removed without dealing damage.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponBulletRole : MonoBehaviour
{ 
    //扳机对准的方向终点
    public Vector3 mShootTarget;
    //射击起点
    public Vector3 mShootStart;
    //射击时间
    public float mShootTime;
    //累加时间
    public float mTime;
    float mRate;
    //开始子弹飞
    bool mIsBegin;
    //已命中
    bool mIsHit;
    BattleRoleBase mBattleRole;
    public int mHurtValue;
    public int mCriticalValue;
    public List<EBattleRoleType> mTargetTypeList;
    public string mColliderName = "center";
	// Use this for initialization
	void Start () {
        mIsBegin = true;
        transform.position = mShootStart;
        mTime = 0;
        transform.forward = mShootTarget - transform.position;
        
	}

    void Update() {
        if (mIsBegin) {
            mTime += Time.deltaTime;
            // With mShootTime 0.4, after 0.1 s the rate is 0.25 and the bullet sits a quarter of
            // the way along the line.
            mRate = mTime / mShootTime;
            if (mRate <= 1)
            {
                transform.position = mShootStart + new Vector3((mShootTarget.x - mShootStart.x) * mRate, (mShootTarget.y - mShootStart.y) * mRate, (mShootTarget.z - mShootStart.z) * mRate);
            }
            else {
                DestorySelf();
            }
        }
      

        
    }
    //自我摧毁

    void DestorySelf() {
        Destroy(this.gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // mIsHit blocks a second hit from another trigger entered before the deferred Destroy
        // takes effect, and only colliders whose object name equals mColliderName count.
        if (!mIsHit && other.gameObject.name == mColliderName) {
            mBattleRole = other.GetComponent<BattleRoleBase>();
            if (mBattleRole != null) {
                // mTargetTypeList has to be assigned whenever a matching collider can be touched,
                // since it is read without a null check.
                for (int i = 0; i < mTargetTypeList.Count; i++)
                {
                    if (mBattleRole.mBattleRoleType == mTargetTypeList[i])
                    {
                        mIsHit = true;
                        mBattleRole.GetHurt(mHurtValue, mCriticalValue);
                        DestorySelf();
                        break;
                    }
                }
            }
        }
    }
}
