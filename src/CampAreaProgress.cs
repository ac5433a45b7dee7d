/*
 * Animates a two-sided bar that splits the display between a blue and a green camp in proportion
 * to the areas each holds. RefreshCampAreaProgressBar sets misArea when the counts in
 * DATA_PlayerInfo differ from the recorded pair, and UpdateCallback then steps both fill amounts
 * each frame through AreaProgressBarShow until both arrive at their targets. The first arrival
 * places the divider line, writes the percentage texts and shows the number backgrounds, and from
 * then on the divider follows the green fill. After more than five seconds with the main bars
 * idle, a background pair replays the same fill from zero at a faster rate.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class CampAreaProgress : PMonoBase
{

    /// <summary>
    /// Stays true until the first main animation arrives; until then the divider, the percent texts
    /// and the number backgrounds are not set up, and no background sweep can start.
    /// </summary>
    private bool misFirstArea = true;

    private Text mCampBlueAreaNumTxt;
    private Text mCampGreenAreaNumTxt;
    private GameObject mCampBlueAreaNumBgGO;
    private GameObject mCampGreenAreaNumBgGO;

    /// <summary>
    /// Replaces the speed argument of AreaProgressBarShow, for the main and the background bars
    /// alike, while the test flag on UI_MainUI is set or CampAreaJs is non-zero.
    /// </summary>
    private float mCampAreaProgressSpeed = 2;          //托管 加快进度

    /// <summary>
    /// Start at -1, so RefreshCampAreaProgressBar sees a change on its first call whenever the
    /// player data holds non-negative counts.
    /// </summary>
    public int mLastCampBlueAreaNum = -1;
    public int mLastCampGreenAreaNum = -1;
    /// <summary>
    /// Time.time at which the last background sweep began; the next needs more than five seconds
    /// after it. Starting at zero lets the first sweep begin right after the first main arrival
    /// once five seconds of game time have passed.
    /// </summary>
    private float mReNextPlayCABgTime = 0f;
    /// <summary>
    /// True while a background sweep runs; it is cleared only after the background bars arrive and
    /// their idle animations start.
    /// </summary>
    private bool misPlayCABg = false;
    /// <summary>
    /// Cleared when the background bars reach their targets, which is what makes the CABgProgress
    /// branch switch to the idle animations.
    /// </summary>
    private bool misAreaBg = false;
    public bool misSendMsg = false;

    /// <summary>
    /// True while the main bars move toward their targets; set by RefreshCampAreaProgressBar and
    /// cleared through SetCampBoolStateByType.
    /// </summary>
    private bool misArea = false;
    /// <summary>
    /// Arrival flags for the general case: each is set when its bar snaps to its target, stops
    /// further stepping of that bar, and both of a pair are reset together once both have arrived.
    /// </summary>
    private bool misAreaGreen = false;
    private bool misAreaBlue = false;
    /// <summary>
    /// Same role as the pair above, for the background bars.
    /// </summary>
    private bool misAreaGreenBg = false;
    private bool misAreaBlueBg = false;
    private float mAreaTimekeeping = 0;//计时

    /// <summary>
    /// Counts the bars animate toward; AreaProgressBarShow copies them from DATA_PlayerInfo each
    /// frame unless the test flag or CampAreaJs is active, in which case they keep whatever was
    /// assigned to these public fields.
    /// </summary>
    public int mCampBlueAreaNum = 0;               //蓝色阵营占领区域数
    private int mCampBlueAreaNumShow = 0;          //暂时显示的蓝色阵营占领区域数  作为规定的输入参数
    public int mCampGreenAreaNum = 0;              //绿色阵营占领区域数
    private int mCampGreenAreaNumShow = 0;         //暂时显示的绿色阵营占领区域数  作为规定的输入参数

    /// <summary>
    /// Start at an even split. CampAreaPercentChange uses them as the baseline for the floating
    /// gain text, and both it and SetCampAreaPrecentText overwrite them.
    /// </summary>
    public float mLastCABluePercentNum = 50;        //当前蓝阵营占有率
    public float mLastCAGreenPercentNum = 50;        //当前绿阵营占有率

    private GameObject mCampParent = null;            // 阵营区域比拼父物体
    private Transform mSeparateLine = null;           // 阵营区域比拼中间分割线Transform
    private RectTransform mCampBlueAreaRect;          // 阵营区域比拼下蓝色阵营RectTransform组件
    private RectTransform mCampGreenAreaRect;         // 阵营区域比拼上绿色阵营RectTransform组件
    private Animator mCampBlueAreaAnim;               // 阵营区域比拼下蓝色阵营Animator组件
    private Animator mCampGreenAreaAnim;              // 阵营区域比拼上绿色阵营Animator组件
    private Animator mCampBlueAreaBgAnim;             // 阵营区域比拼下蓝色阵营背景Animator组件
    private Animator mCampGreenAreaBgAnim;            // 阵营区域比拼上绿色阵营背景Animator组件
    private Image mCampBlueAreaImage = null;          // 阵营区域比拼下蓝色阵营Image组件
    private Image mCampGreenAreaImage = null;         // 阵营区域比拼上绿色阵营Image组件
    private Image mCampBlueAreaBgImage = null;        // 阵营区域比拼下蓝色阵营背景Image组件
    private Image mCampGreenAreaBgImage = null;       // 阵营区域比拼上绿色阵营背景Image组件
    private Image mTempCAImage;
    private string lvStr = string.Empty;
    private string lanStr = string.Empty;
    private string speedStr = string.Empty;

    // Test
    private int CampAreaJs = 0;

    /// <summary>
    /// Keeps each bar's fill between 0.02 and 0.98, both when one camp holds every area and when a
    /// share is very small, so the losing side keeps a thin visible strip.
    /// </summary>
    private float mEdgeValue = 0.02f;   // 当上下边界值相同时(即某阵营占领区域为0)的边界值位移变动常量

    /// <summary>
    /// Looks up the bars, their backgrounds, the texts and the number backgrounds by child name.
    /// InitCampAreaRect has to come after the image, animator and divider lookups because it writes
    /// to them.
    /// </summary>
    protected override void AwakeCallback()
    {
        mCampParent = gameObject;
        mSeparateLine = PGetChild(mCampParent, "tiao", true).transform;
        mCampBlueAreaRect = PGetChild(mCampParent, "lan_tiao", true).GetComponent<RectTransform>();
        mCampGreenAreaRect = PGetChild(mCampParent, "lv_tiao", true).GetComponent<RectTransform>();
        mCampBlueAreaAnim = PGetChild(mCampParent, "lan_tiao", true).GetComponent<Animator>();
        mCampGreenAreaAnim = PGetChild(mCampParent, "lv_tiao", true).GetComponent<Animator>();
        mCampBlueAreaImage = PGetChild(mCampParent, "lan_tiao", true).GetComponent<Image>();
        mCampGreenAreaImage = PGetChild(mCampParent, "lv_tiao", true).GetComponent<Image>();
        mCampBlueAreaBgImage = PGetChild(mCampBlueAreaImage.gameObject, "lan_tiao02", true).GetComponent<Image>();
        mCampGreenAreaBgImage = PGetChild(mCampGreenAreaImage.gameObject, "lv_tiao01", true).GetComponent<Image>();
        mCampBlueAreaBgAnim = mCampBlueAreaBgImage.gameObject.GetComponent<Animator>();
        mCampGreenAreaBgAnim = mCampGreenAreaBgImage.gameObject.GetComponent<Animator>();
        InitCampAreaRect();
        mCampGreenAreaNumTxt = PGetChild(mCampParent, "lv_shuzhi", true).GetComponent<Text>();
        mCampBlueAreaNumTxt = PGetChild(mCampParent, "lan_shuzhi", true).GetComponent<Text>();
        mCampGreenAreaNumBgGO = PGetChild(mCampParent, "bfb01", true);
        mCampBlueAreaNumBgGO = PGetChild(mCampParent, "bfb02", true);
        // The number backgrounds stay hidden until SetCampAreaNumBg shows them at the first main
        // arrival.
        mCampGreenAreaNumBgGO.SetActive(false);
        mCampBlueAreaNumBgGO.SetActive(false);
    }

    /// <summary>
    /// Runs the main animation while misArea is set, does the one-time setup on the frame it first
    /// arrives, and starts a background sweep at most once every five seconds while the main bars
    /// are idle.
    /// </summary>
    protected override void UpdateCallback()
    {
        // 区域比占领阵营区域进度条显示
        if (misArea)
        {
            AreaProgressBarShow(mCampBlueAreaImage, mCampGreenAreaImage, ECampAreaProgress.CAProgress, 2f);
            // AreaProgressBarShow can clear misArea during the call, so this check catches the
            // very frame on which the first run ends.
            if (!misArea && misFirstArea)
            {
                SetCampAreaSeparateLinePos();
                SetCampAreaPrecentText();
                SetCampAreaNumBg();
                misFirstArea = false;
                // Once this counter is non-zero, every later AreaProgressBarShow call uses
                // mCampAreaProgressSpeed and stops reading counts from DATA_PlayerInfo, even if
                // the test flag is turned off again.
                if (PUISingleTon<UI_MainUI>.GetIns.misTestCampArea)
                {
                    CampAreaJs++;
                }
            }
        }
        // 区域比占领阵营背景条显示
        if (!misPlayCABg && !misArea && !misFirstArea && Time.time - mReNextPlayCABgTime > 5)
        {
            misPlayCABg = true;
            misAreaBg = true;
            InitCampAreaBg();
            mReNextPlayCABgTime = Time.time;
        }
        if (misPlayCABg && misAreaBg)
        {
            AreaProgressBarShow(mCampBlueAreaBgImage, mCampGreenAreaBgImage, ECampAreaProgress.CABgProgress, 0.5f);
        }
    }

    /// <summary>
    /// Sets misSendMsg and asks SceneCtrl for fresh camp area data over HTTP; it does not move the
    /// bars itself.
    /// </summary>
    public void OnRefreshCampAreaProgressBar()
    {
        misSendMsg = true;
        PCompSingleTon<SceneCtrl>.GetIns.SendHttpReqGetCampAreaMsg();
    }

    /// <summary>
    /// 初始化阵营区域
    /// </summary>
    private void InitCampAreaRect()
    {
        mCampBlueAreaImage.fillAmount = 0;
        mCampGreenAreaImage.fillAmount = 0;
        InitCampAreaBg();
        // The divider stays hidden until SetCampAreaSeparateLinePos places and shows it at the
        // first arrival.
        mSeparateLine.gameObject.SetActive(false);
    }

    /// <summary>
    /// 初始化阵营区域背景
    /// </summary>
    private void InitCampAreaBg()
    {
        // Also run at the start of every background sweep, so the background bars grow again from
        // empty.
        mCampBlueAreaBgImage.fillAmount = 0;
        mCampGreenAreaBgImage.fillAmount = 0;
        mCampBlueAreaBgAnim.Play("lan_tiao02_born");
        mCampGreenAreaBgAnim.Play("lv_tiao01_born");
    }

    /// <summary>
    /// 刷新阵营区域百分比实现动画
    /// </summary>
    public void RefreshCampAreaProgressBar()
    {
        // With any count changed the main animation starts; the first change only consumes
        // Global.misFirstCAPercentEff, and later ones also show the floating gain.
        if (mLastCampBlueAreaNum != PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum || mLastCampGreenAreaNum != PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum)
        {
            misArea = true;

            if (Global.misFirstCAPercentEff)      // 加载进入主界面时阵营百分比不显示相加数字特效
            {
                Global.misFirstCAPercentEff = false;
            }
            else
            {
                CampAreaPercentChange();
            }
        }
    }

    /// <summary>
    /// Finds whose share rose and spawns a floating "+x.x" text next to that camp's number.
    /// Example: last 50/50, now 3 green and 1 blue give 75 and 25, so green is picked and the text
    /// reads "+25.0".
    /// </summary>
    public void CampAreaPercentChange()
    {

        // A total of zero returns here, before the percentages divide by that total.
        if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum == 0)
            return;

        ECampType mCampType = ECampType.CampNone;
        float mPercentNum = 0;
        float mLastGreen = mLastCAGreenPercentNum;
        float mLastBlue = mLastCABluePercentNum;
        float nowGreenAreaPercent = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum * 1.0f / (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum) * 100;
        float nowBlueAreaPercent = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum * 1.0f / (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum) * 100;

        // The new shares become the baseline before any comparison, so a change is reported once
        // even when the parent is inactive and no text is spawned.
        mLastCAGreenPercentNum = nowGreenAreaPercent;
        mLastCABluePercentNum = nowBlueAreaPercent;

        // Nothing is shown unless both shares changed. Green is picked whenever its share rose and
        // blue only otherwise; the amount shown is the absolute change.
        if (mLastGreen != nowGreenAreaPercent && mLastBlue != nowBlueAreaPercent)
        {
            bool isGreenUp = mLastGreen > nowGreenAreaPercent ? false : true;
            bool isBlueUp = mLastBlue > nowBlueAreaPercent ? false : true;

            if (isGreenUp == true)
            {
                mCampType = ECampType.CampGreen;
                mPercentNum = (mLastGreen - nowGreenAreaPercent) > 0 ? mLastGreen - nowGreenAreaPercent : -(mLastGreen - nowGreenAreaPercent);
            }
            else if (isBlueUp == true)
            {
                mCampType = ECampType.CampBlue;
                mPercentNum = (mLastBlue - nowBlueAreaPercent) > 0 ? mLastBlue - nowBlueAreaPercent : -(mLastBlue - nowBlueAreaPercent);
            }
            // Cleared for every handled share change, whether or not the text appears.
            PCompSingleTon<DATA_SceneData>.GetIns.misSelfArea = false;
            // The text is created only while the root is active; the blue one is turned 180
            // degrees about Y, and both sit at half scale on the origin of their number
            // background.
            if (mCampParent.activeSelf)
            {
                GameObject mResCampEffGo = PResMgr.GetObj("uiwidget__zy_jianzhu_text");
                UpTxtTip mTextPlayCompUpTxtTip = mResCampEffGo.AddComponent<UpTxtTip>();
                switch (mCampType)
                {
                    case ECampType.CampBlue:
                        mResCampEffGo.transform.SetParent(mCampBlueAreaNumBgGO.transform);
                        mTextPlayCompUpTxtTip.mTipTxtColor = Global.CampChannelBlueColor;
                        mResCampEffGo.transform.localEulerAngles = new Vector3(0, 180, 0);
                        break;
                    case ECampType.CampGreen:
                        mResCampEffGo.transform.SetParent(mCampGreenAreaNumBgGO.transform);
                        mTextPlayCompUpTxtTip.mTipTxtColor = Global.CampChannelGreenColor;
                        mResCampEffGo.transform.localEulerAngles = Vector3.zero;
                        break;
                }
                mResCampEffGo.transform.localScale = Vector3.one * 0.5f;
                mResCampEffGo.transform.localPosition = Vector3.zero;
                mTextPlayCompUpTxtTip.SetTextToShow("+" + mPercentNum.ToString("f1"));
                mTextPlayCompUpTxtTip.mUpOrDown = -1;
            }
        }
    }

    /// <summary>
    /// 阵营区域比拼进度条显示
    /// </summary>
    /// <param name="blueImage"></param>
    /// <param name="greenImage"></param>
    /// <param name="type"></param>
    /// <param name="speed"></param>
    private void AreaProgressBarShow(Image blueImage, Image greenImage, ECampAreaProgress type, float speed = 2)
    {
        // Moves one pair of fills a frame's worth toward their targets for either the main or the
        // background pair, with type choosing which flags clear on arrival. Speed divides
        // Time.deltaTime, so a larger value means slower movement.
        if (PUISingleTon<UI_MainUI>.GetIns.misTestCampArea || CampAreaJs != 0)
        {
            speed = mCampAreaProgressSpeed;
        }
        else
        {
            mCampBlueAreaNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum;
            mCampGreenAreaNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum;
        }

        // Both bars drift toward half at 0.5/speed per second and snap once within 0.02; e.g. a
        // fill of 0 at speed 2 moves 0.25 per second and snaps at 0.48 after about 1.9 seconds.
        // Arrival is judged from the blue bar alone.
        if (mCampGreenAreaNum + mCampBlueAreaNum == 0)        // 如果两个阵营区域数都为0，下蓝色阵营进度条与上绿色阵营进度条机会走马灯动画同时同比例增加和减少
        {
            float mUpDownGreenFillAmountDiff = (greenImage.fillAmount - 0.5f) > 0 ? (greenImage.fillAmount - 0.5f) : -(greenImage.fillAmount - 0.5f);
            float mUpDownBlueFillAmountDiff = (blueImage.fillAmount - 0.5f) > 0 ? (blueImage.fillAmount - 0.5f) : -(blueImage.fillAmount - 0.5f);

            if (mUpDownGreenFillAmountDiff <= 0.020f)
            {
                greenImage.fillAmount = 0.5f;
            }
            if (greenImage.fillAmount < 0.5f)
            {
                greenImage.fillAmount += 0.5f * (Time.deltaTime / speed);
            }
            else if (greenImage.fillAmount > 0.5f)
            {
                greenImage.fillAmount -= 0.5f * (Time.deltaTime / speed);
            }
            if (mUpDownBlueFillAmountDiff <= 0.020f)
            {
                blueImage.fillAmount = 0.5f;
                SetCampBoolStateByType(type);
            }
            if (blueImage.fillAmount < 0.5f)
            {
                blueImage.fillAmount += 0.5f * (Time.deltaTime / speed);
            }
            else if (blueImage.fillAmount > 0.5f)
            {
                blueImage.fillAmount -= 0.5f * (Time.deltaTime / speed);
            }
        }
        else if (mCampGreenAreaNum == 0 && mCampBlueAreaNum != 0)            // 当阵营1(绿色阵营)占领区域数为0，阵营2(蓝色阵营)占领区域大于0时或者阵营1(绿色阵营)占领区域数不为0，阵营2(蓝色阵营)占领区域等于0时，阵营区域比拼如下：
        {
            // Green shrinks and blue grows at 1/speed per second; green is held at 0.02, and the
            // run ends only when green sits at that floor and blue has reached 0.98, where blue is
            // clamped in case its last step overshot.
            if (greenImage.fillAmount <= mEdgeValue)
            {
                greenImage.fillAmount = mEdgeValue;
            }
            else
            {
                greenImage.fillAmount -= Time.deltaTime / speed;
            }
            if (blueImage.fillAmount < 1 - mEdgeValue)
            {
                blueImage.fillAmount += Time.deltaTime / speed;
            }
            else
            {
                if (greenImage.fillAmount <= 0 + mEdgeValue && blueImage.fillAmount >= 1 - mEdgeValue)
                {
                    blueImage.fillAmount = 1 - mEdgeValue;
                    SetCampBoolStateByType(type);
                }
            }
        }
        else if (mCampGreenAreaNum != 0 && mCampBlueAreaNum == 0)
        {
            // Mirror of the branch above with the colours swapped.
            if (blueImage.fillAmount <= mEdgeValue)
            {
                blueImage.fillAmount = mEdgeValue;
            }
            else
            {
                blueImage.fillAmount -= Time.deltaTime / speed;
            }
            if (greenImage.fillAmount < 1 - mEdgeValue)
            {
                greenImage.fillAmount += Time.deltaTime / speed;
            }
            else
            {
                if (blueImage.fillAmount <= 0 + mEdgeValue && greenImage.fillAmount >= 1 - mEdgeValue)
                {
                    greenImage.fillAmount = 1 - mEdgeValue;
                    SetCampBoolStateByType(type);
                }
            }
        }
        else
        {
            // Each bar aims at its camp's share clamped to 0.02 to 0.98 and snaps when within
            // 0.02. Growing moves at its own share/speed per second, shrinking at the other camp's
            // share/speed. Example: 3 green and 1 blue at speed 2 raise green from 0.5 at 0.375
            // per second, snapping to 0.75 after about 0.6 seconds, while blue falls at the same
            // rate to 0.25.
            if (!misAreaGreen)
            {
                mGreenUpdateValue = (float)mCampGreenAreaNum / (mCampGreenAreaNum + mCampBlueAreaNum);
                if (mGreenUpdateValue >= 1 - mEdgeValue)
                {
                    mGreenUpdateValue = 1 - mEdgeValue;
                }
                else if (mGreenUpdateValue <= mEdgeValue)
                {
                    mGreenUpdateValue = mEdgeValue;
                }
                float mUpGreenFillAmountDiff = (greenImage.fillAmount - mGreenUpdateValue) > 0 ? (greenImage.fillAmount - mGreenUpdateValue) : -(greenImage.fillAmount - mGreenUpdateValue);
                if (mUpGreenFillAmountDiff <= 0.020f)
                {
                    greenImage.fillAmount = mGreenUpdateValue;
                    SetIsAreaOrBgByType(type, false);
                }
                else if (greenImage.fillAmount < mGreenUpdateValue)
                {
                    greenImage.fillAmount += (mGreenUpdateValue * Time.deltaTime) / speed;

                }
                else if (greenImage.fillAmount > mGreenUpdateValue)
                {
                    greenImage.fillAmount -= (mCampBlueAreaNum * Time.deltaTime / (mCampGreenAreaNum + mCampBlueAreaNum)) / speed;
                }
            }
            if (!misAreaBlue)
            {
                mBlueUpdateValue = (float)mCampBlueAreaNum / (mCampGreenAreaNum + mCampBlueAreaNum);
                if (mBlueUpdateValue >= 1 - mEdgeValue)
                {
                    mBlueUpdateValue = 1 - mEdgeValue;
                }
                else if (mBlueUpdateValue <= mEdgeValue)
                {
                    mBlueUpdateValue = mEdgeValue;
                }
                float mDownBlueFillAmountDiff = (blueImage.fillAmount - mBlueUpdateValue) > 0 ? (blueImage.fillAmount - mBlueUpdateValue) : -(blueImage.fillAmount - mBlueUpdateValue);
                if (mDownBlueFillAmountDiff <= 0.020f)
                {
                    blueImage.fillAmount = mBlueUpdateValue;
                    SetIsAreaOrBgByType(type, true);
                }
                else if (blueImage.fillAmount < mBlueUpdateValue)
                {
                    blueImage.fillAmount += (mBlueUpdateValue * Time.deltaTime) / speed;

                }
                else if (blueImage.fillAmount > mBlueUpdateValue)
                {
                    blueImage.fillAmount -= (mCampGreenAreaNum * Time.deltaTime / (mCampGreenAreaNum + mCampBlueAreaNum)) / speed;
                }
            }
            // With both bars of a pair arrived the run ends, and that pair's arrival flags are
            // reset so the next run steps the bars again.
            if ((misAreaBlue && misAreaGreen) || (misAreaBlueBg && misAreaGreenBg))
            {
                SetCampBoolStateByType(type);
                SetIsAreaOrBgByType(type);
            }
        }

        // For the main bars, after the first run the text is refreshed on the frame the run ends
        // and the divider follows the green fill; for the background bars, the idle animations
        // start and misPlayCABg clears once misAreaBg is false, which allows the next sweep.
        switch (type)
        {
            case ECampAreaProgress.CAProgress:
                if (!misArea && !misFirstArea)
                {
                    SetCampAreaPrecentText();
                }
                if (!misFirstArea)
                {
                    if (mCampGreenAreaImage.fillAmount == 0.5f)
                    {
                        mSeparateLine.localPosition = new Vector2(0, mSeparateLine.localPosition.y);
                    }
                    else if (mCampGreenAreaImage.fillAmount > 0.5f)
                    {
                        // The divider moves 724 units per whole fill, centred at half: a green
                        // fill of 0.75 puts it at x = 181 and 0.25 at x = -181, with y kept.
                        mSeparateLine.localPosition = new Vector2((mCampGreenAreaImage.fillAmount - 0.5f) * 724f, mSeparateLine.localPosition.y);
                    }
                    else if (mCampGreenAreaImage.fillAmount < 0.5f)
                    {
                        mSeparateLine.localPosition = new Vector2((0.5f - mCampGreenAreaImage.fillAmount) * -724f, mSeparateLine.localPosition.y);
                    }
                }
                break;
            case ECampAreaProgress.CABgProgress:
                if (!misAreaBg)
                {
                    misPlayCABg = false;
                    mCampBlueAreaBgAnim.Play("lan_tiao02");
                    mCampGreenAreaBgAnim.Play("lv_tiao01");
                }
                break;
        }
    }

    /// <summary>
    /// 根据两个阵营区域数量设置中间分割线位置
    /// </summary>
    private void SetCampAreaSeparateLinePos()
    {
        // Same placement rule as in AreaProgressBarShow, applied once at the first arrival, after
        // which the line is made visible.
        float mCampAreaPosx = 0;
        if (mCampGreenAreaImage.fillAmount == 0.5f)
        {
            mCampAreaPosx = 0;
        }
        else if (mCampGreenAreaImage.fillAmount > 0.5f)
        {
            mCampAreaPosx = (mCampGreenAreaImage.fillAmount - 0.5f) * 724f;
        }
        else if (mCampGreenAreaImage.fillAmount < 0.5f)
        {
            mCampAreaPosx = (0.5f - mCampGreenAreaImage.fillAmount) * -724f;
        }
        mSeparateLine.localPosition = new Vector2(mCampAreaPosx, mSeparateLine.localPosition.y);
        mSeparateLine.gameObject.SetActive(true);
    }

    /// <summary>
    /// 设置阵营区域比拼区域数及其百分比
    /// </summary>
    private void SetCampAreaPrecentText()
    {
        // The case is chosen from the animated counts, but the general percentages are read again
        // from DATA_PlayerInfo. The single-camp and empty cases print whole numbers such as "50%"
        // or "100%"; otherwise one decimal is used, e.g. 1 green and 3 blue give "25.0%" and
        // "75.0%".
        if (mCampGreenAreaNum + mCampBlueAreaNum == 0)
        {
            mLastCABluePercentNum = 50;
            mLastCAGreenPercentNum = 50;
            mCampBlueAreaNumTxt.text = mLastCABluePercentNum + "%";
            mCampGreenAreaNumTxt.text = mLastCAGreenPercentNum + "%";
        }
        else if (mCampGreenAreaNum == 0 && mCampBlueAreaNum != 0)
        {
            mLastCABluePercentNum = 100;
            mLastCAGreenPercentNum = 0;
            mCampBlueAreaNumTxt.text = mLastCABluePercentNum + "%";
            mCampGreenAreaNumTxt.text = mLastCAGreenPercentNum + "%";
        }
        else if (mCampGreenAreaNum != 0 && mCampBlueAreaNum == 0)
        {
            mLastCABluePercentNum = 0;
            mLastCAGreenPercentNum = 100;
            mCampBlueAreaNumTxt.text = mLastCABluePercentNum + "%";
            mCampGreenAreaNumTxt.text = mLastCAGreenPercentNum + "%";
        }
        else
        {
            mLastCAGreenPercentNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum * 1.0f / (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum) * 100;
            mLastCABluePercentNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum * 1.0f / (PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampBlueAreaNum + PCompSingleTon<DATA_PlayerInfo>.GetIns.mCampGreenAreaNum) * 100;
            mCampBlueAreaNumTxt.text = mLastCABluePercentNum.ToString("f1") + "%";
            mCampGreenAreaNumTxt.text = mLastCAGreenPercentNum.ToString("f1") + "%";
        }

    }

    /// <summary>
    /// 设置阵营区域比拼区域数及其百分比Bg动态显示
    /// </summary>
    private void SetCampAreaNumBg()
    {
        // Called at the first arrival to reveal the number backgrounds hidden in AwakeCallback.
        mCampBlueAreaNumBgGO.SetActive(true);
        mCampGreenAreaNumBgGO.SetActive(true);
    }

    /// <summary>
    /// Clearing misArea stops the main animation in UpdateCallback; clearing misAreaBg triggers the
    /// idle switch in AreaProgressBarShow.
    /// </summary>
    private void SetCampBoolStateByType(ECampAreaProgress type)
    {
        switch (type)
        {
            case ECampAreaProgress.CAProgress:
                misArea = false;
                break;
            case ECampAreaProgress.CABgProgress:
                misAreaBg = false;
                break;
        }
    }

    /// <summary>
    /// Resets both arrival flags of the given pair at the end of a run.
    /// </summary>
    private void SetIsAreaOrBgByType(ECampAreaProgress type)
    {
        switch (type)
        {
            case ECampAreaProgress.CAProgress:
                misAreaBlue = false;
                misAreaGreen = false;
                break;
            case ECampAreaProgress.CABgProgress:
                misAreaBlueBg = false;
                misAreaGreenBg = false;
                break;
        }
    }

    /// <summary>
    /// Sets one arrival flag, with isBlue choosing the bar and type choosing the main or background
    /// set; the calls here rely on the default true.
    /// </summary>
    private void SetIsAreaOrBgByType(ECampAreaProgress type, bool isBlue, bool isValue = true)
    {
        switch (type)
        {
            case ECampAreaProgress.CAProgress:
                if (isBlue)
                    misAreaBlue = isValue;
                else
                    misAreaGreen = isValue;
                break;
            case ECampAreaProgress.CABgProgress:
                if (isBlue)
                    misAreaBlueBg = isValue;
                else
                    misAreaGreenBg = isValue;
                break;
        }
    }

    /// <summary>
    /// Targets of the general case, recomputed on every step while the bar is still moving.
    /// </summary>
    private float mBlueUpdateValue;
    private float mGreenUpdateValue;

}
