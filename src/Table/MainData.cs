/*
 * Declares the protobuf-net message types that carry player, personal station, station and
 * terminal state, and the table row types with their managers for static game data. Player state
 * is nested: PlayerData holds MainAttrib, RecordInfo and Packages, Packages holds one Package, and
 * a Package holds three arrays of PackItem slots. Each row class exposes Key(), and its manager
 * names the table through TableName(). Rows looked up by id and level pack both into one int with
 * a static MakeKey, and the manager's two-argument GetItem applies the same formula, so Key() and
 * the lookup always agree. Other managers add helpers that scan or copy GetAllItem() results.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

/// <summary>
/// Each ProtoMember number is the member's identity in the encoded bytes, so numbers must stay
/// unique within a class and must not be renumbered or reused once data exists; the order of
/// declarations has no effect. No member here uses tag 6.
/// </summary>
[ProtoContract]
public class MainAttrib : ICommand
{
    [ProtoMember(1)]
    public string name { get; set; }

    [ProtoMember(2)]
    public SmartInt level { get; set; }
    [ProtoMember(3)]
    public SmartInt money { get; set; }
    [ProtoMember(4)]
    public SmartInt currentExperience { get; set; }
    [ProtoMember(5)]
    public SmartInt experience { get; set; }

    [ProtoMember(7)]
    public SmartInt camp { get; set; }
    [ProtoMember(8)]
    public SmartInt campStatus { get; set; }
    [ProtoMember(9)]
    public string headImage { get; set; }
    [ProtoMember(10)]
    public string messageBord { get; set; }
    [ProtoMember(11)]
    public int headImageVersion { get; set; }
    [ProtoMember(12)]
    public int playerTrajectoryStatus { get; set; }
    [ProtoMember(13)]
    public int playerStatusTimeStamp { get; set; }
}

/// <summary>
/// 个人神龛数据
/// </summary>
[ProtoContract()]
public class PersonalStationData : ICommand
{
    /// <summary>
    /// Position is held as plain doubles, while the other members use SmartInt.
    /// </summary>
    [ProtoMember(1)]
    public SmartInt id { get; set; }
    [ProtoMember(2)]
    public SmartInt level { get; set; }
    [ProtoMember(3)]
    public SmartInt electricEnergy { get; set; }
    [ProtoMember(4)]
    public SmartInt timeStamp { get; set; }
    [ProtoMember(5)]
    public double latitude { get; set; }
    [ProtoMember(6)]
    public double longitude { get; set; }
    [ProtoMember(7)]
    public SmartInt expandTimeStamp { get; set; }
    /// <summary>
    /// 是否已拾取 1 是 0 否
    /// </summary>
    [ProtoMember(8)]
    public SmartInt isPickUp { get; set; }
}

/// <summary>
/// Root of one player's serialized state; only attrib and packages are created up front.
/// </summary>
[ProtoContract()]
public class PlayerData : ICommand
{
    /// <summary>
    /// attrib and packages are created here so callers and Init can use them at once; recordInfo is
    /// not created and stays null until it is assigned or read from data.
    /// </summary>
    public PlayerData()
    {
        attrib = new MainAttrib();
        packages = new Packages();
    }

    [ProtoMember(1)]
    public MainAttrib attrib { get; set; }
    [ProtoMember(2)]
    public RecordInfo recordInfo { get; set; }
    [ProtoMember(3)]
    public Packages packages { get; set; }
    [ProtoMember(4)]
    public SmartInt playerId { get; set; }
    [ProtoMember(5)]
    public SmartInt userId { get; set; }

    /// <summary>
    /// Forwards to packages.Init, which has an empty body, so the call currently changes nothing;
    /// it throws if packages has been set to null.
    /// </summary>
    public void Init()
    {
        packages.Init();
    }
}

/// <summary>
/// One slot entry in a Package array. The same type carries plain items and fortress keys, and the
/// position and fortress members apply to keys according to the existing comment.
/// </summary>
[ProtoContract()]
public class PackItem : ICommand
{
    [ProtoMember(1)]
    public SmartInt tbId { get; set; }
    [ProtoMember(2)]
    public SmartInt num { get; set; }
    [ProtoMember(3)]
    public SmartInt index { get; set; }
    [ProtoMember(4)]
    public SmartInt type { get; set; }
    //若是钥匙，则保留了生成钥匙时地图的实时位置数据
    [ProtoMember(6)]
    public double latitude { get; set; }
    [ProtoMember(7)]
    public double longitude { get; set; }
    /// <summary>
    /// fortressId has tag 5 even though it is declared after tags 6 and 7; the tag, not the
    /// position, decides where it sits in the encoded data.
    /// </summary>
    [ProtoMember(5)]
    public SmartInt fortressId { get; set; }
    [ProtoMember(8)]
    public string fortressName { get; set; }
}

[ProtoContract()]
public class Package : ICommand
{
    /// <summary>
    /// Each array gets a fixed length of 100, and every slot starts null, so code that walks these
    /// arrays must skip empty slots and must not index past 99.
    /// </summary>
    public Package()
    {
        noStackItems = new PackItem[100];
        yesStackItems = new PackItem[100];
        yesFortressKeys = new PackItem[100];
    }

    /// <summary>
    /// Items are stored by slot, so an item's place in the array carries meaning. PackItem also has
    /// its own index member.
    /// </summary>
    [ProtoMember(1)]
    public PackItem[] noStackItems { get; set; }
    [ProtoMember(2)]
    public PackItem[] yesStackItems { get; set; }
    [ProtoMember(3)]
    public PackItem[] yesFortressKeys { get; set; }
}

[ProtoContract()]
public class Packages : ICommand
{
    /// <summary>
    /// BackPack is created here, so a new PlayerData reaches an empty Package through
    /// packages.BackPack with no further setup.
    /// </summary>
    public Packages()
    {
        BackPack = new Package();
    }

    [ProtoMember(1)]
    public Package BackPack { get; set; }

    public void Init()
    {
    }
}

[ProtoContract()]
public class Infos : ICommand
{
    /// <summary>
    /// Both arrays start with 100 null slots; nothing here ties their lengths together after they
    /// are replaced.
    /// </summary>
    public Infos()
    {
        info = new string[100];
        value = new string[100];
    }

    [ProtoMember(1)]
    public string[] info { get; set; }
    [ProtoMember(2)]
    public string[] value { get; set; }
}

[ProtoContract()]
public class MyRankInfo : ICommand
{
    /// <summary>
    /// infos is created eagerly, so a new MyRankInfo never has a null infos unless it is replaced;
    /// myRank defaults to 0.
    /// </summary>
    public MyRankInfo()
    {
        infos=new Infos();
    }
    [ProtoMember(1)]
    public int myRank{get;set;}
    [ProtoMember(2)]
    public Infos infos{get;set;}
}

/// <summary>
/// Running totals and records for one player. Every member is a SmartInt with no default value set
/// here.
/// </summary>
[ProtoContract()]
public class RecordInfo : ICommand
{
    [ProtoMember(1)]
    public SmartInt pathTotalLength { get; set; }
    [ProtoMember(2)]
    public SmartInt visitFortressTotal { get; set; }
    [ProtoMember(3)]
    public SmartInt energyTotal { get; set; }
    [ProtoMember(4)]
    public SmartInt controlFortressNum { get; set; }
    [ProtoMember(5)]
    public SmartInt controlAreaSize { get; set; }
    [ProtoMember(6)]
    public SmartInt createFortressNum { get; set; }
    [ProtoMember(7)]
    public SmartInt createLinkNum { get; set; }
    [ProtoMember(8)]
    public SmartInt createAreaNum { get; set; }
    [ProtoMember(9)]
    public SmartInt maxLinkLength { get; set; }
    [ProtoMember(10)]
    public SmartInt maxControlAreaSize { get; set; }
    [ProtoMember(11)]
    public SmartInt destructionFortressNum { get; set; }
    [ProtoMember(12)]
    public SmartInt destructionEnemyAreaNum { get; set; }
    [ProtoMember(13)]
    public SmartInt destructionEnemyLinkNum { get; set; }
    [ProtoMember(14)]
    public SmartInt controlFortressMaxTime { get; set; }
    [ProtoMember(15)]
    public SmartInt controlLinkMaxTime { get; set; }
    [ProtoMember(16)]
    public SmartInt controlAreaMaxTime { get; set; }
}
/// <summary>
/// 设备信息修改包, 关于终端中文格式的命令采取UTF-8编码
/// </summary>
[ProtoContract()]
public class StationData : ICommand
{
    public enum ECamp { Red = 4, Neutral = 3 }

    /// <summary>
    /// There is no constructor, so the string members and the two arrays addCorePlayerNames and
    /// addCorePlayerIds start null until they are assigned or read from data; readers should check
    /// for null before iterating.
    /// </summary>
    [ProtoMember(1)]
    public SmartInt id { get; set; }
    [ProtoMember(2)]
    public SmartInt tbId { get; set; }
    [ProtoMember(3)]
    public string name { get; set; }
    [ProtoMember(4)]
    public string description { get; set; }
    [ProtoMember(5)]
    public string requestInfo { get; set; }
    [ProtoMember(6)]
    public SmartInt level { get; set; }
    [ProtoMember(7)]
    public SmartInt creator { get; set; }
    [ProtoMember(8)]
    public SmartInt controller { get; set; }
    [ProtoMember(9)]
    public string image { get; set; }
    [ProtoMember(10)]
    public SmartInt electricEnergy { get; set; }
    [ProtoMember(11)]
    public double latitude { get; set; }
    [ProtoMember(12)]
    public double longitude { get; set; }
    [ProtoMember(13)]
    public SmartInt linkOutNum { get; set; }
    [ProtoMember(14)]
    public SmartInt linkInNum { get; set; }
    [ProtoMember(15)]
    public SmartInt camp { get; set; }
    [ProtoMember(16)]
    public SmartInt timeStamp { get; set; }

    [ProtoMember(17)]
    public string creatorName { get; set; }

    [ProtoMember(18)]
    public string controllerName { get; set; }

    [ProtoMember(19)]
    public SmartInt controllTimeStamp { get; set; }

    [ProtoMember(20)]
    public SmartInt surplusCollectNum { get; set; }

    [ProtoMember(21)]
    public SmartInt collectNum { get; set; }
    [ProtoMember(22)]
    public SmartInt resourceItemId { get; set; }

    [ProtoMember(23)]
    public SmartInt collectTimeStamp { get; set; }

    [ProtoMember(24)]
    public string fortressAddress { get; set; }
    /// <summary>
    /// 核心节加持队伍名称
    /// </summary>
    [ProtoMember(25)]
    public AddCorePlayerNames[] addCorePlayerNames { get; set; }
    [ProtoMember(26)]
    public SmartInt imageVersion { get; set; }
    /// <summary>
    /// 加持的圣杯玩家ID数组
    /// </summary>
    [ProtoMember(27)]
    public SmartInt[] addCorePlayerIds { get; set; }
    /// <summary>
    /// creatorCamp is kept apart from camp, which allows a station's current camp to differ from
    /// its creator's.
    /// </summary>
    [ProtoMember(28)]
    public SmartInt creatorCamp { get; set; }
}

/// <summary>
/// 核心节加持队伍名称
/// </summary>
[ProtoContract()]
public  class AddCorePlayerNames : ICommand
{
    [ProtoMember(1)]
    public string playerName { get; set; }
    [ProtoMember(2)]
    public int playerCamp { get; set; }
}

[ProtoContract()]
public class StationAVData : ICommand
{
    /// <summary>
    /// All eleven values are plain ints indexed av0 to av10, and their meanings are given only by
    /// the trailing comments.
    /// </summary>
    [ProtoMember(1)]
    public int av0 { get; set; }			//可以安装FORTRESS的列数
    [ProtoMember(2)]
    public int av1 { get; set; }             //MaxEnergy最大电力
    [ProtoMember(3)]
    public int av2 { get; set; }             //EffectArea效果范围（0-小范围，1-大范围）
    [ProtoMember(4)]
    public int av3 { get; set; }             //AttackValue攻击力
    [ProtoMember(5)]
    public int av4 { get; set; }              //DefenceValue防御力
    [ProtoMember(6)]
    public int av5 { get; set; }              //Accuracy攻击命中值
    [ProtoMember(7)]
    public int av6 { get; set; }              //CriticalRate暴击概率值
    [ProtoMember(8)]
    public int av7 { get; set; }              //CriticalDamage暴击伤害值
    [ProtoMember(9)]
    public int av8 { get; set; }              //Recharge充填系数
    [ProtoMember(10)]
    public int av9 { get; set; }              //EnergyUsed电力消耗
    [ProtoMember(11)]
    public int av10 { get; set; }			//EquipmentLimit最大装备
}

#region 终端信息
/// <summary>
/// The equipment bars and both strengthen arrays have no initializer, so they are null until
/// assigned or read from data. baseValue is also null until then.
/// </summary>
[ProtoContract()]
public class TerminalInfo : ICommand
{
    [ProtoMember(1)]
    public int id { get; set; }
    [ProtoMember(2)]
    public int level { get; set; }
    [ProtoMember(3)]
    public int currentExperience { get; set; }
    [ProtoMember(4)]
    public int experience { get; set; }
    [ProtoMember(5)]
    public int depotNum { get; set; }
    [ProtoMember(6)]
    public int electricEnergy { get; set; }
    [ProtoMember(7)]
    public EquipInfo[] arEquipmentBar { get; set; }
    [ProtoMember(8)]
    public EquipInfo[] fortressEquipmentBar { get; set; }
    [ProtoMember(9)]
    public int[] terminalStrengthen { get; set; }
    [ProtoMember(10)]
    public int[] terminalStrengthenAVS { get; set; }
    [ProtoMember(11)]
    public TerminalBattleInfo baseValue { get; set; }

}

/// <summary>
/// Wraps a single equipment id, so each bar slot is a message of its own.
/// </summary>
[ProtoContract()]
public class EquipInfo : ICommand
{
    [ProtoMember(1)]
    public int equipmentId { get; set; }
}

[ProtoContract()]
public class TerminalBattleInfo : ICommand
{
    [ProtoMember(1)]
    public int AttackValue { get; set; }
    [ProtoMember(2)]
    public int MaxEnergy { get; set; }
    [ProtoMember(3)]
    public int PerDetectEnergyUse { get; set; }
    [ProtoMember(4)]
    public int ViewRadius { get; set; }
    [ProtoMember(5)]
    public int DefenceValue { get; set; }
    [ProtoMember(6)]
    public int HealSpeed { get; set; }
    [ProtoMember(7)]
    public int Accuracy { get; set; }
    [ProtoMember(8)]
    public int CriticalRate { get; set; }
    [ProtoMember(9)]
    public int CriticalDamage { get; set; }
    [ProtoMember(10)]
    public int Recharge { get; set; }
}

#endregion

namespace Table
{
    /// <summary>
    /// With ImplicitFields.AllFields, protobuf-net serializes every field without ProtoMember
    /// attributes and gives them tags in alphabetical order of field name. Renaming, adding or
    /// removing a field can therefore shift the tags of other fields and break reading of existing
    /// table data. The same applies to every row class below.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Building : ITableItem
    {
        public int ID;
        public int BuildId;     //库房Id
        public byte Level;      //库房等级
        public string Name;         //名    称
        public string Icon;         //图    标
        public string Model;        //模    型
        public int HPmax;           //最大生命值
        public int AttackValue;    //攻击力
        public int DefenceValue;    //防御力
        public float AttackSpeed;       //攻击速度
        public int AttackRange;     //有效攻击半径,单位米
        public int BuildArea;       //建造面积

        public int UpgradeItemId1;  //升级消耗物品id1
        public int UpgradeItemNum1; //升级消耗物品数量1
        public int UpgradeItemId2;  //升级消耗物品id2
        public int UpgradeItemNum2; //升级消耗物品数量2
        public int UpgradeItemId3;  //升级消耗物品id3
        public int UpgradeItemNum3; //升级消耗物品数量3
        public int UpgradeTime;     //升级消耗时间
        public int UpgradeGold;     //升级消耗金币

        public int AV0;				//可安装要塞的排数
        public int AV1;				//最大电力
        public int AV2;				//效果范围(0小范围，1大范围)
        public int AV3;				//攻击力
        public int AV4;				//防御力
        public int AV5;				//命中值
        public int AV6;				//暴击概率值
        public int AV7;				//暴击伤害值
        public int AV8;				//充填系数
        public int AV9;				//电力消耗
        public int AV10;			//装备栏数量

        public int MaxNum0;         //装备栏数量
        public int MaxNum1;         //MAIN槽数量
        public int MaxNum2;         //COST_A槽数量
        public int MaxNum3;         //COST_B槽数量
        public int MaxNum4;         //COST_C槽数量
        public int MaxNum5;         //BUG_A槽数量
        public int MaxNum6;         //BUG_B槽数量
        public int MaxNum7;         //BUG_C槽数量
        public int MaxNum8;         //状态槽数量
		public int MaxNum9;         //同时安装要塞数量
		public int Booty;			//可掠夺资源上限

        /// <summary>
        /// The id goes in the high bits and the level in the low 16 bits. For example, buildid 3
        /// and level 2 give 3 &lt;&lt; 16 = 196608, plus 2 = 196610. Key() passes the byte Level,
        /// which is always below 256, so it never spills into the id bits. The shift is unchecked,
        /// so ids above 32767 lose bits or flip the sign.
        /// </summary>
        public static int MakeKey(int buildid,int level)
        {
            return (buildid << 16) + level;
        }
        /// <summary>
        /// The manager indexes rows by this value, so a row is found only by the same (BuildId,
        /// Level) pair and never by ID alone.
        /// </summary>
        public int Key() { return MakeKey(BuildId, Level); }
    }

	/// <summary>
	/// Adds an id-and-level lookup on top of the single-key GetItem inherited from the base
	/// manager.
	/// </summary>
	public class BuildingManager : TableManager<Building, BuildingManager>
    {
        public override string TableName() { return "Building"; }
        /// <summary>
        /// Builds the packed key with Building.MakeKey before the lookup. For example, GetItem(3,
        /// 2) looks up key 196610.
        /// </summary>
        public Building GetItem(int buildid, int level)
        {
            return GetItem(Building.MakeKey(buildid, level));
        }
    }

    /// <summary>
    /// Rows are keyed by ID alone, so the inherited single-key GetItem(id) finds them directly.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Chest : ITableItem
    {
        public int ID;
        public int RequireLevel;
        public int Level;
        public string Name;
        public string Description;
        public string LockModel;
        public string UnlockModel;
        public int PWNum;
        public int PWodds;
        public int BFTime;
        public int CloudTime;
        public int CloudGold;
        public int Trophy1;
        public int Trophy2;
        public int Trophy3;
        public int Trophy4;
        public int TrophyGroup1;
        public int TrophyGroup2;
        public int TrophyGroup3;
        public int TrophyGroup4;

        public int Key() { return ID; }
    }

    public class ChestManager : TableManager<Chest, ChestManager>
    {
        public override string TableName() { return "Chest"; }
    }
}
/// <summary>
/// Num and ItemNum are bytes, so each of them holds only 0 to 255.
/// </summary>
[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
public class CombineBase : ITableItem
{
    public int ID;
    /// <summary>
    /// 合成器组别，相同合成器ID多级合成组建，最大13级，依次ID×100，1开始按照顺序
    /// </summary>
    public byte Num;
    public int Target;//目标ID
    public int Gold;//消耗金币
    public int Item;//消耗材料ID
    public byte ItemNum;//消耗材料数量


    /// <summary>
    /// The key is the row ID alone; Num does not take part in the key.
    /// </summary>
    public int Key() { return ID; }
};

/// <summary>
/// Declared outside the Table namespace, like its row type, but built the same way as the other
/// managers.
/// </summary>
public class CombineBaseManager : TableManager<CombineBase, CombineBaseManager>
{
    public override string TableName() { return "CombineBase"; }
}
namespace Table
{
    /// <summary>
    /// Rows are keyed by the pair (RateID, RatingLevel) rather than by ID.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class CopyBattleRating : ITableItem
    {
        public int ID;
        public int RateID;
        public int RatingLevel;
        public int CleanTime;
        public int KillMonster;
        public int EnergyLoss;
        public float HitRate;
        public float Bonus;
        public int TrophyID;

        /// <summary>
        /// Same packing as Building.MakeKey. Here ratinglevel is an int, so keys stay distinct only
        /// while it is within 0 to 65535. For example, (1, 65536) gives 131072, the same key as (2,
        /// 0).
        /// </summary>
        public static int MakeKey(int rateid, int ratinglevel) { return (rateid << 16) + ratinglevel; }

        public int Key() { return MakeKey(RateID, RatingLevel); }

    }
    public class CopyBattleRatingManager : TableManager<CopyBattleRating, CopyBattleRatingManager>
    {
        public override string TableName() { return "CopyBattleRating"; }
        /// <summary>
        /// Packs the pair before the lookup, so callers pass the same two values that Key() reads
        /// from the row.
        /// </summary>
        public CopyBattleRating GetItem(int rateid, int ratinglevel)
        {
            return GetItem(CopyBattleRating.MakeKey(rateid, ratinglevel));
        }
    }
    /// <summary>
    /// One spawn entry. Several rows can share a BrushID, which is why the manager has a lookup
    /// that returns a list.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class CopyBrush : ITableItem
    {
        public int ID;
        public int BrushID;
        public int MobID;
        public int MobNum;
        public int MobKind;
        public int X;
        public int Z;
        public int Y;
        public int Length;
        public int Width;
        public int Height;
        public int RebornTime;
        public string PatrolPoints;

        public int Key() { return ID; }

    }

    public class CopyBrushManager : TableManager<CopyBrush, CopyBrushManager>
    {
        public override string TableName() { return "CopyBrush"; }

        /// <summary>
        /// Finds all rows for a brush group with a linear scan of the whole table on every call, so
        /// the cost grows with table size.
        /// </summary>
        public List<CopyBrush> GetItemByBrushID(int brushID)
        {
            // A new list is built per call and returned in GetAllItem order. It is empty, never
            // null, when no row matches, and callers may change it without touching the table.
            List<CopyBrush> retList = new List<CopyBrush>();
            CopyBrush[] array = GetAllItem();
            for (int i = 0; i < array.Length; i++)
            {
                if (array[i].BrushID == brushID)
                {
                    retList.Add(array[i]);
                }
            }
            return retList;
        }
    }
    /// <summary>
    /// Rows are keyed by ID alone.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Copy : ITableItem
    {
        public int ID;
        public string Name;
        public string Description;
        public int Level;
        public int ChallengeLevel;
        public int ChallengePeopleNum;
        public int Size;
        public string Res;
        public int BrushID;
        public int WinObj;
        public int FailObj;
        public int Exp;
        public int Money;
        public int RateID;
        public int CopyDetailAwards1;
        public int CopyDetailAwards2;
        public int CopyDetailAwards3;
        public int CopyDetailAwards4;
        public int FortressAwards;
        public int Key() { return ID; }
    }

    public class CopyManager : TableManager<Copy, CopyManager>
    {
        public override string TableName() { return "Copy"; }
    }
    /// <summary>
    /// Level is a byte, so it always stays below 256 and fits in the low 16 bits of the key.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Depot : ITableItem
    {
        public int ID;                      //id
        public string Name;                 //名称
        public byte Level;                  //等级
        public int ConsumptionMoney;        //建造消耗金币
        public int RegenerationEnergy;      //电力恢复点数
        public int MaxEnergy;               //最大电力值
        public int RepertoryLatticeNum;     //库存格数
        public int CD;                      //锁定RGB设备冷却时间
        public int Recharge;                //RGB设备充能增益系数
        public string Model;                //模型名称

        /// <summary>
        /// Same packing as Building. For example, ID 5 and level 1 give 5 &lt;&lt; 16 = 327680,
        /// plus 1 = 327681.
        /// </summary>
        public static int MakeKey(int id, int level) { return (id << 16) + level; }
        public int Key() { return Depot.MakeKey(ID, Level); }
    }

	public class DepotManager : TableManager<Depot, DepotManager>
	{
		public override string TableName() { return "Depot"; }
		/// <summary>
		/// Packs id and level before the inherited single-key lookup, so a Depot is never found by
		/// ID alone.
		/// </summary>
		public Depot GetItem(int id,int level)
		{
			return GetItem(Depot.MakeKey(id, level));
		}
	}
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class EpicData : ITableItem
	{
		public int ID;
		public string NAME;
		public int CAMP;
		public int Key()
		{
			return ID;
		}
	}

	/// <summary>
	/// Adds a cached list copy of the whole table on top of the standard lookups.
	/// </summary>
	public class EpicDataManager : TableManager<EpicData, EpicDataManager>
	{
		public override string TableName()
		{
			return "EpicData";
		}

		/// <summary>
		/// Cache filled on the first call to GetAllEpicData, and it lives as long as this manager
		/// instance.
		/// </summary>
		List<EpicData> EpicDataList = new List<EpicData>();

		/// <summary>
		/// The first call copies every row into the cache. Later calls return the same list
		/// instance, so a caller that adds or removes entries changes what every later caller sees.
		/// If the table has no rows, the list stays empty and every call scans again.
		/// </summary>
		public List<EpicData> GetAllEpicData()
		{
			// A non-empty list is taken as already filled and returned as it is. The null branch
			// returns null rather than filling the list, because Add would throw on it.
			if (EpicDataList == null || EpicDataList.Count > 0)
			{
				return EpicDataList;
			}
			EpicData[] array = base.GetAllItem();
			for (int i = 0; i < array.Length; i++)
			{
				this.EpicDataList.Add(array[i]);
			}
			return EpicDataList;
		}
	}

	/// <summary>
	/// Rows are keyed by ID alone.
	/// </summary>
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class EpicStr : ITableItem
	{
		public int ID;
		public int Page;
		public int Line;
		public int Kind;
		public float WaitTime;
		public int Speed;
		public string TColor;
		public string Str;

		public int Key()
		{
			return ID;
		}
	}

	public class EpicStrManager : TableManager<EpicStr, EpicStrManager>
	{
		public override string TableName()
		{
			return "EpicStr";
		}
	}
}
namespace Table
{
    /// <summary>
    /// Type is read as an enum value. Under implicit fields its tag is set by alphabetical order,
    /// the same as the other fields.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Equip : ITableItem
    {
        public int ID;
        public int Level;
        public ETableEquipKind Type;
        public int UniqueID;
        public string Name;
        public string Description;
        public string Icon;
        public string Model;
        public int OverlayNum;
        public int EffectType;
        public int Duration;
        public int EffectArea;
        public float AttackSpeed;
        public int AttackValue;
        public float AttackTime;
        public int DefenceValue;
        public int CurEnergy;
        public int MaxEnergy;
        public int Accuracy;
        public int CriticalRate;
        public int CriticalDamage;
        public int ViewRadius;
        public int DesDetectEnergyUse;
        public int AddExp;
        public int AddRecharge;
        public int HealSpeed;
        public string DetailTipsPos;    //装备详情界面坐标
        public string ARCopyPortraitPos;        //竖屏
        public string ARCopyLandscapePos;       //横屏

        public int Key() { return ID; }
    }

    public class EquipManager : TableManager<Equip, EquipManager>
    {
        public override string TableName() { return "Equip"; }
    }
}
namespace Table
{
    /// <summary>
    /// Rows are keyed by (ID, Level), so each level of a fortress is its own row.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Fortress : ITableItem
    {
        public int ID;
        public string Name;               //名称
        public byte Level;                //等级
        public int UpgradeLevel;          //升级所需终端等级
        public int ConsumptionMoney;      //建造消耗金币
        public int AttackValue;           //攻击力
        public int DefenceValue;          //防御力
        public int AttackSpeed;           //攻击速度
        public int AttackRange;           //攻击有效半径（单位：米）
        public int MaxLinkDistance;       //最大连接距离（单位：米）
        public int MaxEnergy;             //最大电力属性值
        public int MaxOutNum;             //外连数量
        public int MaxInNum;              //内压数量
        public int ConsumptionEnergy;     //节点能量消耗
        public string Model;              //模型
        public float ModelHeight;           //模型高度
        public int ProduceResourceNum;      //生产资源数量
        public int ProduceResourceCycle;    //生产资源周期
        public int MaxStorageNum;           //最大库存数量
		public int FortressAwards;          //可掠夺资源上限

        /// <summary>
        /// Same packing as Building. For example, ID 10 and level 3 give 10 &lt;&lt; 16 = 655360,
        /// plus 3 = 655363. The byte Level keeps the low part below 256.
        /// </summary>
        public static int MakeKey(int id, int level) { return (id << 16) + level; }
        public int Key() { return MakeKey(ID, Level); }

    }

    public class FortressManager : TableManager<Fortress, FortressManager>
    {
        public override string TableName() { return "Fortress"; }

        /// <summary>
        /// Packs id and level before the inherited single-key lookup. Rows built by
        /// MakeTempFortressTbInfo are not in this table, so this lookup never returns them.
        /// </summary>
        public Fortress GetItem(int id, int level)
        {
            return GetItem(Fortress.MakeKey(id, level));
        }
    }
}
namespace Table
{
    /// <summary>
    /// Rows are keyed by ID alone, with no level in the key, so each ID is one row.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class FortressMiracle : ITableItem
    {
        public int ID;
        public string Name;               //名称
        public byte Level;                //等级
        public string Description;        //要塞描述
        public string Image;              //边框图片（先放视频图片）
        public float Latitude;            //纬度
        public float Longitude;           //经度
        public string Address;            //地址
        public string CreatorName;        //创造人名字

        public int AttackValue;           //攻击力
        public int DefenceValue;          //防御力
        public int AttackSpeed;           //攻击速度
        public int AttackRange;           //攻击有效半径（单位：米）
        public int MaxLinkDistance;       //最大连接距离（单位：米）
        public int MaxEnergy;             //最大电力属性值
        public int MaxOutNum;             //外连数量
        public int MaxInNum;              //内压数量
        public int ConsumptionEnergy;     //节点能量消耗
        public int ProduceResourceNum;      //生产资源数量
        public int ProduceResourceCycle;    //生产资源周期
        public int MaxStorageNum;           //最大库存数量
		public int FortressAwards;          //可掠夺资源上限

        public int Key() { return ID; }
    }

    public class FortressMiracleManager : TableManager<FortressMiracle, FortressMiracleManager>
    {

        public override string TableName() { return "FortressMiracle"; }

        /// <summary>
        /// Builds a Fortress from a FortressMiracle so that code written for Fortress rows can use
        /// it. It copies the shared stats field by field and sets a fixed model and model height,
        /// because this row type has no Model or ModelHeight fields. Latitude, Longitude, Address,
        /// Image, Description and CreatorName are not carried over. A null miracle throws on the
        /// first field read.
        /// </summary>
        public Fortress MakeTempFortressTbInfo(FortressMiracle miracle)
        {
            // A new object is made on each call and is not added to any table, so changing it
            // affects no manager. Its Key() packs miracle.ID with miracle.Level.
            Fortress temFortress = new Fortress();
            temFortress.ID = miracle.ID;
            temFortress.Name = miracle.Name;
            temFortress.Level = miracle.Level;
            temFortress.UpgradeLevel = miracle.Level;
            temFortress.ConsumptionMoney = miracle.ConsumptionEnergy;
            temFortress.AttackValue = miracle.AttackValue;
            temFortress.DefenceValue = miracle.DefenceValue;
            temFortress.AttackSpeed = miracle.AttackSpeed;
            temFortress.AttackRange = miracle.AttackRange;
            temFortress.MaxLinkDistance = miracle.MaxLinkDistance;
            temFortress.MaxEnergy = miracle.MaxEnergy;
            temFortress.MaxOutNum = miracle.MaxOutNum;
            temFortress.MaxInNum = miracle.MaxInNum;
            temFortress.ConsumptionEnergy = miracle.ConsumptionEnergy;
            temFortress.ProduceResourceNum = miracle.ProduceResourceNum;                //生产资源数量
            temFortress.ProduceResourceCycle = miracle.ProduceResourceCycle;            //生产资源周期
            temFortress.MaxStorageNum = miracle.MaxStorageNum;
			temFortress.FortressAwards = miracle.FortressAwards;
            temFortress.Model = "model__jz_qiji_001";       //默认模型
            temFortress.ModelHeight = 37.59f;                   //模型高度
            return temFortress;
        }


    }
}
namespace Table
{
    /// <summary>
    /// Rows are keyed by ID alone.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class FortressRes : ITableItem
    {
        public int ID;
        public int ProduceResourceID;               //生产资源gid
        public int ProduceResourceCycle;            //生产资源生产周期
        public int ProduceResourceNum;              //生产资源数量

        public int Key() { return ID; }
    }

    public class FortressResManager : TableManager<FortressRes, FortressResManager>
    {
        public override string TableName() { return "FortressRes"; }

    }
}
namespace Table
{
    /// <summary>
    /// Each row pairs an ID with one default value, so a lookup by ID gives one default number.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class InitData : ITableItem
    {
        public int ID;                      //ID
        public int Number;                  //默认值

        public int Key() { return ID; }
    }

    public class InitDataManager : TableManager<InitData, InitDataManager>
    {
        public override string TableName() { return "InitData"; }
    }
}
