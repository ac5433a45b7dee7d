/*
 * Holds game-wide tuning values (camera heights, level caps, timeouts, chat limits, map monster
 * and copy spawn ranges, movement speeds and more) in one shared instance reached through GetIns.
 * Init chooses the table source from PSysConfig's mUseLocalRes flag, parses it with
 * PCommon.LoadTable, then fills the fields in a fixed order, one row per field, always reading
 * column 1. Until Init has run with a table found, every field keeps its zero default, so Init
 * must be called before any caller reads these values.
 */
using UnityEngine;

public class PGlobalSetting
{
    /// <summary>
    /// Backing store for the shared instance; it stays null until GetIns is first read.
    /// </summary>
    private static PGlobalSetting ins;
    //摄像机高度
    public float mCameraHeight;
    //摄像机移动最小高度
    public float mCameraMinHeight;
    //摄像机移动最大高度
    public float mCameraMaxHeight;
    //摄像机滚动条移动一段的高度
    public float mCameraDLTHeight;
    //摄像机Euler角度
    public float mCameraEulerangle;
    //据点最大等级
    public int mFortressMaxLevel;
    //终端最大等级
    public int mTerminalMaxLevel;
    //仓库最大等级
    public int mDepotMaxLevel;
    //短连接超时范围
    public int mShortLinkTimeOutMin;
    /// <summary>
    /// Upper bound of the short-link timeout range whose lower bound is the field above; the two
    /// come from consecutive rows 8 and 9.
    /// </summary>
    public int mShortLinkTimeOutMax;
    //屏幕范围
    public int mScreenMaxRange;
    //据点最小距离
    public int mFortressMinDis;
    //仓库最小距离
    public int mDepotMinDis;
    //聊天框聊天记录显示条数
    public int mDefaultViewChatNum;
    //自己据点采集次数
    public int mFortressCollectOwn;
    //阵营据点采集次数
    public int mFortressCollectCamp;
    //敌对据点采集次数
    public int mFortressCollectEnemy;
    //进入副本CD时间
    public int mPlayerEnterCopyCD;
    //据点副本推荐功能略大于玩家的等级
    public int mCopyBaseCD;
    //据点副本钥匙尝试范围
    public int mFortressKeyRand;
    //据点密码清除间隔
    public int mFortressCleanStamp;
    //据点采集次数上线
    public int mFortressCollectMax;
    //默认朝向
    public int mDefaultForward;
    //请求图片链接如果未成功的跳出时间，单位秒
    public int mUpPicOutTime;
    //请求图片链接间隔时间,单位毫秒
    public int mUpPicConnectTime;
    //据点建筑最高等级
    public int mFortressBuildingLevelMax;
    //可重新占据据点CD
    public int mFortressRecontrolCD;
    //能量低于X%，弹出能量提示
    public int mEnergyLowWarning;
    //地图野怪存活最小时间
    public int mMapNpcLiveMinTime;
    //地图野怪存活最大时间
    public int mMapNpcLiveMaxTime;
    //视野内地图野怪最小数量
    public int mMapNpcViewNumMin;
    //视野内地图野怪最大数量
    public int mMapNpcViewNumMax;
    //非视野内地图野怪最小数量
    public int mMapNpcOutViewNumMin;
    //非视野内地图野怪最大数量
    public int mMapNpcOutViewNumMax;
    //地图野怪刷新最小时间
    public int mMapNpcRCreateMinTime;
    //地图野怪刷新最大时间
    public int mMapNpcRCreateMaxTime;
    //地图野怪最小刷新数量
    public int mMapNpcRCreateMinNum;
    //地图野怪最大刷新数量
    public int mMapNpcRCreateMaxNum;
    //地图野怪最低等级
    public int mMapNpcMinLevel;
    //地图野怪最高等级
    public int mMapNpcMaxLevel;
    //根据据点密码的勾取得到的剩余能量
    public int mFortressCopyMinEnergy;
    //面积参考值
    public int mAreaReferenceValue;
    //小于3系数
    public int mAreaCoefficientLessThen3;
    //小于等于10大于3系数
    public int mAreaCoefficientBetween3And10;
    //小于等于50大于10系数
    public int mAreaCoefficientBetween10And50;
    //大于50系数
    public int mAreaCoefficientGreaterThan50;
    //存活最小时间
    public int mARCopyLiveMinTime;
    //存活最大时间
    public int mARCopyLiveMaxTime;
    //进入视野后随机的最小数量
    public int mARCopyPerLoginCreateCopyMinNumOutView;
    //进入视野后随机的最大数量
    public int mARCopyPerLoginCreateCopyMaxNumOutView;
    //每次重新生成数量最小时间
    public int mARCopyPerCreateCopyMinTime;
    //每次重新生成数量最大时间
    public int mARCopyPerCreateCopyMaxTime;
    //每次重新生成数量最小数量
    public int mARCopyPerCreateCopyMinNum;
    //每次重新生成数量最大数量
    public int mARCopyPerCreateCopyMaxNum;
    //最低等级 - 等级差
    public int mARCopyMinLevelMinusValue;
    //最高等级 + 等级差
    public int mARCopyMaxLevelPlusValue;
    //聊天输入框字符创上限
    public int mChatInputCharacterLimit;
    //箱子出现存活时间
    public int mChestActiveTime;
    //公聊输入CD时间
    public int mPublicChatInputCDTime;
    //私聊输入CD时间
    public float mPrivateChatInputCDTime;
    //采集得到据点资源的数量的动画早就时间
    public int mFortressCollectMaxNumCDTime;
    //玩家普通状态移动速度
    public int mPlayerNormalSpeed;
    //玩家坐骑状态移动速度
    public int mPlayerCarSpeed;
    //骑乘状态时间
    public int mPlayerRidingStateCDTime;
    //飞行状态时间
    public int mPlayerAircraftStateCDTime;
    //玩家飞行状态移动速度
    public int mPlayerAircraftSpeed;
    //玩家骑乘状态CD延迟时间
    public int mPlayerRidingStateDelayTime;
    //据点采集中，挖到钥匙
    public int mFortresskeyRandMinNum;
    /// <summary>
    /// Upper bound paired with mFortresskeyRandMinNum; both come from consecutive rows, 67 and 68.
    /// </summary>
    public int mFortresskeyRandMaxNum;
    /// <summary>
    /// Read with ToFloat from row 69, and DecomposeMaxCoefficient from row 70, so these two rows
    /// may hold fractional values while their int neighbours may not.
    /// </summary>
    public float DecomposeMinCoefficient;
    public float DecomposeMaxCoefficient;

    /// <summary>
    /// These three ints come from rows 71, 72 and 73, in this order.
    /// </summary>
    public int PlayerIdConfuseNum;
    public int PlayerIdConfuseNum2;
    public int PlayerIdConfuseNum3;

    /// <summary>
    /// Filled from the final row the table must have, row 74, parsed as a float.
    /// </summary>
    public float MainMapChatTime;

    /// <summary>
    /// Creates the instance on first access and returns that same object on every later call;
    /// creating it does not load anything, so its fields are zero until Init runs.
    /// </summary>
    public static PGlobalSetting GetIns //get singleton.
    {
        get
        {
            if (ins == null)
            {
                ins = new PGlobalSetting();
            }
            return ins;
        }
    }


    /// <summary>
    /// Fills every field from the global settings table; calling it again overwrites the values
    /// with a fresh read, and if no table is found it returns without touching any field.
    /// </summary>
    public void Init()
    {
        TextAsset asset = null;

        if (PSysConfig.GetIns.mUseLocalRes)
        {
            // The as cast yields null when the resource is missing or is not a TextAsset, which
            // the null check below turns into a silent no-op.
            asset = Resources.Load("Table/GlobalSetting") as TextAsset;
        }
        else
        {
            // The remote path looks the text up by a flattened key rather than by the folder path
            // used for local resources.
            asset = PResMgr.GetTxt("table__globalsetting");
        }

        // There is no error or fallback when the asset is absent; earlier values, or zero
        // defaults, remain in place.
        if(asset != null)
        {
            // Each inner array is one row; only index 1 is used, so every row needs at least two
            // columns.
            string[][] result = PCommon.LoadTable(asset.text);

            // Row cursor shared by all the reads below: each read takes the current row and
            // advances by one, so a field's row is set only by its position in this list.
            // Inserting, removing or reordering a table row shifts every later field, and a table
            // with fewer than 75 rows throws once the cursor passes its end.
            int i = 0;//默认为0

            // Trace: i starts at 0, so row 0 goes to mCameraHeight and i becomes 1; row 1 then
            // goes to mCameraMinHeight, and so on.
            mCameraHeight = result[i++][1].ToFloat();   //摄像机高度
            mCameraMinHeight = result[i++][1].ToFloat();   //摄像机移动最小高度
            mCameraMaxHeight = result[i++][1].ToFloat();   //摄像机移动最大高度
            mCameraDLTHeight = result[i++][1].ToFloat();   //摄像机滚动条移动一段的高度
            mCameraEulerangle = result[i++][1].ToFloat();   //摄像机Euler角度
            mFortressMaxLevel = result[i++][1].ToInt();//据点最大等级
            mTerminalMaxLevel = result[i++][1].ToInt();//终端最大等级
            mDepotMaxLevel = result[i++][1].ToInt();//仓库最大等级
            // Rows 8 and 9 form the min/max pair for the short-link timeout.
            mShortLinkTimeOutMin = result[i++][1].ToInt();   //短连接超时范围
            mShortLinkTimeOutMax = result[i++][1].ToInt();  
            mScreenMaxRange = result[i++][1].ToInt();   //屏幕范围
            mFortressMinDis = result[i++][1].ToInt();   //据点最小距离
            mDepotMinDis = result[i++][1].ToInt();  //仓库最小距离
            mDefaultViewChatNum = result[i++][1].ToInt();   //聊天框聊天记录显示条数
            mFortressCollectOwn = result[i++][1].ToInt();   //自己据点采集次数
            mFortressCollectCamp = result[i++][1].ToInt();  //阵营据点采集次数
            mFortressCollectEnemy = result[i++][1].ToInt(); //敌对据点采集次数
            mPlayerEnterCopyCD = result[i++][1].ToInt();    //进入副本
            mCopyBaseCD = result[i++][1].ToInt();   //据点副本推荐功能略大于玩家的等级
            mFortressKeyRand = result[i++][1].ToInt();  //据点副本钥匙尝试范围
            mFortressCleanStamp = result[i++][1].ToInt();   //据点密码清除间隔
            mFortressCollectMax = result[i++][1].ToInt();   //据点采集次数上线
            mDefaultForward = result[i++][1].ToInt();   //默认朝向
            mUpPicOutTime = result[i++][1].ToInt();   //请求图片链接如果未成功的跳出时间，单位秒
            mUpPicConnectTime = result[i++][1].ToInt();   //请求图片链接间隔时间
            mFortressBuildingLevelMax = result[i++][1].ToInt(); //据点建筑最高等级
            mFortressRecontrolCD = result[i++][1].ToInt(); //可重新占据据点
            mEnergyLowWarning = result[i++][1].ToInt(); //能量低于X%，弹出能量提示
            mMapNpcLiveMinTime = result[i++][1].ToInt();    //地图野怪存活最小时间
            mMapNpcLiveMaxTime = result[i++][1].ToInt();    //地图野怪存活最大时间
            mMapNpcViewNumMin = result[i++][1].ToInt();//视野内地图野怪最小数量
            mMapNpcViewNumMax = result[i++][1].ToInt();//视野内地图野怪最大数量
            mMapNpcOutViewNumMin = result[i++][1].ToInt();//非视野内地图野怪最小数量
            mMapNpcOutViewNumMax = result[i++][1].ToInt();//非视野内地图野怪最大数量
            mMapNpcRCreateMinTime = result[i++][1].ToInt();//地图野怪刷新最小时间
            mMapNpcRCreateMaxTime = result[i++][1].ToInt();//地图野怪刷新最大时间
            mMapNpcRCreateMinNum = result[i++][1].ToInt();//地图野怪最小刷新数量
            mMapNpcRCreateMaxNum = result[i++][1].ToInt();//地图野怪最大刷新数量
            mMapNpcMinLevel = result[i++][1].ToInt();//地图野怪最低等级
            mMapNpcMaxLevel = result[i++][1].ToInt();   //地图野怪最高等级
            // Row 40.
            mFortressCopyMinEnergy = result[i++][1].ToInt();
            mAreaReferenceValue = result[i++][1].ToInt();   //面积参考值
            mAreaCoefficientLessThen3 = result[i++][1].ToInt();   //小于3系数
            mAreaCoefficientBetween3And10 = result[i++][1].ToInt();   //小于等于10大于3系数
            mAreaCoefficientBetween10And50 = result[i++][1].ToInt();   //小于等于50大于10系数
            mAreaCoefficientGreaterThan50 = result[i++][1].ToInt();   //大于50系数
            mARCopyLiveMinTime = result[i++][1].ToInt();   //存活最小时间
            mARCopyLiveMaxTime = result[i++][1].ToInt();   //存活最大时间
            mARCopyPerLoginCreateCopyMinNumOutView = result[i++][1].ToInt();   //进入视野后随机的最小数量
            mARCopyPerLoginCreateCopyMaxNumOutView = result[i++][1].ToInt();   //进入视野后随机的最大数量
            mARCopyPerCreateCopyMinTime = result[i++][1].ToInt();   //每次重新生成数量最小时间
            mARCopyPerCreateCopyMaxTime = result[i++][1].ToInt();   //每次重新生成数量最大时间
            mARCopyPerCreateCopyMinNum = result[i++][1].ToInt();   //每次重新生成数量最小数量
            mARCopyPerCreateCopyMaxNum = result[i++][1].ToInt();   //每次重新生成数量最大数量
            mARCopyMinLevelMinusValue = result[i++][1].ToInt();   //最低等级 - 等级差
            mARCopyMaxLevelPlusValue = result[i++][1].ToInt();   //最高等级 + 等级差
            mChatInputCharacterLimit = result[i++][1].ToInt();   //聊天输入框字符创上限
            mChestActiveTime = result[i++][1].ToInt();   //箱子出现存活时间
            mPublicChatInputCDTime = result[i++][1].ToInt();   //公聊输入CD时间
            // Row 59 is parsed with ToFloat, unlike the public chat cooldown in row 58, which is
            // parsed as an int.
            mPrivateChatInputCDTime = result[i++][1].ToFloat();   //私聊输入CD时间
            mFortressCollectMaxNumCDTime = result[i++][1].ToInt();   //采集得到据点资源的数量的动画早就时间
            mPlayerNormalSpeed = result[i++][1].ToInt();   //玩家普通状态移动速度
            mPlayerCarSpeed = result[i++][1].ToInt();   //玩家坐骑状态移动速度
            mPlayerRidingStateCDTime = result[i++][1].ToInt();   //骑乘状态时间
            mPlayerAircraftStateCDTime = result[i++][1].ToInt();   //飞行状态时间
            mPlayerAircraftSpeed = result[i++][1].ToInt();   //玩家飞行状态移动速度
            mPlayerRidingStateDelayTime = result[i++][1].ToInt();   //玩家骑乘状态CD延迟时间
            // Rows 67 and 68 give the key range bounds.
            mFortresskeyRandMinNum = result[i++][1].ToInt();
            mFortresskeyRandMaxNum = result[i++][1].ToInt();
            // Rows 69 and 70.
            DecomposeMinCoefficient = result[i++][1].ToFloat();
            DecomposeMaxCoefficient = result[i++][1].ToFloat();

            PlayerIdConfuseNum = result[i++][1].ToInt();
            PlayerIdConfuseNum2 = result[i++][1].ToInt();
            PlayerIdConfuseNum3 = result[i++][1].ToInt();

            // The last read, at row 74; any rows after it are ignored.
            MainMapChatTime = result[i++][1].ToFloat();
        }
    }
}
