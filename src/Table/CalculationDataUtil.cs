/*
 * Shared enums, plain data structs, two table interfaces and three delegate types for the rest of
 * the program; the file holds no logic and no state. Many enums pin explicit numbers, and several
 * give one value a second name. Some enums number the same names differently from each other, so a
 * cast between them does not carry the meaning across. The structs keep map entities, chat
 * messages, player, rank, battle and building data in public fields, which default to zero or null
 * until they are set.
 */
using System;
using UnityEngine;
using Table;

/// <summary>
/// Command codes are pinned explicitly and skip numbers (105, 106, 108, 112 to 199), so an integer
/// cast from an unlisted code gives a value with no name.
/// </summary>
public enum ERequestTypes
{
	EMoveCmd = 103,
	EAttackCmd = 104,
    EPlayerChangeAreaCmd=107,
	EInArModelCmd=109,
    ERetirementARModelCmd=110,
	ETickOutPlayerCmd = 111,
    ELeaveBattleCmd = 200       //退出战斗
};

/// <summary>
/// Values 0 to 4 are written out, so reordering the members keeps each one's number.
/// </summary>
public enum EHttpWaitType
{
    Lottery = 0,
    Coupon = 1,
    LeaveBattle = 2,
    ChangeName = 3,
    EnterBattle = 4,
}

//角色状态（安全，死亡）
public enum UnitState
{
	Normal,	//安保
	Die,
}

/// <summary>
/// Members after GAME_NONE count up from 0 in listing order, so GAME_Logined is 8 and GAME_Gaming
/// is 9; inserting a member shifts every later value.
/// </summary>
public enum EGameState
{
	GAME_NONE = 0,															//游戏状态，空状态阶段
	GAME_UpDate,															//游戏状态，更新阶段
	GAME_LoadRes,															//游戏状态，加载资源阶段
	GAME_Loading,															//游戏状态，游戏资源加载阶段
	GAME_Loaded,															//游戏状态，游戏资源加载完毕
	GAME_Authed,															//游戏状态，游戏验证状态
	GAME_Login,																//游戏状态，游戏登陆阶段
	GAME_Logining,															//游戏状态，游戏登陆中阶段
	GAME_Logined,															//游戏状态，游戏登陆成功阶段，进入人物选择阶段
	GAME_Gaming,															//游戏状态，游戏中
}

/// <summary>
/// None is 0, so a default transition edge is None; Right is 4, and Portrait (0) is the default
/// orientation.
/// </summary>
public enum UniWebViewTransitionEdge { None, Top, Left, Bottom, Right }
public enum UniWebViewOrientation { Portrait, LandScape }

public struct PointToWeb
{
    public int id;
    public string str;
}

/// <summary>
/// MsgList shares 0 with PublicChat, so the two compare equal and a switch cannot give them
/// separate case labels.
/// </summary>
public enum EChatPanelType
{
    PublicChat = 0,             //公共聊天面板
    PrivateChat = 1,            //私聊面板
    MsgList = PublicChat,
}

/// <summary>
/// Server channels start at 1, so the default value 0 of this enum has no name.
/// </summary>
public enum ESeversChatChannelType//服务器所使用的频道
{
    Wrold = 1,
    Camp = 2,
    Situation = 3,
    Guild = 4,
    neighborhood = 5,
    Private = 6
}

/// <summary>
/// Numbering differs from ESeversChatChannelType: world and camp match (1, 2), but a direct cast
/// sends server Situation (3) to GuildChannel and server Guild (4) to a value with no name here.
/// </summary>
public enum EPublicChatChannelType
{
    BattleProgress = 0,
    WorldChannel = 1,
    CampChannel = 2,
    GuildChannel = 3,
}

/// <summary>
/// ConversationList is another name for ChatList, both 0.
/// </summary>
public enum EPrivateChatType
{
    ChatList,
    SingleChat,
    ConversationList = ChatList
}

/// <summary>
/// Up is another name for Forward, both 0; North is 1 and Free is 2.
/// </summary>
public enum EForwardState
{
	Forward,
    North,
    Free,
    Up = Forward
}

public enum EInputType
{
    EIT_Click,//点击
    EIT_DoubleClick,//双击
    EIT_Press,//按住
    EIT_Release,//释放
    EIT_Pressing,//在按住状态
    EIT_Releasing//在释放状态
};// 输入类型

/// <summary>
/// KL_Max is 10, the number of members listed before it, so it works as a key count only while it
/// stays last.
/// </summary>
public enum EKeyList
{
    KL_Attack,
    KL_SubAttack,
    KL_SkillAttack,
    KL_AuxKey,
    KL_Grab,
    KL_Jump,
    KL_Move,
    KL_CameraUp,
    KL_CameraDown,
    KL_LastKey,
    
    KL_Max,
};

/// <summary>
/// EO_None takes 0, so a default EOperation means no operation; the real operations run from 1 to
/// 10.
/// </summary>
public enum EOperation
{
    EO_None,
    EO_Attack,	//普通攻击
    EO_SpAttack,	//特殊攻击
    EO_Skill,	//技能攻击
    EO_Move,	//移动
    EO_Jump,	//跳跃
    EO_Grab,	//抓取
    EO_Front,	//向前
    EO_Back,	//向后
    EO_Last,	//上一个目标
    EO_Auxiliary,//辅助按钮
}

public enum EStationCopyState
{
	Normal,	
    Create,
	Battle,
	Fix,
	Leave,
}

/// <summary>
/// NpcFortress reuses 0 from SelfFortress, so the two cannot be told apart at run time.
/// </summary>
public enum EStationCopyType
{
    SelfFortress = 0,
    CampFortress = 1,
    EnemyFortress = 2,
    NoneFortress = 3,
    NpcFortress = SelfFortress,
}

public enum ECopyBuildingState
{
	Normal = 0,	//正常工作状态
	Constructing = 1,//建造中状态
    Upgrading = 2,//升级中状态
}

public enum ECreateBuildState
{
	NonBuild,
	PreBuild,
	ApplyBuild,
	SucBuild,
	FailBuild,
    Building,
}

public enum ECreateBuildType
{
	Defend=0,
	Res=1,
	Support=2,
}

public enum ETerminalWindowType
{
	Terminal,
	PackBag,
	Synthesize,
}
/// <summary>
/// Listed members count from 0: CopyMainWeapon 0, CopyBomn 1, CopyCure 2, ARRemoteMain 3 through
/// ARBuff 9, TermianBuff 10, AllTermianlItem 11.
/// </summary>
public enum ETermianlItemType
{
	//灵子终端
	CopyMainWeapon,
	CopyBomn,
	CopyCure,
	//AR
	ARRemoteMain,
	/// <summary>
	/// These names also appear in Table.ETableEquipKind with other numbers; for example
	/// ARRemoteSecondary is 4 here but 3 there, so map between the two by name, not by cast.
	/// </summary>
	ARRemoteSecondary,
	ARCloseWeapon,
	ARSpecialWeapon,
	ARSpecialMissile,
	ARCure,
	ARBuff,
	//全部
	TermianBuff,
    /// <summary>
    /// The slot names after this one reuse 3 to 6, so ARSpecial1 equals ARRemoteMain, ARSpecial2
    /// equals ARRemoteSecondary, ARCureSpecial equals ARCloseWeapon and ARBuffSpecial equals
    /// ARSpecialWeapon.
    /// </summary>
    AllTermianlItem,
    // The AR equipment bar slots that UseTerminalEquip names.
    ARSpecial1 = 3, ARSpecial2 = 4, ARCureSpecial = 5, ARBuffSpecial = 6,
}
/// <summary>
/// ARSiteWindow is another name for AREquipWindow, both 0.
/// </summary>
public enum EStrengthenWindowTpye
{
	AREquipWindow,
	TerminalEquipWindow,
	CopyEquipWindow,
	ARSiteWindow = AREquipWindow,
}
/// <summary>
/// TableData is typed object, so a caller must cast it back to the concrete table type; TableName
/// supplies the table's name as a string.
/// </summary>
public interface ITableManager
{
    string TableName();
    object TableData { get; }
}

public interface ITableItem
{
    int Key();
}

public delegate void OnBeginRunDelegate();
public delegate void OnEndRunDelegate();

public delegate void OnUnitStateChangeDelegate(int stateName, int value);

/// <summary>
/// EVI_Custom is pinned to 3, matching its listed position, and EVI_CustomMax to 20, which leaves 4
/// to 19 unnamed between them.
/// </summary>
public enum EVariableIdx
{
    EVI_HP,                         //有数值的类型
    EVI_HPPercent,                  //Percent为百分比类型
    EVI_Level,                      //等级：按照  基础等级值+额外等级值 处理
    EVI_Custom=3,                   //自定义类型
    EVI_CustomMax = 20,				//最大类型，到达最大时请扩展数值
};

/// <summary>
/// Max is 4, one past CanRotate.
/// </summary>
public enum EBuffSpecialEffect
{
    None = 0,                   //没有特效标志
    CanNotHurt = 1,
    CanMove = 2,                //可以移动
    CanRotate = 3,              //可以旋转
    Max
};

public enum ECombatResult
{
	ECR_Normal,
	ECR_Block,
	ECR_Critical,
};

public enum ETestMode
{
	ETestNull,
	ETest1,
	ETest2,
}

public enum ECompareType
{
    ECT_EQUAL = 0,			//等于
    ECT_NOT_EUQAL,			//不等于
    ECT_GREATER,			//大于
    ECT_LESS,				//小于
    ECT_GREATER_EQUAL,		//大于等于
    ECT_LESS_EQUAL,			//小于等于
};

/// <summary>
/// bag takes 0, so a default BuildingLocState is bag, not able.
/// </summary>
public enum BuildingLocState
{
	bag,
    able,//可以放置
    overlap,//无法放置
    dropout,//超出基站

};

#region 编辑器使用的枚举类型
public enum EGameMode
{
    GMDebug = 0,
    GMRelease = 1,
}

/// <summary>
/// The stats here also appear in Table.EEquipProperty with no fixed offset: AttackValue is 0 here
/// and 3 there, MaxEnergy 2 and 6, HealSpeed 10 and 15, so convert by name.
/// </summary>
public enum ETAVS
{
    AttackValue = 0,        // 攻击力
    DefenceValue = 1,        // 防御力
    MaxEnergy = 2,        // 最大电量
    Accuracy = 3,        // 命中率
    CriticalRate = 4,      // 暴击率
    CriticalDamage = 5,      //暴击伤害
    ViewRadius = 6,        // 视野半径
    DesDetectEnergyUse = 7,  // 探测消耗
    AddExp = 8,       // 增加经验时间
    AddRecharge = 9,      // 增加充值时间
    HealSpeed = 10,       // 回血速度

	/// <summary>
	/// 11 equals the number of stats above it, 0 through 10.
	/// </summary>
	Max = 11,             //最大类型，到达最大时请扩展数值
}

/// <summary>
/// Explicit values 0 to 24 follow listing order, and MAX is 25, the count of attributes.
/// </summary>
public enum EPA
{
    CurHP = 0,      // 当前HP
    HPMax = 1,      // 最大HP
    HPRestore = 2,  // HP恢复
    CurSoul = 3,        // 当前能量
    SoulMax = 4,        // 最大能量
    SoulRestore = 5,    // 能量恢复
    CurAbility = 6,     // 当前攻击力
    AbilityMax = 7,     // 最大攻击力
    AbRestore = 8,      // 攻击力增加速度
    AbHitAdd = 9,       // 攻击命中怪物额外获取攻击
    CurExp = 10,        // 当前经验
    EXPMax = 11,        // 升级所需经验
    Level = 12,         // 当前等级
    Damage = 13,        // 物理攻击力
    Defense = 14,       // 物理防御
    SpecialDamage = 15, // 特殊攻击力
    SpecialDefense = 16,// 特殊防御
    Critical = 17,      // 暴击
    Block = 18,         // 格挡
    Hit = 19,           // 命中
    Tough = 20,         // 韧性
    MoveSpeed = 21,     // 移动速度
    FastRate = 22,		// 攻击速度
    StiffAdd = 23,      // 硬直增加
    StiffSub = 24,      // 硬直抵消
	MAX = 25,
}

/// <summary>
/// CampSingle is 0, so a zeroed ECampType field, as in a new stEntitiesBase, stOtherPlayerInfo or
/// stLinesInfo, means CampSingle, not CampNone (3).
/// </summary>
public enum ECampType
{
    CampBlue = 2,           //蓝方阵营
    CampGreen = 1,          //绿方阵营
    CampSingle = 0,         //个人阵营
    CampNone = 3,           //无阵营
    // The same camps under the names other files use: no camp is none.
    CampWhite = CampNone, CampNeutral = CampNone, CampGrey = CampNone, NotJoin = CampNone,
    /// <summary>
    /// Because the aliases share values, Enum.ToString on 3 may give any of its seven names, so
    /// compare values rather than names.
    /// </summary>
    ECamp_None = CampNone, ECamp_Blue = CampBlue, ECamp_Green = CampGreen,
    PCAMP_TYPE_Null = CampNone, PCAMP_TYPE_Nerual = CampBlue, PCAMP_TYPE_Voord = CampGreen,
}

public enum ECampAreaProgress
{
    CAProgress,             //活动区域
    CABgProgress            //活动区域背景
}
#endregion

#region 模型加载需要的信息包的结构体
public struct stFortressModel
{
    public int level;
    public ECampType campType;
}
#endregion

#region 角色信息

/// <summary>
/// EUT_MAX is 8, one past EUT_Pet.
/// </summary>
public enum EUnitType
{
	EUT_NONE = 0,		//空值
	EUT_LocalPlayer,	//本控制玩家
	EUT_OtherPlayer,	//其他玩家
	EUT_PVPPlayer,		//PVP玩家
	EUT_Npc,			//NPC
	EUT_Monster,		//怪物
	EUT_MonsterItem,	//怪物掉落物品
	EUT_Pet,			//宠物
	EUT_MAX,			//最大值
}

public enum EBattleRoleType
{
    MainPlayer = 0,             //主角色
    FortressRole,               //基站拥有者
    FortressBuild,              //基站内建筑
    ARMonster,                  //AR模式怪物
    MAPMonster,                 //地图模式怪物
    PlayerBullet,               //主角子弹
    MonsterBullet,              //怪物子弹
}

public enum EUnitCamp
{
    EUC_NONE = 0,           //不属于任何阵营
    EUC_FRIEND,             //友方
    EUC_ENEMY,              //敌方
}

/// <summary>
/// S starts at 1, so A is 2, B 3 and C 4; a zeroed grade, as in a new stBattleResult, is 0 and has
/// no name.
/// </summary>
public enum EBattleGradeType
{
    S = 1,
    A,
    B,
    C
}

/// <summary>
/// Entity kinds start at 1, so the type 0 in a zeroed stEntitiesBase has no name.
/// </summary>
public enum EEntitiesType
{
    Player = 1,
    Fortress = 2,
    Item = 3,
    Npc = 4,
    Depot = 5,
    FortressKey = 6,
    Copy = 7,
}

//描述单个物体的结构体
public struct stEntitiesBase
{
    public int id;              //实体Id
    public EEntitiesType type;  //实体类型
    public double latitude;     //实体纬度
    public double longitude;    //实体经度
    public int detectionIndex;  //节点所属探测区索引
    public int posIndex;        //节点在探测区内的Index
    public ECampType campType;  //阵营类型
    public int fortressId;      //归属基站
    public long timeStamp;
};

//描述地图上的角色
public struct stOtherPlayerInfo
{
    public int playerId;
    public string playerHeadImage;
    /// <summary>
    /// Coordinates here are float, with about seven significant digits, unlike the double fields of
    /// stEntitiesBase, so a value such as 116.362965 is rounded when copied in.
    /// </summary>
    public float latitude;      //角色纬度
    public float longitude;     //角色经度
    public ECampType camp;      //阵营
    public int imagev;
}

public struct stPhotoCacheIndex
{
    public int id;
    public string filename;
    public int version;
}

//描述基站上的建筑
public struct stStationBuildInfo
{
    public int buildId;         //建筑id
    public int level;           //建筑等级
    public int hp;              //建筑HP
    public Vector2 indexpos;    //保存的坐标系 暂时没有使用
    public int size;            //占地大小
    public int playerId;        //建造玩家Id
    public long timeStamp;      //建造时间戳
    public int buildStatus;     //保存建筑状态  存储状态枚举整形数值
}

//基站钥匙
public struct stConnectKeys
{
    public int fortressId;
    public string name;
    public int keyNum;
    public int level;
    public string image;
    public float latitude;
    public float longitude;
    public string creatorName;
    public int imageVersion;
}

//角色属性加成
public struct stEquipPorperty
{
    /// <summary>
    /// A zeroed struct has propertyType 0, which Table.EEquipProperty does not name, and value 0.
    /// </summary>
    public Table.EEquipProperty propertyType;
    public float value;
}

public struct stClientMob
{
	public int listindex;		//怪物的id
	public Rect moverange;		//怪物移动范围
	public float refreshtime;	//怪物刷新时间
	public int tableID;			//怪物表ID
}


#region 聊天相关信息
//公共聊天信息
public struct stPublicChatInfo
{
    public EPublicChatChannelType channel;              //聊天频道 0：系统消息  1：世界频道  2：阵营频道    3：情报频道    //int类型
    public string playerName;                           //玩家名字  字符串
    public int playerId;                                //玩家Id
    public string message;                              //消息内容  字符串
    public ECampType camp;                              //发送者阵营
    public int fromFortressId;                          //始发基站
    public int toFortressId;                            //目标基站
    public int timeStamp;                               //发送时间

}

//私聊信息
public struct stPrivateChatInfo
{
    public string playerName;                           //头像名字
    public int playerId;                                //玩家Id（自己）
    public int receiveId;                               //接受信息Id
    public string message;                              //消息内容  字符串
    public ECampType camp;                              //阵营
    public int time;                                    //信息时间
    public bool isAddNewNum;                            //是否在线  若在线否为非 判定逻辑在Controller里面进行
}

#endregion

public struct stPlayerInfo
{
    public int userId;
    public string token;
    public int level;
	public int expCur;
	public int expTotal;
	public int gold;
    public string name;
    public string HeadImage;
}

public struct stPlayerExpTable
{
    public int level;
    public int exp;
    public float actionRadius;
    public float headsize;
    public int creatObserveLevel;
    public int angleView;
    public int sightRadius1;
    public int sightRadius2;
    public int sightRadius3;
    public int sightRadius4;
    public int attackvalue;
}

#endregion 

#region 攻击包
public struct stBowWeaponInfo
{
    public string bowObj;
    public string arrowObj;
    public Vector3 arrowbasepos;
    public Vector3 arrowbaseangle;
    public Vector3 arrowbasescale;
    public float range;
    public float speed;
    public int hurtRate;
}

#endregion

#region 技能

//相机需要的信息包
public struct stCameraAnim
{
    public Vector3 TargetPos;
    public Vector3 TargetPoint;
    public float RotateAngle;
    public float AnimTime;
    public PAction OnStartAction;
    public PAction OnEndAction;
}
#endregion

//战绩
public struct stBattleResult
{
    public int time;
    public EBattleGradeType grade;
    public int addMo;
    public int addEx;
    /// <summary>
    /// Both arrays are null in a new stBattleResult until they are assigned, and copying the struct
    /// copies only the array references, so both copies share the same arrays.
    /// </summary>
    public int[] itemArr;
    public int[] settlementItemArr;
}

//排行榜结构
public struct stRankListDetail
{
    public string name;
    public int rank;
    public int rankValue;
    /// <summary>
    /// camp is a plain int here, not ECampType.
    /// </summary>
    public int camp;
}

public struct stSelfRank
{
    public int myRank;
    public int rankValue;
}

public enum ECellType
{
    None = 0,
    Normal,          //蓝
    Genius,         //紫
    Boss,            //金
    Extra,          //绿
}


public enum ERankListType
{
    PersonalApproveStationNum = 0,              //场内基站比例
    PersonalTerminalLevel = 1,                  //终端等级
    PersonalControlFortressNum = 2,             //操作基站数
    PersonalControlAreaSize = 3                 //操作区域面积
}

/// <summary>
/// Marked [System.Serializable] so Unity can serialize its public fields, including the ECampType
/// one; stAreasInfo below is marked the same way.
/// </summary>
[System.Serializable]
public struct stLinesInfo
{
    public int startId;
    public double slatitude;
    public double slongitude;
    public int endId;
    public double elatitude;
    public double elongitude;
    public string strKey;
    public ECampType campType;
}

[System.Serializable]
public struct stAreasInfo
{
    public int FirId;
    public int SecId;
    public int ThirId;

    public string strKey;

    public double latitude1;
    public double longitude1;
    public double latitude2;
    public double longitude2;
    public double latitude3;
    public double longitude3;
    public ECampType campType;
}

#region 探测基站时间相关Tooltip枚举及提示框弹出时间设置
/// <summary>
/// TeamLoading shares 0 with CheckStationPercent.
/// </summary>
public enum EMSGTOOLTIPType
{
    CheckStationPercent,        //基站查看进度
    TeamLoading = CheckStationPercent,
}

public enum EMSGBOX_CONTENT
{
    EnergyOut = 0,      //电量不足，点击购买
    SingleBtn = 1,      //判定框只有一个点击按钮，最左侧显示问号，中间显示内容，
    DoubleBtn = 2,      //判定框有两个点击按钮，最左侧显示问号，中间显示内容
}
#endregion

/// <summary>
/// Starts at 1, so a zeroed value has no name.
/// </summary>
public enum EFriendListType
{
    PersonalContac = 1,      //基站分享过来的Id   //个人联系人列表
    GuildInfo = 2,           //公会信息列表
}

//存储联系人相关信息
public struct stContactInfo
{
    public int playerId;            //玩家Id
    public string playerName;       //玩家名字                    [不需要备份到数据包之中]
    public string playerHeadImage;  //玩家头像字符串              [不需要备份到数据包之中]
    public int playerCamp;          //玩家阵营                    [不需要备份到数据包之中]
    public int  imagev;             //记录头像版本号
}

//建造信息记录，统计放置基站信息，去显示
public struct stCreateBuildInfo
{
    public Table.Building tbInfo;
    public int count;
    public string modelname;
    public ECreateBuildType  type;
}

namespace Table
{
    /// <summary>
    /// Starts at 1, so zero has no name here.
    /// </summary>
    public enum EEquipProperty
    {                                    //效果类型
        EffectArea = 1,         //作用范围
        Duration = 2,           //持续时间
        AttackValue = 3,            //攻击力
        DefenceValue = 4,           //防御力
        CurEnergy = 5,          //当前电量
        MaxEnergy = 6,          //最大电量
        AttackSpeed = 7,            //攻击速度
        Accuracy = 8,           //命中率
        CriticalRate = 9,           //暴击率
        CriticalDamage = 10,            //暴击伤害
        ViewRadius = 11,            //视野半径
        DesDetectEnergyUse = 12,            //探测消耗
        AddExp = 13,            //增加经验
        AddRecharge = 14,           //增加充值
        HealSpeed = 15,             //回血速度
        ColdDown = 16,              //冷却时间
    }

    /// <summary>
    /// ALL is 0 and Max is 6, one past Equip.
    /// </summary>
    public enum EItemBagKind
    {
        ALL = 0,
        Consume = 1,
        Build = 2,
        Key=3,
        Other=4,
        Equip=5,
        Max = 6
    }

    /// <summary>
    /// None is 0 and Max is 11, one past Equip (10).
    /// </summary>
    public enum ETableItemKind
    {
        None=0,
        PowerDebris = 1,           // 可碟
        PowerItem =2,              //能量体
        FortressCore =3,           //基站核心
        PetEgg = 4,                 //宠物蛋
        FortressKey=5,              //钥匙
        Res = 6,                    //资源
        Build = 7,                  //建筑
        Recipes = 8,                //配方
        Money = 9,                  //钱币
        Equip = 10,                 //装备
        Max = 11,                    //最大枚举
    }

    //物品类型
    public enum ETableEquipKind
    {
        /// <summary>
        /// Members are declared out of numeric order; Enum.GetValues returns them sorted by value,
        /// ARCloseWeapon 1 first and TermianBuff 20 last, and 8, 9 and 13 to 19 are unnamed.
        /// </summary>
        CopyMainWeapon = 10,				//灵子终端主武器
        CopyBomn = 11,                  //灵子终端炸弹
        CopyCure = 12,                  //灵子终端治疗物
        ARRemoteMain = 2,					//AR武器近战
        ARRemoteSecondary = 3,				//AR武器副战
        ARCloseWeapon = 1,					//AR武器远程
        ARSpecialWeapon = 4,					//AR武器特殊（修理枪，回血枪，护盾枪……）
        ARSpecialMissile = 7,					//AR武器筹码
        ARCure = 5,						//AR武器回血
        ARBuff = 6,						//AR武器技能
        TermianBuff = 20,					//终端技能
    }
}
