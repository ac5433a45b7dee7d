/*
 * Singleton that drives one melee weapon model attached to the 3D camera. SetData builds the model
 * once: a kinematic box-collider child named "KNIFE" under the "qiuti" point, plus blue and red
 * particle effects. ShowWeapon and CloseWeapon play the draw and put-away animations, and each
 * cancels the other's pending timed callback. UpdateCallback follows ARCopyCtrl.mIsFire while the
 * weapon is enabled, switching the hit box, animations, sounds and effects on and off at press and
 * release. SetData must run before ShowWeapon or InitWeaponObj, because those use the objects it
 * creates.
 */
using UnityEngine;
using System.Collections.Generic;

public class WeaponCloseWeapon : PCompSingleTon<WeaponCloseWeapon>
{
    public Table.Equip mEquipTbData;

    private GameObject mWeaponBaseObj;
    private Animator mWeaponAntor;
    
    private GameObject mAttackObj;
    
    private GameObject mColliderObj;
    private BoxCollider mBoxCollider;
    private Rigidbody mRdBody;

    private GameObject mQiuTiObj;

    private GameObject mPar1;
    private GameObject mPar1Red;
    private GameObject mPar2;
    private GameObject mAttackParBlue;


    private GameObject mAttackParRed;
    //射击速度
    private float mShootSpeed;
    //射击范围度
    private float mShootRange;

    private List<GameObject> mBulletObjList;

    private bool isEnable;

    public bool IsFiring = false;
    // Use this for initialization
    protected override void AwakeCallback()
    {
        mBulletObjList = new List<GameObject>();
    }
    public void SetData(Table.Equip data) {
        mEquipTbData = data;
        // The model and effects are built only on the first call, and later calls just replace the
        // equipment data.
        if (mWeaponBaseObj == null)
        {
            mWeaponBaseObj = PResMgr.GetObj("model__ar_wq_002");
            mWeaponBaseObj.name = "WeaponKnife";
            mWeaponAntor = mWeaponBaseObj.GetComponent<Animator>();
            mWeaponAntor.Play("ar_wq_002_stop");
            mAttackObj = PGetChild(mWeaponBaseObj, "qiuti", true);
            //碰撞
            mColliderObj = new GameObject();
            mColliderObj.name = "KNIFE";
            mColliderObj.transform.SetParent(mAttackObj.transform, false);
            mBoxCollider = mColliderObj.AddComponent<BoxCollider>();
            // The near face of the box always lies at the attack point, because the centre
            // (range/2 + 2) equals half its length ((range + 4)/2). For example, a range of 6
            // gives a box 10 long centred at z 5, spanning z 0 to 10.
            mBoxCollider.size = new Vector3(1, 1, mShootRange + 4.0F);
            mBoxCollider.center = new Vector3(0, 0, mShootRange / 2f + 2);

            // A kinematic Rigidbody without gravity lets the box take part in physics contacts
            // while it moves only with its animated parent.
            mRdBody = mColliderObj.AddComponent<Rigidbody>();
            mRdBody.useGravity = false;
            mRdBody.isKinematic = true;

            mColliderObj.transform.localEulerAngles = new Vector3(4.9F, 350, 1.1F);
            // The weapon stays hidden until ShowWeapon or InitWeaponObj activates it.
            mWeaponBaseObj.GSetActive(false);

            mPar1 = PResMgr.GetObj("particle__ar_wq_002_loop01_blued");
            mPar1.transform.SetParent(mWeaponBaseObj.transform, false);
            mPar1.GSetActive(false);

            mPar1Red = PResMgr.GetObj("particle__ar_wq_002_loop02_red");
            mPar1Red.transform.SetParent(mWeaponBaseObj.transform, false);
            mPar1Red.GSetActive(false);

            mAttackParBlue = PResMgr.GetObj("particle__ar_wq_002_dao_blued_qiuti");
            mAttackParBlue.transform.SetParent(mAttackObj.transform, false);
            mAttackParBlue.transform.localPosition = Vector3.zero;
            mAttackParBlue.transform.localEulerAngles = new Vector3(0, 90, 0);
            mAttackParBlue.transform.localScale = Vector3.one;
            mAttackParBlue.GSetActive(false);

            mAttackParRed = PResMgr.GetObj("particle__ar_wq_002_dao_red_qiuti");
            mAttackParRed.transform.SetParent(mAttackObj.transform, false);
            mAttackParRed.transform.localPosition = Vector3.zero;
            mAttackParRed.transform.localEulerAngles = new Vector3(0, 90, 0);
            mAttackParRed.transform.localScale = Vector3.one;
            mAttackParRed.GSetActive(false);
        }
    }

    public void InitWeaponObj()
    {
        mWeaponBaseObj.GSetActive(true);
        // Parenting without keeping world position makes the offsets below relative to the camera
        // root. Landscape shifts the weapon 0.3 units along x, matching SceneLandscapeReset.
        mWeaponBaseObj.transform.SetParent(PCompSingleTon<CameraCtrl>.GetIns.mCamera3DRoot.transform, false);
        if (Screen.orientation == ScreenOrientation.LandscapeLeft ||
            Screen.orientation == ScreenOrientation.LandscapeRight)
        {
            mWeaponBaseObj.transform.localPosition = new Vector3(0.3F, 0, 0);
        }
        else { 
            mWeaponBaseObj.transform.localPosition = Vector3.zero;
        }
    }

    public void ShowWeapon() {
        // Cancelling a pending CloseWeaponEnd stops an earlier put-away from hiding the weapon
        // again right after a quick re-show.
        CancelInvoke(CloseWeaponEnd);
        PCompSingleTon<DATA_ARCopyinfo>.GetIns.mARCurWeaponData = mEquipTbData;
        mWeaponBaseObj.GSetActive(true);
        InitWeaponObj();
        mWeaponAntor.Play("ar_wq_002_hq01");
        // Firing stays disabled until the 0.633 s draw animation finishes and ShowWeaponEnd sets
        // isEnable.
        Invoke(ShowWeaponEnd, 0.633F);
    }

    void ShowWeaponEnd()
    {
        isEnable = true;
        mWeaponAntor.Play("ar_wq_002_stop");
    }

    public void CloseWeapon()
    {
        CancelInvoke(ShowWeaponEnd);
        // isEnable is cleared at once, so fire input is ignored during the 1.167 s put-away before
        // the model is hidden.
        isEnable = false;
        mWeaponAntor.Play("ar_wq_002_hq02");
        Invoke(CloseWeaponEnd, 1.167F);
        mPar1.GSetActive(false);
        
    }

    void CloseWeaponEnd()
    {
        mWeaponBaseObj.GSetActive(false);
    }
	
	// Update is called once per frame
    protected override void UpdateCallback()
    {
        if (!Main.Ins.mIsReal)
        {
            return;
        }
        if (!isEnable)
        {
            return;
        }
        // The hit box is enabled only while fire is held, so contacts register only while
        // attacking.
        if (PCompSingleTon<ARCopyCtrl>.GetIns.mIsFire)
        {
            if (!mBoxCollider.enabled)
            {
                mBoxCollider.enabled = true;
            }
            // IsFiring marks the press edge, so the start animation, sounds and delayed playFire
            // run once per press, not every frame.
            if (!IsFiring)
            {
                IsFiring = true;
                mWeaponAntor.Play("ar_wq_002_born01");
                PCompSingleTon<SoundCtrl>.GetIns.ChangeSoundLoopByName("sound__yx_ar_wq_002_loop01", false);
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ar_wq_002_born01");

                Invoke(playFire, 0.5f);
            }
        }
        else
        {
            if (mBoxCollider.enabled)
            {
                mBoxCollider.enabled = false;
            }
            // The release branch runs once per release, turning off both loop effects and both
            // attack effects whichever colour was active.
            if (IsFiring)
            {
                IsFiring = false;
                mPar1.GSetActive(false);
                mPar1Red.GSetActive(false);
                mWeaponAntor.Play("ar_wq_002_end01");
                PCompSingleTon<SoundCtrl>.GetIns.ChangeSoundLoopByName("sound__yx_ar_wq_002_loop01", false);
                PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ar_wq_002_end01");
                mAttackParBlue.GSetActive(false);
                mAttackParRed.GSetActive(false);
            }
        }
    }

    void playFire()
    {
        // A release within the 0.5 s delay clears IsFiring, so the loop animation and effects are
        // skipped.
        if (IsFiring)
        {
            mWeaponAntor.Play("ar_wq_002_loop");
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_ar_wq_002_loop01", true);
            // A hurt rate above 1 picks the red effects, and 1 or below picks blue. The activeSelf
            // checks keep an already-running effect of the chosen colour from restarting.
            if (PCompSingleTon<DATA_ARCopyinfo>.GetIns.mBattleHurtRate > 1)
            {
                if (!mPar1Red.activeSelf)
                {
                    mPar1Red.GSetActive(true);
                    mPar1Red.PlayParticle();
                    mPar1.GSetActive(false);

                    mAttackParBlue.GSetActive((false));
                    mAttackParRed.GSetActive((true));
                    mAttackParRed.PlayParticle();
                }
            }
            else
            {
                if (!mPar1.activeSelf)
                {
                    mPar1.GSetActive(true);
                    mPar1.PlayParticle();
                    mPar1Red.GSetActive(false);

                    mAttackParRed.GSetActive(false);
                    mAttackParBlue.GSetActive((true));
                    mAttackParBlue.PlayParticle();
                }
            }
        }
    }

    public void ScenePortraitReset()
    {
        // Matches the portrait placement used in InitWeaponObj.
        mWeaponBaseObj.transform.localPosition = Vector3.zero;
    }

    public void SceneLandscapeReset()
    {
        // Matches the landscape offset used in InitWeaponObj.
        mWeaponBaseObj.transform.localPosition = new Vector3(0.3F, 0, 0);
    }
}
