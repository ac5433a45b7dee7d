/*
 * Holds process-wide static settings: game state and pause flags, constants, text colours with
 * matching rich-text tags, chat and UI format strings, and save key names. It also offers helpers
 * for number and time formatting, colour building, name checks, screen scaling and GPS distance.
 * LargeNumberToString, DivideDescription and the SecondToHMS family all share the one
 * StringBuilder mSb; each clears it before appending and returns a fresh string. ImproperChar
 * reads the list that InitImproperChar builds, so that method must run first. Setting Pause also
 * drives Time.timeScale.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using UnityEngine;
using Table;
using UnityEngine.UI;
using System.Text.RegularExpressions;

public class Global
{
    public static EGameState GameState = EGameState.GAME_NONE;
    public static bool NewMailCome = false;
    public const int ReviveBuffId = 500;

	public static bool PauseAll = false;
    public static bool GuideMode = false;
    public static int GuideRole = 0;
	public const int MiracleID = 100000;
	public const float RefreshCampAreaTime = 300.0f;
	public const float CampAreaSpeed = 5.0f;
	public const float CampAreaBgEffectTime = 5.0f;

	public const int NumberOfTradeBox = 4;

    /// <summary>
    /// This is in kilometres; GetDistance multiplies by 1000 at the end to return metres.
    /// </summary>
    private const double EARTH_RADIUS = 6378.137;

    //存键值Key的时候需要将数据类型转换为字符串类型
    public static string SaveRoleID = "RoleID";
    public static string SaveClientID = "ClientID";

	public static string AuthToken = string.Empty;

    public static bool misFirstCAPercentEff = true;

    /// <summary>
    /// Declared without an initializer, so it holds the type's default until assigned elsewhere.
    /// </summary>
    public static SmartInt TotalMonster;

    /// <summary>
    /// Both folders sit under Unity's per-app writable data directory and are evaluated once, on
    /// first use of the class.
    /// </summary>
    public static string DBPath = Application.persistentDataPath + "/DB";
    public static string PhotoPath = Application.persistentDataPath + "/ImageCache";
    public static float ScreenRate = 1f;

	/// <summary>
	/// Scratch buffer shared by the string helpers below; each one resets Length to 0 before use.
	/// </summary>
	public static StringBuilder mSb = new StringBuilder(16);

    /// <summary>
    /// Each colour here takes its hex without a leading '#'. Its hex matches the rich-text tag of
    /// the same name below, so change both together.
    /// </summary>
    public static Color TxtColorWorld = Set16RGBAColor("b863ee");

    public static Color TxtColorCampBlue = Set16RGBAColor("3fc6e7");

    public static Color TxtColorCampGreen = Set16RGBAColor("5dd73f");

    public static Color TxtColorSys = Set16RGBAColor("cc3e3e");

    public static Color TxtColorChat = Set16RGBAColor("afa089");

    public static Color TxtColorYellow = Set16RGBAColor("bf7c35");

    public static Color TxtColorAddress = Set16RGBAColor("707070");


    /// <summary>
    /// These are rich-text opening tags, closed by TxtColorEndStr.
    /// </summary>
    public static string TxtColorWorldStr = "<color=#b863ee>";

    public static string TxtColorCampBlueStr = "<color=#3fc6e7>";

    public static string TxtColorCampGreenStr = "<color=#5dd73f>";

    public static string TxtColorSysStr = "<color=#cc3e3e>";

    public static string TxtColorChatStr = "<color=#afa089>";

    public static string TxtColorYellowStr = "<color=#bf7c35>";

    public static string TxtColorAddressStr = "<color=#707070>";

    public static string TxtColorEndStr = "</color>";



	public static Color WorldChannelColor = new Color(0.737f, 0.369f, 1.0f, 0.706f);

	public static Color GuildChannelColor = new Color(1.0f, 0.635f, 0.243f, 0.784f);

	public static Color PrivateChannelColor = new Color(1.0f, 0.361f, 0.443f, 0.784f);

	//阵营颜色

	public static Color CampChannelBlueColor = SetIntRGBAColor(74, 209, 247, 200);

	/// <summary>
	/// SetIntRGBAColor divides by 255, so an alpha of 200 becomes about 0.784.
	/// </summary>
	public static Color CampChannelGreenColor = SetIntRGBAColor(82, 214, 26, 200);

	public static Color CampChannelWhiteColor = SetIntRGBAColor(251, 237, 171, 200);

	public static Color ViewCircleBlue = SetIntRGBAColor(74, 209, 247, 255);

	public static Color ViewCircleGreen = SetIntRGBAColor(91, 247, 25, 255);

	public static Color ViewCircleWhite = SetIntRGBAColor(251, 237, 171, 255);

	public static Color PrivateChatListChooseNameColor = SetIntRGBAColor(255, 207, 158, 255);
	public static Color PrivateChatListChooseContectColor = SetIntRGBAColor(255, 132, 75, 255);

	public static Color PrivateChatListNormalNameColor = SetIntRGBAColor(219, 252, 255, 255);
	public static Color PrivateChatListNormalContectColor = SetIntRGBAColor(198, 219, 211, 255);

	//罗盘颜色
	public static Color GPSLightRed = SetIntRGBAColor(255, 72, 0, 255);
	public static Color GPSLightYellow = SetIntRGBAColor(255, 255, 72, 255);
	public static Color GPSLightGreen = SetIntRGBAColor(72, 255, 0, 255);

	//主界面颜色
	public static Color MainUIColorGreen = SetIntRGBAColor(54, 118, 51, 255);
	public static Color MainUIBtnColorGreen = SetIntRGBAColor(120, 189, 50, 255);
	public static Color MainUIBtnChoseGreen = SetIntRGBAColor(199, 255, 0, 255);

	public static Color MainUIColorBlue = SetIntRGBAColor(75, 210, 255, 255);
	public static Color MainUIBtnColorBlue = SetIntRGBAColor(178, 236, 255, 255);
	public static Color MainUIBtnChoseBlue = SetIntRGBAColor(218, 245, 255, 255);

	public static Color MainUIColorWhite = SetIntRGBAColor(255, 157, 53, 255);

	/// <summary>
	/// 排行榜
	/// </summary>
	public static Color RankListSelfColor = SetIntRGBAColor(255, 151, 71, 255);
	public static Color RankListOtherColor = SetIntRGBAColor(81, 188, 255, 255);


	public static Color KeyConnectColor = new Color(1f, 0.6863f, 0.4039f);
	public static Color KeyConnectChoseColor = new Color(0.8745f, 0.2902f, 0.2902f);

	/// <summary>
	/// AR界面
	/// </summary>
	public static Color CopyBlockBlue1 = new Color(0.2784f, 0.5765f, 0.949f, 0.3f);
	public static Color CopyBlockBlue2 = new Color(0.1725f, 0.2039f, 0.8f, 0.3f);
	public static Color CopyBlockGree1 = new Color(0.1176f, 1.0f, 0f, 0.3f);
	public static Color CopyBlockGree2 = new Color(0.051f, 0.4274f, 0f, 0.3f);


    public static Color HideColor = new Color(1, 1, 1, 0);
    public static Color ShowColor = new Color(1,1,1,1);

    /// <summary>
    /// This is the alpha value alone, on the 0 to 1 scale.
    /// </summary>
    public static float ButtonUnableTextColorA = 0.196f;

	public static Color InsufficientLevel = SetIntRGBAColor(255, 24, 24, 255);


	public static string mBlueName = "守护者";
	public static string mGreenName = "先驱者";
	public static string mWhiteName = "阵营";
	
	public static string mWorldStr = "[全球]";
	public static string mCampStr = "[阵营]";

	/// <summary>
	/// Argument {0} goes before {1} and the message {2} follows the full-width colon;
	/// mFormateString wraps the first two in a name link tag.
	/// </summary>
	public static string mFormateStringWithoutFormat = "{0}{1}：{2}";
	public static string mFormateString = "<ahref=name>{0}{1}</a>：{2}";
	public static string mFormateNameString = "{0}{1}：";
	/// <summary>
	/// Only {1} is used, so when it is formatted with the same arguments as the strings above, only
	/// the second argument appears.
	/// </summary>
	public static string mFormateMsgString = "{1}";

	public static string mBlueImg = "sprite__zy_blue";
	public static string mGreenImg = "sprite__zy_green";
	public static string mWhiteImg = "sprite__zy_white";

	public static string mARCopyTxt = "无要求";
	public static string mARCopyTxtKill = "全部消灭";
	/// <summary>
	/// {0} is filled in with string.Format by the caller.
	/// </summary>
	public static string mARCopyTxtTime = "小于{0}秒";
	public static string mARCopyTxtEnergy = "小于{0}能量值";


	public static string mMSGBattleProgressName = "<ahref=name>";
	public static string mMSGBattleProgressFrom = "<ahref=from>";
	public static string mMSGBattleProgressTo = "<ahref=to>";
	public static string mMSGBattleProgressEnd = "</a>";

	
	public static string mMeter = string.Empty;

	public static void Initialize()
	{
	}

	public static int CurGuideID = 0;	//当前新手引导ID.
	public static int CurStep = 1;		//当前新手引导步骤ID.

    static bool mPause = false;
    /// <summary>
    /// Writing true sets Time.timeScale to 0, which freezes scaled time such as Time.deltaTime and
    /// physics; writing false restores it to 1.
    /// </summary>
    public static bool Pause
    {
        get { return mPause; }
        set
        {
            mPause = value;
            if (mPause)
            {
                Time.timeScale = 0f;
            }
            else
            {
                Time.timeScale = 1f;
            }
        }
    }

    static List<string> mImproperCharList;

	/// <summary>
	/// Entries are substrings, not single characters: "delete" is removed as a whole word, and the
	/// last entry is the full-width space.
	/// </summary>
	public static void InitImproperChar()
	{
		mImproperCharList = new List<string>();
		mImproperCharList.Add("`");
		mImproperCharList.Add("~");
		mImproperCharList.Add("!");
		mImproperCharList.Add("@");
		mImproperCharList.Add("#");
		mImproperCharList.Add("$");
		mImproperCharList.Add("%");
		mImproperCharList.Add("^");
		mImproperCharList.Add("&");
		mImproperCharList.Add("*");
		mImproperCharList.Add("(");
		mImproperCharList.Add(")");
		mImproperCharList.Add("-");
		mImproperCharList.Add("+");
		mImproperCharList.Add("=");
		mImproperCharList.Add("[");
		mImproperCharList.Add("]");
		mImproperCharList.Add("{");
		mImproperCharList.Add("}");
		mImproperCharList.Add("|");
		mImproperCharList.Add("\\");
		mImproperCharList.Add("/");
		mImproperCharList.Add("?");
		mImproperCharList.Add(":");
		mImproperCharList.Add(";");
		mImproperCharList.Add(",");
		mImproperCharList.Add("\"");
		mImproperCharList.Add("'");
		mImproperCharList.Add(".");
		mImproperCharList.Add(" ");
		mImproperCharList.Add("<");
		mImproperCharList.Add(">");
		mImproperCharList.Add("delete");
        mImproperCharList.Add("　");
    }

	//将long转为DataTime
	public static DateTime JSLongToDataTime(long longTime)
	{
		// Ticks are 100 ns, so milliseconds times 10000 gives ticks. Only the whole-hour part of
		// the local UTC offset, taken at the current moment, is added. For example, 1000 ms with
		// an offset of +8 hours yields the Unix epoch plus 8 h 1 s.
		long lTime = new DateTime(1970, 1, 1).Ticks + longTime * 10000L + TimeZone.CurrentTimeZone.GetUtcOffset(DateTime.Now).Hours * 3600 * 10000000L;
		return new DateTime(lTime);
	}

	public static string LargeNumberToString(int longnum)
	{
		mSb.Length = 0;

		if (longnum > 10000000000)
		{
			mSb.Append((longnum / 1000000000).ToString());
			mSb.Append("B");
		}
		else if (longnum > 10000000)
		{
			// Integer division truncates, so 12345678 becomes "12M", 25000 becomes "25K" and
			// exactly 10000 stays "10000". Negative values fall through to the plain branch.
			mSb.Append((longnum / 1000000).ToString());
			mSb.Append("M");
		}
		else if (longnum > 10000)
		{
			mSb.Append((longnum / 1000).ToString());
			mSb.Append("K");
		}
		else
		{
			mSb.Append(longnum.ToString());			
		}

		return mSb.ToString();
	}

	/// <summary>
	/// Maps 0 to 255 channels onto Unity's 0 to 1 floats by dividing by 255.
	/// </summary>
	public static Color SetIntRGBAColor(int r, int g, int b, int a)
	{
		float rr = (float)r / 255;
		float gg = (float)g / 255;
		float bb = (float)b / 255;
		float aa = (float)a / 255;
		Color color = new Color(rr, gg, bb, aa);
		return color;
	}


	/// <summary>
	/// Reads exactly six hex digits with no leading '#' as RRGGBB, and takes alpha as a separate 0
	/// to 255 value. For example, "ff8000" gives r 1, g about 0.502 and b 0; a shorter string makes
	/// Substring throw.
	/// </summary>
	public static Color Set16RGBAColor(string color, int a = 255)
	{
		float rr = (float)System.Int32.Parse(color.Substring(0, 2), System.Globalization.NumberStyles.HexNumber) / 255;
		float gg = (float)System.Int32.Parse(color.Substring(2, 2), System.Globalization.NumberStyles.HexNumber) / 255;
        float bb = (float)System.Int32.Parse(color.Substring(4, 2), System.Globalization.NumberStyles.HexNumber) / 255;
		float aa = (float)a / 255;
		Color cl = new Color(rr, gg, bb, aa);
		return cl;
	}

	/// <summary>
	/// Turns every '|' into a newline, so "a|b|" becomes "a\nb\n" and text without '|' comes back
	/// unchanged.
	/// </summary>
	public static string DivideDescription(string description)
	{
		string[] str = description.Split(new char[] { '|' });
		mSb.Length = 0;

		for (int nIndex = 0; nIndex < str.Length; ++nIndex)
		{
			mSb.Append(str[nIndex]);
			if (nIndex != str.Length - 1)
			{
				mSb.Append("\n");
			}
		}

		return mSb.ToString();
	}


	//屏幕空间转换为像素空间
	public static int ScreenPixelX(float x)
	{
		// Rescales a coordinate from the PScreenSet.ScreenSize reference space to real pixels,
		// truncating. With a reference width of 1920 and a screen 1080 pixels wide, x = 960 gives
		// 540.
		float screenx = Screen.width;
		return (int)(screenx * x / PScreenSet.ScreenSize.x);
	}

	public static int ScreenPixelY(float y)
	{
		float screeny = Screen.height;
		return (int)(screeny * y / PScreenSet.ScreenSize.y);
	}

	public static bool mIsCapture = false;

	public static void ChangeParColor(GameObject parobj, Color color)
	{
        // GetComponentsInChildren includes the object itself but, with no argument, skips inactive
        // children.
        ParticleSystem[] ps = parobj.GetComponentsInChildren<ParticleSystem>();
		for (int i = 0; i < ps.Length; i++)
		{
			ps[i].startColor = color;
		}
	}

	public static bool CheakNameIsLegal(string str)
	{
		// On iPhone any string passes, including an empty one.
		if (UnityEngine.Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return true;
		}
		// Needs at least one character, each being a CJK unified ideograph in the basic range, an
		// underscore, an ASCII letter or a digit.
		return Regex.IsMatch(str, @"^[\u4e00-\u9fa5_a-zA-Z0-9]+$");
	}

    /// <summary>
    /// Needs InitImproperChar to have run, since the list is otherwise null. Returns whether any
    /// listed entry occurred. newstr is empty when none did, and otherwise holds the input with
    /// every found entry removed.
    /// </summary>
    public static bool ImproperChar(string str, out string newstr)
	{
		bool res = false;

		newstr = string.Empty;

		for (int i = 0; i < mImproperCharList.Count; i++)
		{
			if (str.Contains(mImproperCharList[i]) == true)
			{
				// The first hit starts from str and later hits keep removing from newstr. For
				// example, "a b!" loses "!" and then " ", giving "ab".
				newstr = (res ? newstr : str).Replace(mImproperCharList[i], string.Empty);
				res = true;
			}
		}

		return res;
	}


	/// <summary>
	/// The float is truncated to whole seconds before splitting.
	/// </summary>
	public static string SecondToHMS(float timecount)
	{
		mSb.Length = 0;

		// Each field is padded to two digits, but hours are not capped, so 3725 gives "01:02:05"
		// and 360000 gives "100:00:00".
		if (((int)timecount / 3600) < 10)
		{
			mSb.Append("0");
		}

		mSb.Append(((int)timecount / 3600).ToString());
		mSb.Append(":");

		if (((int)timecount % 3600 / 60).ToInt() < 10)
		{
			mSb.Append("0");
		}

		mSb.Append(((int)timecount % 3600 / 60).ToInt().ToString());
		mSb.Append(":");

		if ((int)timecount % 60 < 10)
		{
			mSb.Append("0");
		}
		mSb.Append(((int)timecount % 60).ToString());

		return mSb.ToString();
	}

	/// <summary>
	/// Same layout as the float overload, without the truncation step.
	/// </summary>
	public static string SecondToHMS(int timecount)
	{
		mSb.Length = 0;

		if (timecount / 3600 < 10)
		{
			mSb.Append("0");
		}

		mSb.Append((timecount / 3600).ToString());
		mSb.Append(":");

		if ((timecount % 3600 / 60).ToInt() < 10)
		{
			mSb.Append("0");
		}

		mSb.Append((timecount % 3600 / 60).ToInt().ToString());
		mSb.Append(":");

		if (timecount % 60 < 10)
		{
			mSb.Append("0");
		}
		mSb.Append((timecount % 60).ToString());

		return mSb.ToString();
	}

	/// <summary>
	/// Builds a string of numbers and StrDicManager unit strings with ids 232, 234 and 236, each
	/// number two-digit padded.
	/// </summary>
	public static string SecondToHMSChinese(int timecount)
	{
		mSb.Length = 0;

		// Zero or negative input returns "00" followed by string 232 only.
		if (timecount <= 0)
		{
			mSb.Append("00");
			mSb.Append(Singleton<StrDicManager>.Instance.GetItem(232).Str);
			return mSb.ToString();
		}

		// The hours and minutes parts are left out when zero, but seconds are always written. For
		// example, 65 gives "01", string 234, "05", then string 236.
		if (timecount / 3600 > 0)
		{
			if (timecount / 3600 < 10)
			{
				mSb.Append("0");
			}
			mSb.Append((timecount / 3600).ToString("f0"));
			mSb.Append(Singleton<StrDicManager>.Instance.GetItem(232).Str);
		}

		if ((timecount % 3600 / 60) > 0)
		{
			if (timecount % 3600 / 60 < 10)
			{
				mSb.Append("0");
			}
			mSb.Append((timecount % 3600 / 60).ToInt().ToString());
			mSb.Append(Singleton<StrDicManager>.Instance.GetItem(234).Str);
		}

		if (timecount % 60 < 10)
		{
			mSb.Append("0");
		}

		mSb.Append((timecount % 60).ToString());
		mSb.Append(Singleton<StrDicManager>.Instance.GetItem(236).Str);
		return mSb.ToString();
	}

	/// <summary>
	/// Returns a fixed colour; the Text argument is not read.
	/// </summary>
	public static Color SetBtnUnableTxtColor(Text txt)
	{
		Color accentColor = new Color(0.403f, 0.463f, 0.502f, 1.0f);
		return accentColor;
	}


	public static Color SetBtnEnableTxtColor(Text txt)
	{
		Color accentColor = new Color(1.0f, 0.569f, 0.078f, 1.0f);
		return accentColor;
	}

	//位置转距离

	//单位是米
	public static double GetDistance(double lng1, double lat1, double lng2, double lat2)
	{
		// This is the haversine formula on a sphere of EARTH_RADIUS. Note that longitude comes
		// before latitude in the parameters.
		double radLat1 = rad(lat1);
		double radLat2 = rad(lat2);
		double a = radLat1 - radLat2;
		double b = rad(lng1) - rad(lng2);

		double result = 2 * Math.Asin(Math.Sqrt(Math.Pow(Math.Sin(a / 2), 2) + Math.Cos(radLat1) * Math.Cos(radLat2) * Math.Pow(Math.Sin(b / 2), 2)));
		result = result * EARTH_RADIUS;
		// Rounds the kilometre value to four decimals, about 0.1 m. One degree of latitude apart
		// gives about 111319.5 m.
		result = Math.Round(result * 10000) / 10000;
		return result * 1000;
	}

	/// <summary>
	/// Converts degrees to radians.
	/// </summary>
	private static double rad(double d)
	{
		return d * Math.PI / 180.0;
	}
}
