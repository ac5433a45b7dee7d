/*
 * Turns its object into a brief trigger sphere at scale 6 that carries damage and critical values
 * as a PlayerBullet battle role, then destroys it after half a second.
 */
using UnityEngine;

public class CannonBoom : PMonoBase
{
	private SphereCollider mCollider;
	private Rigidbody mRigidBody;
    private int mHurtValue = 0;
    private int mCriticalValue = 0;
    private BattleRoleBase mBattleRole;

    /// <summary>
    /// Must run before Start, which copies these values into the battle role.
    /// </summary>
    public void SetValue(int val, int critical)
    {
        mHurtValue = val;
        mCriticalValue = critical;
    }

	void Start()
    {
		gameObject.name = "PLAYERBULLET";
        mCollider = gameObject.AddComponent<SphereCollider>();
		mCollider.isTrigger = true;
        mRigidBody = gameObject.AddComponent<Rigidbody>();
		mRigidBody.useGravity = false;
		mRigidBody.isKinematic = false;
		transform.localScale = Vector3.one * 6;
        mBattleRole = gameObject.AddComponent<BattleRoleBase>();
        mBattleRole.mBattleRoleType = EBattleRoleType.PlayerBullet;
        mBattleRole.AttackValue = mHurtValue;
        mBattleRole.CriticalValue = mCriticalValue;
        // Invoked by name, so renaming Destory stops the timer.
        Invoke("Destory", 0.5f);
	}

    void Destory()
    {
        Destroy(gameObject);
    }
}
