/*
 * Moves a projectile in a straight line from mShootStart to mShootTarget over mShootTime seconds.
 * Each frame it checks its distance to each role in mTargetRoleList. When the first enabled role
 * comes within mHitSize, that role takes damage and the bullet removes itself. The bullet also
 * removes itself when the flight time runs out. The start, target and time must be set before
 * Start runs, because Start snaps the position and aims the bullet from them.
 */
using UnityEngine;
using System.Collections.Generic;
public class WeaponBullet : MonoBehaviour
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
    BattleRoleBase mBattleRole;
    public int mHurtValue;
    public int mCriticalValue;
    public List<BattleRoleBase> mTargetRoleList;
    public PAction OnWeaponBulletDone;
    public string mColliderName = "center";
    public float mHitSize = 1;
	// Use this for initialization
	void Start () {
        mIsBegin = true;
        transform.position = mShootStart;
        mTime = 0;
        // Points the bullet's forward axis along the flight line, from the start point to the
        // target.
        transform.forward = mShootTarget - transform.position;
        
	}

    void Update() {
        if (mIsBegin) {
            mTime += Time.deltaTime;
            // Fraction of the flight completed, for example 0.25 s into a 0.5 s flight gives 0.5,
            // which places the bullet at the midpoint.
            mRate = mTime / mShootTime;
            if (mRate <= 1)
            {
                transform.position = mShootStart + new Vector3((mShootTarget.x - mShootStart.x) * mRate, (mShootTarget.y - mShootStart.y) * mRate, (mShootTarget.z - mShootStart.z) * mRate);
            }
            else {
                DestorySelf();
            }

            //碰撞检测
            if (mTargetRoleList != null) {
                for (int i = 0; i < mTargetRoleList.Count; i++)
                {
                    if (mTargetRoleList[i] != null && mTargetRoleList[i].IsEnable)
                    {
                        // Distance is measured to the role's transform origin, not to a collider,
                        // so with mHitSize 1 a hit needs the bullet within one unit of that point.
                        if ((mTargetRoleList[i].transform.position - transform.position).magnitude < mHitSize)
                        {
                            mTargetRoleList[i].GetHurt(mHurtValue, mCriticalValue);
                            DestorySelf();
                            // The break stops the loop, so one bullet damages at most one role per
                            // check.
                            break;
                        }
                    }
                }
            }
        }
      

        
    }

    //自我摧毁
    void DestorySelf()
    {
        // The completion callback runs before Destroy, so a listener can still read this object.
        if (OnWeaponBulletDone != null) {
            OnWeaponBulletDone();
        }
        Destroy(this.gameObject);
    }
}
