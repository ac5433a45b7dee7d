/*
 * Row view for one epic entry. For entries below the shared mMaxCount, the first binding plays a
 * delayed intro. It hides the row, shows it again after a delay based on its index, then plays a
 * sound, the animation and a glow particle. Later bindings play the animation at once. The row
 * that ends the intro turns scrolling back on in the epic window.
 */
using UnityEngine;
using UnityEngine.UI;

public class UI_EpicItem : PMonoBase {

    public UI_EpicElement mUIData;
    public bool mIsUsing;
    Text mNameAText;
    Text mNameBText;
    Image mBottomBgImg;
    Animator mAnim;
    int mIndex;
    GameObject mParObj;

    protected override void AwakeCallback()
    {
        mNameAText = PGetChild(PGetChild(gameObject,"zhongcheng"), "js_ss_text").GetComponent<Text>();
        mNameBText = PGetChild(mNameAText.gameObject, "nr_Text01").GetComponent<Text>();
        mBottomBgImg = PGetChild(PGetChild(gameObject,"zhongcheng"), "js_ss_nr").GetComponent<Image>();
        mAnim = gameObject.GetComponent<Animator>();
    }

    public void SetEpicInfo(EpicItem data)
    {
        mIndex = data.index;
        // Indexes at or above mMaxCount skip the delayed intro entirely.
        if (mIndex < PCompSingleTon<DATA_EpicInfo>.GetIns.mMaxCount)
        {
            if (!mUIData.misFirstAnim)
            {
                mUIData.misFirstAnim = true;
                gameObject.SetActive(false);
                // The delay grows 0.2 s per index, so index 0 waits 0.2 s and index 4 waits 1.0 s.
                float time = (mIndex + 1) / 5.0f;
                Invoke(InvokePlayAnim, time);
            }
            else
            {
                PlayAnim();
            }
        }
        else
            PlayAnim();
        
        // Even indexes show the bottom background and odd ones hide it, which gives alternating
        // rows.
        if (data.index % 2 == 0)
        {
            mBottomBgImg.enabled = true;
        }
        else
        {
            mBottomBgImg.enabled = false;
        }
        mNameAText.text = data.nameA;
        if (!string.IsNullOrEmpty(data.nameB))
        {
            mNameBText.text = data.nameB;
        }
        else
        {
            mNameBText.text = string.Empty;
        }
    }
    void InvokePlayAnim()
    {
        gameObject.SetActive(true);
        PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__js_ss_nr01");
        PlayAnim();
        // A new particle object is taken on each delayed intro and parented to this row without
        // keeping the world position.
        mParObj = PResMgr.GetObj("particle__js_ss_glow");
        mParObj.transform.SetParent(transform, false);
        // The entry with index mMaxCount - 1 turns scrolling back on.
        if (mIndex + 1 == PCompSingleTon<DATA_EpicInfo>.GetIns.mMaxCount)
        {
            PUISingleTon<UI_EpicWindow>.GetIns.SetScrollRectEnable(true);
        }
    }
    public void PlayParticle()
    {
        if (mParObj != null)
        {
            mParObj.SetActive(true);
        }
    }
    public void PlayAnim()
    {
        mAnim.enabled = true;
        mAnim.Play("js_ss_nr");
    }
    public void StopAnim()
    {
        if (mParObj != null)
        {
            mParObj.SetActive(false);
        }
        // The particle is only deactivated, so PlayParticle can show it again later.
        mAnim.Stop();
    }


}
