/*
 * Keeps the AR dungeon's battle state in one component singleton: enemy lists, the current target,
 * copy and brush table data, the equipment loadout, consumable counts and hit statistics.
 * AwakeCallback creates the lists. InitARWeaponData then rebuilds the loadout from the player's AR
 * equipment bar. BattleDataStart zeroes the counters before a fight, and BattleDataEnd turns the
 * accumulated hit and attack counts into mBattleHitRate.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;


/// <summary>
/// MyARView 副本数据相关的都放在这里 供本地使用 
/// </summary>
public class DATA_ARCopyinfo : PCompSingleTon<DATA_ARCopyinfo>
{
	public bool mIsLocalARCopy;
    public MonsterBase mMinDisEnemy;
	public BattleRoleBase mTargetMonster;			// 攻击目标

    public List<MonsterBase> mEnemyRoleClientList;   //服务器端副本怪物列表
    public List <MonsterBase> mEnemyLoadedlist;    //场景中显示和加载过的怪物的列表
	public stEntitiesBase mBattleNpc;						// BOSS血怪物形象id

    public Vector3 mBulletHolePos = Vector3.zero;                       // 子弹击中墙壁屏幕坐标，用于弹孔渲染

	public Vector3 mBattleCenterPos;						// 战斗中心位置
	public stBattleResult mBattleResult;					// 攻击行为结果
	public Copy mBattleCopyTbInfo;      //战斗副本值表信息
	public List<CopyBrush> mTableBrushInfoList;				// 当前战斗副本的刷怪波数文件

	public bool mIsBattleWin;												// 战斗胜利统计
	public long mArBattleFlag;								// 本次战斗累计20% 30% 40% ...的标志
	public bool mIsOutBattleRange;							// 离开战斗区域标志
	public float mOutStartTime;								// 离开战斗区域倒计时时间

	public bool mBattleDefend;								// 战斗自身防守统计

	public float mBattleMaxHitCount;						// 攻击方
	public float mBattleHitCount;
	public float mBattleAttackCount;
	public float mBattleHitRate;

	public float mBattleHurtAccum;							// 受护方

	public float mBattleKillCount;							// 攻伐值

	public int mBattleHurtRate = 1;						// 战斗伤害倍率, 用于怪物编辑器值
	public int mGradeCId;
	public int mGradeBId;
	public int mGradeAId;
	public int mGradeSId;

	public Equip mARCurWeaponData;

	public List<Equip> mAREquipTbData;

	public int mARHealNum;
	public int mARBuffNum;
	public int mARSpe1Num;
	public int mARSpe2Num;

	public Equip mUseSp02TbInfo;

	public bool mIsPreUseSp02;			// 开始写入是否时打开SP2的时候

    public BattleRoleBase mCurSelectedMonster;

    public Sp2Bullet mCurSp2Bullet;
    /// <summary>
    /// Runs on singleton creation and creates every list. InitARWeaponData calls Clear on
    /// mAREquipTbData, so it depends on this having run first.
    /// </summary>
    protected override void AwakeCallback()
	{
		mTableBrushInfoList = new List<CopyBrush>();
		mAREquipTbData = new List<Equip>();
        mBattleNpc = new stEntitiesBase();
        mEnemyRoleClientList = new List<MonsterBase>();
        mEnemyLoadedlist = new List<MonsterBase>();
    }

	public void InitARWeaponData()
	{
		mIsOutBattleRange = false;
		mOutStartTime = 0.0f;

		mAREquipTbData.Clear();
		// Each bar slot adds exactly one entry: the table item for a positive id, otherwise a
		// blank Equip. This keeps list index equal to bar slot index.
		for (int i = 0; i < PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar.Length; ++i)
		{
			if (PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId > 0)
			{
				mAREquipTbData.Add(Singleton<EquipManager>.Instance.GetItem(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId));
			}
			else
			{
				Equip item = new Equip();
				mAREquipTbData.Add(item);
			}

			//	特攻1
			if (i == 3)
			{
				mARSpe1Num = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId, 0);
			}
			//	特攻2
			if (i == 4)
			{
				mARSpe2Num = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId, 0);
			}
			//	治疗
			if (i == 5)
			{
				mARHealNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId, 0);
			}
			//	buff
			if (i == 6)
			{
				mARBuffNum = PCompSingleTon<DATA_PlayerInfo>.GetIns.GetPackItemNumByTid(PCompSingleTon<DATA_PlayerInfo>.GetIns.mTData.arEquipmentBar[i].equipmentId, 0);
			}
		}
	}

	public void BattleDataStart()
	{
		mIsBattleWin = false;

		mBattleMaxHitCount = 0f;						// 攻击方
		mBattleHitCount = 0f;
		mBattleAttackCount = 0f;
		mBattleHitRate = 0f;

		mBattleHurtAccum = 0f;							// 受护方

		mBattleKillCount = 0f;							// 攻伐值
	}

	public void BattleDataEnd()
	{
		// Guards the division, because with float operands 0/0 would give NaN instead of throwing.
		// For example, 30 hits over 40 attacks gives 0.75.
		if (mBattleAttackCount == 0)
		{
			mBattleHitRate = 0f;
		}
		else
		{
			mBattleHitRate = mBattleHitCount / mBattleAttackCount;
		}
	}

}
