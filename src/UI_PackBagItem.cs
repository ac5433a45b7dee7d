/*
 * Shows one inventory entry: name, icon, count and, for fortress keys, the distance from the main
 * role to the key's GPS point. For equipment with a non-zero attack value of the four listed
 * weapon kinds, it also shows a DPS figure and a sprite comparing that figure with the weapon in
 * the matching equipment-bar slot. SetData fills everything from the pack entry and whichever
 * table row applies. A click marks the entry chosen, opens the fitting detail window and fires the
 * two click callbacks around that work.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Table;

/// <summary>
/// 背包物品
/// </summary>
public class UI_PackBagItem : PMonoBase
{
    /// <summary>
    /// Optional list-level element that is told SetChosed(true) when this entry is clicked; a null
    /// value is allowed and skipped.
    /// </summary>
    public UI_PackBagElement mUIData;
    private Button mSelfBtn;
    private Text mNameText;
    private Text mNumText;
    private Image mItemImage;
    private Image mChosedImage;
    private Text mKeyDistanceTxt;
    private Text mAttributeUp;
    private GameObject mDifImage;
    /// <summary>
    /// This is the entry last passed to SetData. The click handler reads its type, so SetData must
    /// run before any click.
    /// </summary>
    private PackItem mPackData;
    /// <summary>
    /// Only one of this field and mEquipTbData is refreshed per SetData call, chosen by the tbId
    /// test.
    /// </summary>
    private Item mItemTbData;
    private Equip mEquipTbData;
    /// <summary>
    /// OnItemPreClk is invoked on click before this entry marks itself chosen. OnItemClk is invoked
    /// last, after the detail window is opened.
    /// </summary>
    public PAction OnItemPreClk;
    public PAction OnItemClk;
    public bool mIsUsing;
    protected override void AwakeCallback()
    {
        mSelfBtn = gameObject.GetComponent<Button>();
        mNameText = PGetChild(gameObject, "nametext").GetComponent<Text>();
        mNumText = PGetChild(gameObject, "shuliangtext").GetComponent<Text>();
        mItemImage = PGetChild(gameObject, "HeadPic").GetComponent<Image>();
        mChosedImage = PGetChild(gameObject, "xz_kuang").GetComponent<Image>();


        mSelfBtn.onClick.AddListener(OnSelfBtnClk);

        mAttributeUp = PGetChild(gameObject, "zhandoutext").GetComponent<Text>();
        mDifImage = PGetChild(gameObject, "fh_jiantou");
        mKeyDistanceTxt = PGetChild(gameObject, "julitext").GetComponent<Text>();

        // Every entry starts unselected; SetChoseShow and the click handler switch the frame to
        // ShowColor.
        mChosedImage.color = Global.HideColor;

    }

    public void SetData(PackItem data, Item itemdata, Equip equipdata)
    {
        mPackData = data;
        if (data.type == ItemBagType.FortressKey)
        {
            // Global.mSb is a shared builder, so it is cleared before use. The distance is
            // straight-line, in game space, and truncated by the int cast, so 12.9 shows as 12.
            Global.mSb.Length = 0;
            Global.mSb.Append("距离:");
            float mdistance = (MainRole.GetIns.transform.position - Common.GamePosOfGps(data.latitude, data.longitude)).magnitude;
            Global.mSb.Append(((int)mdistance).ToString());
            Global.mSb.Append("m");
            mKeyDistanceTxt.text = Global.mSb.ToString();
        }
        else
        {
            // Other kinds get an empty label, so no distance shows for them.
            mKeyDistanceTxt.text = string.Empty;
        }
        // Ids above 1000000 are read from equipdata and all others from itemdata; the other
        // argument is ignored.
        if (data.tbId > 1000000)
        {
            mEquipTbData = equipdata;
            mNameText.text = mEquipTbData.Name;
            mItemImage.sprite = SpriteIconManger.GetIns.GetSprite(mEquipTbData.Icon);
            // A zero AttackValue, or a type outside the four weapon kinds below, hides both the
            // DPS text and the comparison sprite.
            if (mEquipTbData.AttackValue != 0)
            {
                mAttributeUp.gameObject.GSetActive(true);
                mDifImage.GSetActive(true);
                if (mEquipTbData.Type == ETableEquipKind.CopyMainWeapon)
                {//主手武器
                    // The equipment-bar slot is 0 here and for ARRemoteMain, 1 for
                    // ARRemoteSecondary and 2 for ARCloseWeapon. The sign of difDPS picks one of
                    // three sprites; for example, a new DPS of 59 against an equipped 50 gives the
                    // positive-case sprite.
                    int dps= OperationWeaponDPS(mEquipTbData, 0);//要佩戴的主手武器攻击力
                    int difDPS =dps - EquippedWeaponDPS(0);//要佩戴武器是否比已经佩戴主怨武器更加厉害
                    mAttributeUp.text = dps.ToString();
                    if (difDPS > 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_shang");
                    }
                    else if (difDPS < 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_xia");
                    }
                    else if (difDPS == 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_deng");
                    }
                }
                else if (mEquipTbData.Type == ETableEquipKind.ARRemoteMain)
                {//ar远程主手武器
                    int dps= OperationWeaponDPS(mEquipTbData, 0);
                    int difDPS = dps - EquippedWeaponDPS(0);
                    mAttributeUp.text =dps.ToString();
                    if (difDPS > 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_shang");
                    }
                    else if (difDPS < 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_xia");
                    }
                    else if (difDPS== 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_deng");
                    }
                }
                else if (mEquipTbData.Type == ETableEquipKind.ARRemoteSecondary)
                {//副手远程武器
                    int dps= OperationWeaponDPS(mEquipTbData, 1);
                    int difDPS = dps - EquippedWeaponDPS(1);
                    mAttributeUp.text = dps.ToString();
                    if (difDPS > 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_shang");
                    }
                    else if (difDPS < 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_xia");
                    }
                    else if (difDPS == 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_deng");
                    }
                }
                else if (mEquipTbData.Type == ETableEquipKind.ARCloseWeapon)
                {//锐器

                    int dps =  OperationWeaponDPS(mEquipTbData, 2);
                    int difDPS = dps - EquippedWeaponDPS(2);
                    mAttributeUp.text =dps.ToString();
                    if (difDPS > 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_shang");
                    }
                    else if (difDPS < 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_xia");
                    }
                    else if (difDPS== 0)
                    {
                        mDifImage.GetComponent<Image>().sprite = SpriteIconManger.GetIns.GetSprite("sprite__bb_fh_deng");
                    }
                }
                else
                {
                    mAttributeUp.gameObject.GSetActive(false);
                    mDifImage.GSetActive(false);
                }
            }
            else
            {
                mAttributeUp.gameObject.GSetActive(false);
                mDifImage.GSetActive(false);
            }
        }
        else
        {
            mItemTbData = itemdata;
            mNameText.text = mItemTbData.Name;
            // Keys keep the table icon but display the pack entry's fortressName instead of the
            // table name. This check uses the table kind, while the distance label uses the pack
            // entry's type.
            if(mItemTbData.Kind==ETableItemKind.FortressKey)
            {
                mNameText.text = mPackData.fortressName.ToString();
            }
            mItemImage.sprite = SpriteIconManger.GetIns.GetSprite(mItemTbData.Icon);
            // Plain items never show the DPS text or the comparison sprite.
            mAttributeUp.gameObject.GSetActive(false);
            mDifImage.GSetActive(false);
        }
        // For example, num 3 shows as x3.
        mNumText.text = "x" + data.num.ToString();
    }
    //计算武器的dps
    private int OperationWeaponDPS(Equip equipValue,int index)
    {
        if (equipValue != null)
        {
            float attackValue = equipValue.AttackValue;
            var criticalRate = equipValue.CriticalRate / 100.0f;
            var criticalDamage = equipValue.CriticalDamage / 100.0f;
            var accuracy = equipValue.Accuracy / 100.0f;
            float attackSpeed = equipValue.AttackSpeed;
            var dps = attackValue * (criticalRate * (1 + criticalDamage) + (1 - criticalRate)) * (
                          (1 + accuracy) / 2) / attackSpeed;
            return (int) Mathf.Round(dps);
        }
        return 0;
    }
    /// <summary>
    /// Takes the equipmentId from the player's arEquipmentBar at index, looks it up through
    /// EquipManager and rates it with the same formula, so the new and equipped values are
    /// comparable. A null Equip rates as 0.
    /// </summary>
    private int EquippedWeaponDPS(int index)
    {
        var itemdata =
            Singleton<EquipManager>.Instance.GetItem(
                PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[index].equipmentId);
        return OperationWeaponDPS(itemdata, index);
    }

    /// <summary>
    /// 取消选择状态的显示
    /// </summary>
    public void ResetChoseShow()
    {
        mChosedImage.color = Global.HideColor;
    }

    /// <summary>
    /// 选择状态的显示
    /// </summary>
    public void SetChoseShow()
    {
        mChosedImage.color = Global.ShowColor;
    }

    /// <summary>
    /// Steps run in order: sound, pre-click callback, chosen state and frame, detail window,
    /// post-click callback. Because the frame is set after OnItemPreClk, this entry ends up
    /// highlighted whatever that handler did.
    /// </summary>
    private void OnSelfBtnClk()
    {
        SoundCtrl.GetIns.PlayAudio("sound__yx_button", false, false);
        if (OnItemPreClk != null)
            OnItemPreClk();
        if (mUIData != null)
        {
            mUIData.SetChosed(true);
        }
        mChosedImage.color = Global.ShowColor;
        if (mPackData.type == ItemBagType.FortressKey)//要塞钥匙类型
        {
            // mPackData is assigned before OpenUI and ToCheak so both act on this entry.
            PUISingleTon<UI_FortressKeyDetail>.GetIns.mPackData = mPackData;
            PUISingleTon<UI_FortressKeyDetail>.GetIns.OpenUI();
            PUISingleTon<UI_FortressKeyDetail>.GetIns.ToCheak();
        }
        else
        {
            // Every non-key entry goes to UI_ItemDetail, which gets the entry through SetDate with
            // true before it opens.
            PUISingleTon<UI_ItemDetail>.GetIns.SetDate(mPackData, true);
            PUISingleTon<UI_ItemDetail>.GetIns.OpenUI();
        }
        if (OnItemClk != null)
            OnItemClk();
    }
}
