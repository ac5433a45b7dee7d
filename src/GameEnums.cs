// Request ids, string ids and kind values that the files use under names of their own. Each
// request id is the command whose reply handler fits (HttpHandler.OnMsg); the ones with no
// handler take ids the dispatch leaves free.

public enum EHttpType
{
    ARBattleEnd = 83,
    UseTerminalEquip = 92,
    UseArSpeReset = 47,
    ResetSpecialBuff = 48,
}

public static class EClientHttpType
{
    public const int FortressCharge = 30;
    public const int FortressFightPlayerInfo = 85;
    public const int FortressDetail = 36;
    public const int FortressAttributeDetail = 95;
    public const int FortressProductionEfficiency = 120;
    public const int CollectResource = 115;
    public const int OccupyFortress = 116;
    public const int UpgradeLevel = 121;
    public const int FortAFightEnd = 44;
}

public static class EGameClientRequestID
{
    public const int EGACRequest_FortressSingleInfo = 36;
    public const int EGACRequest_FortressStationDetailInfo = 95;
    public const int EGACRequest_FortressOutputInfo = 120;
}

public enum EFortressPveOpCmd
{
    buildStatusCDone = 67,
    buildDestroy1 = 94,
    buildStatusDone = 108,
}

public enum EMsgCfg
{
    BagInfo = 17,
    FortressIntrusionEnd = 64,
    FortressBattleEnd = 65,
    ItemUse = 81,
    FortressInfo = 49,
}

public enum EM_REQ
{
    CHANGE_PLAYER_NAME = 5,
    SQUARE_OPEN = 124,
}

public enum EReqType
{
    Chat = 9,
    ApplyAddFriend = 56,
    QuerySythesisAllMaterial = 75,
    FindOtherPlayer = 84,
}

public enum EHttpReqType
{
    addFriend = 56,
    getFriendList = 60,
    AskTrade = 76,
}

public enum EHTTP_REQ
{
    REQ_CARRY_EQUIPMENT = 69,
    REQ_UN_CARRY_EQUIPMENT = 70,
    REQ_CHANGE_EQUIP = 119,
}

public enum EMSG_CMD
{
    C2S_Fortress_UpgradeBuild = 66,
    C2S_Fortress_SpeedUp = 107,
    C2S_Fortress_RemoveBuild = 118,
}

// Strdictionary ids.
public enum EStringTable
{
    E_String_Base_Max_Energy = 146,
    E_String_Fortress_Base_Abandon = 147,
    E_String_Fortress_Base_Abandon_When_Battle = 148,
}

public enum EUIDes
{
    fortressTowerLvMax = 149,
    fortressLvLimit = 150,
    CanNotUpgradeBulding = 151,
}

public static class UIString
{
    public const int STRING_ID_261 = 261;
}

public static class ERROR_CODE
{
    public const int PLAYERELECTRICENERGYNOTENOUGH = 105;
}

// Camps, in the values of ECampType (green 1, blue 2, none 3).
public enum ECAMP
{
    Green = 1,
    Blue = 2,
}

public enum CampType
{
    green = 1,
    blue = 2,
}

public enum EPLAYER_CAMP_TYPE
{
    RED = 1,
    BLUE = 2,
    NULL = 3,
}

public enum EPlayerColor
{
    GreenCamp = 1,
    BlueCamp = 2,
    WhiteCamp = 3,
}

// PackItem.type: 3 a common item, 6 a fortress key; item 18 is the key.
public enum ITEMTYPE
{
    KEY = 6,
}

public enum ItemBagType
{
    FortressKey = 6,
}

public enum EBagType
{
    PackItemItem = 3,
    PackItemKey = 6,
}

public enum ITEMSUBTYPE
{
    KEY = 18,
}

// The fortressId argument of the bag calls: 0 for anything but a key.
public enum ERoldType
{
    Main = 0,
}

// Building.BuildId of the core (the building of the core item 7131) and the hospital (the repair
// station); 1 is the turret, which the copy's build list must show.
public enum EFortressBuildType
{
    Core = 13,
    Hospital = 30,
}

// tb_lms.talk_issend: 0 sent by this player, 1 received.
public enum EPRIVATEMSGTYPE
{
    SEND = 0,
    RECEIVE = 1,
}

public enum Layer
{
    UI = 5,
}

public static class TagConfig
{
    public const string mUploadHeadName = "UploadHead";
}

public static class StationDefine
{
    public enum enBuildStat
    {
        Normal = 0,
        NewBuild = 1,
        LevelUp = 2,
    }

    public enum enCamp
    {
        Green = 1,
        Blue = 2,
        Neutral = 3,
    }

    public enum StationCoyType
    {
        BossExtra = 0,
    }
}
