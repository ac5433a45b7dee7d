/*
 * Row view for one equipment item in the chooser. SetData fills the name, count, description and
 * icon from the pack entry and the equipment table, and can take a count that replaces the pack
 * count. A click toggles selection, and the selected row is stored in the shared
 * DATA_TerminalInfo.mChosedEquipItem so that one row is selected at a time. A selected row is
 * raised 20 units and tinted, and ResetPosition undoes that.
 */
using UnityEngine.UI;
using UnityEngine;
using Table;

/// <summary>
/// 装备选择器 UI Item类
/// </summary>
public class UI_EquipChoseItem : PUIBase
{
    public UI_EquipChoseElement mUIData;
    public bool mIsUsing;
    private bool mIsCanMulChose;
    private Button mSelfBtn;           
    private RectTransform mRect;
    private float mInitHeight;
    private Text mName;
    private Text mNum;
    private Text mExplain;
    private Image mIcon;
    private Image mSelfImage;

    public PackItem mItemInfo;
    public Equip mEquipTbInfo;
    public float mWight = 166f;
    Color mDefaultColor;
    protected override void AwakeCallback()
    {
        mRect = gameObject.GetComponent<RectTransform>();
        mSelfImage = gameObject.GetComponent<Image>();
        mInitHeight = mRect.localPosition.y;
        // Width is read from the RectTransform, replacing the 166 set at the field.
        mWight = mRect.sizeDelta.x;
        // The starting tint is stored so that deselecting can restore it.
        mDefaultColor = mSelfImage.color;
        FindObj();
    }

    void FindObj()
    {
        mSelfBtn = gameObject.GetComponent<Button>();
        mSelfBtn.onClick.AddListener(OnSelfBtnClk);
        mName = PGetChild(gameObject,"Text").GetComponent<Text>();
        mNum = PGetChild(gameObject,"Text01").GetComponent<Text>();
        mExplain = PGetChild(gameObject,"Text02").GetComponent<Text>();
        mIcon = PGetChild(gameObject,"icon").GetComponent<Image>();
    }

    public void SetData(PackItem iteminfo,int num = -1,bool isCanMul = true)
    {
        mIsCanMulChose = isCanMul;
        mItemInfo = iteminfo;
        // The pack entry's tbId selects the equipment table row that the name, description and
        // icon come from.
        mEquipTbInfo = Singleton<EquipManager>.Instance.GetItem((int)iteminfo.tbId);

        mName.text = mEquipTbInfo.Name;
        Global.mSb.Length = 0;
        Global.mSb.Append(mEquipTbInfo.Level.ToString());
        Global.mSb.Append("級");
        // num -1 means no override, so the pack count is shown.
        if(num == -1)
            mNum.text = mItemInfo.num.ToString();
        else
        {
            mNum.text = num.ToString();
        }
        
        string _des = Global.DivideDescription(mEquipTbInfo.Description);

        mExplain.text = _des;
        //load Icon
        mIcon.sprite = PCompSingleTon<SpriteIconManger>.GetIns.GetSprite(mEquipTbInfo.Icon);
    }
    

    public void OnSelfBtnClk()
    {
        // Clicking the selected row deselects it. Clicking another row moves the selection,
        // lowering and restoring the old row first. Clicking with nothing selected selects this
        // row. Every case moves a row by exactly 20 units, so raises and lowers stay paired.
        if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem == this)
        {            
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem = null;
            gameObject.transform.localPosition -= Vector3.up * 20;
            mSelfImage.color = mDefaultColor;
        }
        else if(PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem != null)
        {
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.
                gameObject.transform.localPosition -= Vector3.up * 20;
            // The previous row's color is restored with this row's mDefaultColor, so rows are
            // expected to share one default tint.
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem.mSelfImage.color = mDefaultColor;
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem = this;
            gameObject.transform.localPosition += Vector3.up * 20;
            mSelfImage.color = Global.CampChannelGreenColor;
        }
        else if (PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem == null)
        {
            PCompSingleTon<SoundCtrl>.GetIns.PlayAudio("sound__yx_button");
            PCompSingleTon<DATA_TerminalInfo>.GetIns.mChosedEquipItem = this;
            gameObject.transform.localPosition += Vector3.up * 20;
            mSelfImage.color = Global.CampChannelGreenColor;
        }
    }

    public void ResetPosition()
    {
        // Lowers by 20 and restores the tint without clearing mChosedEquipItem. Call it only on a
        // row that is currently raised, or the row ends up 20 units too low.
        gameObject.transform.localPosition -= Vector3.up * 20;
        mSelfImage.color = mDefaultColor;
    }
}
