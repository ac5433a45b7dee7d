/*
 * Moves a skill projectile from the main role toward the currently selected monster once Sp2Lunch
 * is called, at mSpeed units per second. Within 0.5 units it plays a hit particle, applies the
 * Sp02 attack value and critical rate to the monster, and deactivates itself 1.5 seconds later.
 */
using UnityEngine;

public class Sp2Bullet : PMonoBase 
{
	public float mSpeed = 35f;
	public bool misSp2LetItGo;
    private GameObject mBoomShakalaka;

	protected override void StartCallback()
	{
        mBoomShakalaka = PResMgr.GetObj("particle__tx_ar_w01_hit01");
        mBoomShakalaka.SetActive(false);
    }

	protected override void UpdateCallback()
	{
		if (misSp2LetItGo)
			Sp2FlyToMonster();
        // Only checked while the bullet is in flight; the first hit ends the flight.
        if (misSp2LetItGo && Vector3.Distance(transform.position, PCompSingleTon<DATA_ARCopyinfo>.GetIns.mCurSelectedMonster.transform.position) < 0.5f)
        {
            misSp2LetItGo = false;
            mBoomShakalaka.transform.position = transform.position;
            mBoomShakalaka.transform.SetParent(transform);
            mBoomShakalaka.SetActive(true);
            mBoomShakalaka.PlayParticle();
            PCompSingleTon<DATA_ARCopyinfo>.GetIns.mCurSelectedMonster.OnGetHurt(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mUseSp02TbInfo.AttackValue, PCompSingleTon<DATA_ARCopyinfo>.GetIns.mUseSp02TbInfo.CriticalRate);
            Invoke(DestorySelf, 1.5f);
        }

	}
		
    public void Sp2Lunch()
	{
		transform.position = PCompSingleTon<MainRole>.GetIns.transform.position;
        gameObject.PlayParticle();
        misSp2LetItGo = true;
	}
		
	private void Sp2FlyToMonster()
	{
		transform.LookAt(PCompSingleTon<DATA_ARCopyinfo>.GetIns.mCurSelectedMonster.transform.position);
		// Calling LookAt every frame keeps the bullet homing on a monster that moves.
		transform.Translate(Vector3.forward * Time.deltaTime * mSpeed);
	}

	private void DestorySelf()
	{
		gameObject.GSetActive(false);
	}
}
