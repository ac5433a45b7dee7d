/*
 * Moves a projectile along a fixed curve from startpos and explodes it on its first trigger
 * contact or once mShootTime plus one second has passed. The explosion moves mBoomPar to the
 * bullet, plays its particles and sound, and adds a child carrying a CannonBoom with this bullet's
 * damage values.
 */
using UnityEngine;

public class CannonBullet : PMonoBase
{
	public Vector3 startpos = Vector3.zero;
	public float speed = 1f;
	public float gravity = 1f;
	public float starttime;
	public float time;
	public Vector3 forward;
	public GameObject mBoomPar;
    public float mShootTime;
    private int mHurtValue = 0;
    private int mCriticalValue = 0;
    private CannonBoom cannonBoom;
    private bool mBoomed = false;

    public void SetValue(int val, int critical)
    {
        mHurtValue = val;
        mCriticalValue = critical;
    }

    protected override void StartCallback()
    {
		starttime = Time.time;
	}
	
	protected override void UpdateCallback()
    {
		time = Time.time - starttime;
		// E.g. forward (0,0,1), speed 10, gravity 1 and two seconds give startpos + (0,-4,20).
		transform.position = startpos + (forward.normalized * speed * time) + new Vector3 (0, -gravity * time * time, 0);
        if (time >= mShootTime + 1)
        {
            Boom();
        }
	}

	void OnTriggerEnter(Collider other)
    {
		Boom ();
	}

	void Boom()
    {
        // Destroy takes effect at frame end, so a trigger and the timeout in one frame would
        // otherwise both explode; without mBoomPar no CannonBoom is made.
        if (mBoomed) return;
        mBoomed = true;
        if (mBoomPar != null)
        {
		    mBoomPar.transform.position = transform.position;
            mBoomPar.GSetActive(true);
            mBoomPar.PlayParticle();
            PCompSingleTon<SoundCtrl>.GetIns.StopSoundByName("sound__yx_ar_wq_003_fashe01");
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ar_wq_003_boom", false, false);
            mBoomPar.AddComponent<PActionUnActive>().SetDelay(3);
            var testTransform = new GameObject();
            testTransform.transform.SetParent(mBoomPar.transform, false);
            cannonBoom = testTransform.AddComponent<CannonBoom>();
            cannonBoom.SetValue(mHurtValue, mCriticalValue);
        }

		Destroy (gameObject);
	}
}
