/*
 * Flies a bullet in a straight line from where it starts to mShootTarget over mShootTime seconds,
 * then removes itself; on collision it either hits a defending object with a sound or damages the
 * main role by mHurtValue and mCritical.
 */
using UnityEngine;

public class MonsterBullet : PMonoBase 
{
	public string mColliderName = "center";
	public int mHurtValue = 1;
	
	
	public Vector3 mShootTarget;
	public Vector3 mShootStart;
	public float mShootTime;
	public float mTime;
	public int mCritical;
	
	
	private float mRate;
	
	private bool mIsBegin = false;
	
	protected override void StartCallback ()
	{
		mIsBegin = true;
		mShootStart = transform.position;

		mTime = 0;

		transform.forward = mShootTarget - transform.position; 
	}
	
	protected override void UpdateCallback ()
	{
		if ( mIsBegin )
		{
			mTime += Time.deltaTime;
		
			// mRate is the fraction of the flight done: with mShootTime 2, after 1 second it is
			// 0.5 and the bullet sits halfway; once above 1 the bullet is removed.
			mRate = mTime/mShootTime;

			if ( mRate <= 1 )
			{
				transform.position = mShootStart + (mShootTarget - mShootStart)*(mRate);
			}
			else
			{
				DestorySelf();
			}
		}


		// 非现场模式下必须把子弹销毁
		if (!Main.Ins.mIsReal)
		{
			DestorySelf();
		}
	}
	
	void Shoot()
	{
		mIsBegin = true;
		mShootStart = transform.position;
		
		mTime = 0;
		transform.forward = mShootTarget - transform.position;      
	}
	
	void DestorySelf()
	{
		// Hides the whole object but destroys only this component.
		gameObject.GSetActive(false);
		Destroy (this);
	}
	
	void OnCollisionEnter(Collision collisionInfo) 
	{
		if (PCompSingleTon<ARCopyCtrl>.GetIns.mIsBattleEnd == true)
		{
			return ;
		}

        if ( collisionInfo.gameObject.name == "Defend" )
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ar_sk01_hit", false, false);
            DestorySelf();
        }

        else if (collisionInfo.gameObject.name == mColliderName)
		{
		    DestorySelf();
            if (PCompSingleTon<MainRole>.IsBuild == true)
                PCompSingleTon<MainRole>.GetIns.GetHurt(mHurtValue, mCritical);
		}

	}
}
