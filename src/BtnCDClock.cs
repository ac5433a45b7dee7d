/*
 * Runs a cooldown on a button. SetCountInfo disables the button and starts the timer. Each frame
 * the cover fill then moves by deltaTime/time: it rises from 0 to 1 when mIsAdd is set and falls
 * from 1 to 0 otherwise. The optional countdown text drops by one each second. When the time is up
 * the text is hidden, the button is re-enabled and OnCDEnd is invoked.
 */
using UnityEngine;
using UnityEngine.UI;
public class BtnCDClock : PMonoBase
{
    public Button CDButton;
    public Text CountDownTxt;
    public Image CoverImage;
    public float CountTime;
    public bool IsCD;
    public bool mIsAdd = true;


    float StartTime;
    float OneCount;
    int CountText;
    float Speed;
    float Rate;

    public PAction OnCDEnd;
    protected override void StartCallback()
    {
        // ResetAll clears IsCD, so nothing animates until SetCountInfo is called.
        ResetAll();
        if(mIsAdd)
        {
            CoverImage.fillAmount = 1;
        }
        else
        {
            CoverImage.fillAmount = 0;
        }
        if (CountDownTxt != null)
        {
            CountDownTxt.enabled = false;
        }
    }


    void ResetAll()
    {
        IsCD = false;
        CountTime = 0;
        StartTime = 0;
        OneCount = 0;
        CountText = 0;
        Speed = 0;
        Rate = 0;
    }

    /// <summary>
    /// 每次使用cd前初始化，将cdImage显示为满
    /// </summary>
    public void ResetCoverImage()
    {
        // This sets the fill to full whatever mIsAdd is.
        CoverImage.fillAmount = 1;
    }



    protected override void UpdateCallback()
    {
        //正在cd的时候才处理cd图片和cd时间
        if (IsCD == false)
        {
            return;
        }

        if (Time.time - StartTime < CountTime)
        {
            // Speed is 1/time, so Rate climbs to about 1 over the whole cooldown. With a time of
            // 4, Speed is 0.25, and after 2 seconds Rate is 0.5, so the fill is 0.5 in either
            // direction.
            Rate += (Time.deltaTime * Speed);

            if(mIsAdd)
                CoverImage.fillAmount = Rate;
            else
                CoverImage.fillAmount = 1 - Rate;

        }
        else
        {
            if (CountDownTxt != null)
            {
                CountDownTxt.enabled = false;
            }

            IsCD = false;
            CDButton.interactable = true; //恢复按钮可点击状态（已经设置到这个时间按钮不能点击）

            if (OnCDEnd != null)
            {
                OnCDEnd();
            }
        }

        // The text ticks once per second of game time: with a time of 4 it shows 4, then 3, 2, 1.
        if (CountDownTxt != null && Time.time - OneCount >= 1)
        {
            CountText--;
            CountDownTxt.text = CountText.ToString();
            OneCount = Time.time;
        }

    }


    /// <summary>
    /// 设置cd计数信息
    /// </summary>
    /// <param name="time">cd计数时间</param>
    public void SetCountInfo(float time)
    {
        // A zero time is ignored, which also keeps Speed from dividing by zero.
        if (time == 0)
        {
            return;
        }
        CountTime = time;//计数剩余时间

        // The value is truncated for display: a time of 2.7 shows 2.
        CountText = (int)time;//显示计数的时间

        Speed = 1 / time;

        Rate = 0;
        //计时器显示
        if (CountDownTxt != null)
        {
            CountDownTxt.text = CountText.ToString();
            CountDownTxt.enabled = true;
        }

        CDButton.interactable = false;  //按钮不可点击了


        StartTime = Time.time;//开始cd的时间
        OneCount = Time.time;//一秒钟的计时
        IsCD = true;
    }
}
