/*
 * While LBS is started, polls a location string from the Android side once per mSyncRate seconds
 * and parses it into a position, an accuracy radius and a count. The coordinates are then
 * converted with the offset formulas below. InitLBS and StartLBS open the service, StartLBS sets
 * mIsLBSStart so that UpdateCallback polls, and StopLBS ends the polling. While gaming, each new
 * reading moves mOptimalGPSPos toward the reading by at most the car speed in game units. The
 * conversion methods share float scratch fields, so each call overwrites them.
 */
using UnityEngine;
using System;

/// <summary>
/// LBS获取
/// </summary>
public class SDK_Location : PCompSingleTon<SDK_Location> {

	public bool mIsGetLocation;//是否获取成功
	public Vector2 mLocationPos;//设备gps坐标
	public Vector2 mBaiduLocationPos;//百度gps坐标
	public Vector2 mOptimalGPSPos;//采用优化后的坐标
	private int mIsRequire = -1;//是否请求到数据
	private int mIsOffRequire = -1;//请求一次数据
	private float mSyncRate = 1.0f;//同步频率
	public float mLBSRadius;
	public int mLBSSatelliteNum;
	public int mLBSCount;
	/// <summary>
	/// -1 means idle. When set to a value n, it counts down by one on each successful sync and
	/// calls MainRole.OnPauseBack when it reaches 0.
	/// </summary>
	public int mReGPSCount = -1;//处于后台时的定位计数

	private Vector3 mGPSGamePos;
	private Vector3 mLastGPSGamePos;
	private Vector2 mTempGPSPos;
	private float mGPSSpeed;
	public float mSpeedRate;

	private bool mIsLBSStart;
	private int mErrorCode;
	private string mSDKStr;
	private float ee = 0.006693421622966f;
	private float semiMajorAxis = 6378245.0f;
	private float mSyncTime;
	private float pi = 3.1415926535897932384626f;

	/// <summary>
	/// Scratch values for the conversions, shared across calls and overwritten each time; read
	/// results only from the return values.
	/// </summary>
	Vector2 gps;
	float lontitude;
	float latitude;
	float dLat;
	float dLon;
	float radLat;
	float magic;
	float sqrtMagic;
	float mgLat;
	float mgLon;
	float ret;
	
	protected override void AwakeCallback ()
	{
		mIsGetLocation = false;
		mIsLBSStart = false;
		mLocationPos = Vector2.zero;
		mOptimalGPSPos = Vector2.zero;
		mSDKStr = "SDK";
		mLBSRadius = 0;
		mLBSSatelliteNum = 0;
		mIsRequire = -1;
		mErrorCode = 0;
		mIsOffRequire = -1;
		mLBSCount = 0;
		mReGPSCount = -1;
	}
	/// <summary>
	/// 打开LBS
	/// </summary>
	public void InitLBS()
	{
		if (Application.platform == RuntimePlatform.Android) {
			SDKManager.GetIns.mMainAndroidJO.Call ("StartLocation", 1000);
		}	
	}
	/// <summary>
	/// 开启LBS
	/// </summary>
	public void StartLBS()
	{
		if (Application.platform == RuntimePlatform.Android) {
			SDKManager.GetIns.mMainAndroidJO.Call ("StartLBS");
			mIsLBSStart = true;
		}
	}
	/// <summary>
	/// 请求LBS数据
	/// </summary>
	public void RequireLBS()
	{
		if (Application.platform == RuntimePlatform.Android) {
			mIsRequire = SDKManager.GetIns.mMainAndroidJO.Call<int> ("RequireLBS");
		}
	}

	public void RequireOffLBS()
	{
		if (Application.platform == RuntimePlatform.Android) {
			mIsOffRequire = SDKManager.GetIns.mMainAndroidJO.Call<int> ("RequireOffLBS");
		}
	}

	/// <summary>
	/// 停止LBS
	/// </summary>
	public void StopLBS()
	{
		if (Application.platform == RuntimePlatform.Android) {
			SDKManager.GetIns.mMainAndroidJO.Call ("StopLBS");
			mIsLBSStart = false;
		}
	}

	protected override void UpdateCallback ()
	{
		// Runs at most once per mSyncRate seconds. mSyncTime is updated at the end even when the
		// platform check skips the read.
		if (mIsLBSStart && Time.time - mSyncTime > mSyncRate)
		{
			if (Application.platform == RuntimePlatform.Android) {
				mSDKStr = SDKManager.GetIns.mMainAndroidJO.Call<string> ("GetLocationStr");
				GGUIBugLog.Log (mSDKStr);
				if (!string.IsNullOrEmpty (mSDKStr)) {
					// Fields are comma-separated: index 1 is the result code, 2 and 3 are the
					// coordinates, 4 is the radius and, for code 61, 5 is the satellite count.
					string[] temp = mSDKStr.Split (',');
					mErrorCode = temp [1].ToInt ();
					if (mErrorCode == 61) {
						mIsGetLocation = true;
						mBaiduLocationPos = new Vector2 (temp [2].ToFloat (), temp [3].ToFloat ());
						mLocationPos = gcj_To_Gps84 (mBaiduLocationPos.x, mBaiduLocationPos.y);
						mLBSRadius = temp [4].ToFloat ();
						mLBSSatelliteNum = temp [5].ToInt ();
						mLBSCount = mLBSSatelliteNum;
					} else if (mErrorCode == 161) {
						mIsGetLocation = true;
						mBaiduLocationPos = new Vector2 (temp [2].ToFloat (), temp [3].ToFloat ());
						mLocationPos = gcj_To_Gps84 (mBaiduLocationPos.x, mBaiduLocationPos.y);
						mLBSRadius = temp [4].ToFloat ();
						mLBSSatelliteNum = 0;
						// Code 161 carries no satellite count, so mLBSCount comes from the radius.
						// A radius of 40 gives 100/40 = 2 after truncation; a zero or negative
						// radius is replaced by 10000, which gives 0.
						if (mLBSRadius <= 0) {
							mLBSRadius = 10000;
						}
						mLBSCount = (int)(100f / mLBSRadius);
					} else {
						mIsGetLocation = false;
						mLBSRadius = 0;
						mLBSSatelliteNum = 0;
						mLBSCount = 0;
					}
				}
			}
			if(mIsGetLocation)
			{
				// A zero mOptimalGPSPos marks that no reading has been taken yet, so the first one
				// is adopted as is.
				if(mOptimalGPSPos == Vector2.zero)
				{
					mOptimalGPSPos = mLocationPos;
				}else if(Global.GameState == EGameState.GAME_Gaming)
				{
					mGPSGamePos = Common.GamePosOfGps(mLocationPos.x,mLocationPos.y);
					mLastGPSGamePos = Common.GamePosOfGps(mOptimalGPSPos.x,mOptimalGPSPos.y);
					mGPSSpeed = (mGPSGamePos - mLastGPSGamePos).magnitude;
					if(mGPSSpeed <= PGlobalSetting.GetIns.mPlayerCarSpeed)
					{
						mOptimalGPSPos = mLocationPos;
						mSpeedRate = 0.5f;
					}else
					{
						// The step is scaled to length mPlayerCarSpeed: a 30-unit jump with a
						// speed of 10 moves the optimal point one third of the way.
						mTempGPSPos = mOptimalGPSPos+(mLocationPos-mOptimalGPSPos)*(PGlobalSetting.GetIns.mPlayerCarSpeed/mGPSSpeed);
						mOptimalGPSPos = mTempGPSPos;
						mSpeedRate = 1;
					}
				}
				if(mReGPSCount >= 0)
				{
					mReGPSCount --;
					if(mReGPSCount ==0 && PCompSingleTon<MainRole>.IsBuild)
					{
						PCompSingleTon<MainRole>.GetIns.OnPauseBack();
					}
				}
			}
			mSyncTime = Time.time;
		}
	}


	/// <summary>
	/// Approximates the inverse of GPSTransfer in one step by subtracting the offset found at the
	/// input point, so the result is the input times 2 minus the forward-shifted point.
	/// </summary>
	public Vector2 gcj_To_Gps84(float lat, float lon)
	{
		gps = GPSTransfer(lat, lon);
		
		lontitude = lon * 2 - gps.y;
		latitude = lat * 2 - gps.x;
		
		return new Vector2(latitude, lontitude);
	}

	private Vector2 GPSTransfer(float lat, float lon)
	{
		// The offsets are computed relative to longitude 105 and latitude 35, then turned into
		// degrees using the ellipsoid axis and eccentricity, with the factors depending on
		// latitude through radLat.
		dLat = transformLat(lon - 105.0f, lat - 35.0f);
		dLon = transformLon(lon - 105.0f, lat - 35.0f);
		
		radLat = lat / 180.0f * pi;
		magic =  Mathf.Sin(radLat);
		magic = 1 - ee * magic * magic;
		
		sqrtMagic = Mathf.Sqrt(magic);
		
		dLat = (dLat * 180.0f) / ((semiMajorAxis * (1 - ee))/(magic * sqrtMagic) * pi);
		dLon = (dLon * 180.0f) / (semiMajorAxis / sqrtMagic * Mathf.Cos(radLat) * pi);
		
		mgLat = lat + dLat;
		mgLon = lon + dLon;
		
		return new Vector2(mgLat, mgLon);
	}


	private float  transformLat(float x, float y){
		ret = -100.0f + 2.0f * x + 3.0f * y + 0.2f * y * y + 0.1f * x * y + 0.2f * Mathf.Sqrt((x > 0)? x : -x);
		ret += (20.0f * Mathf.Sin(6.0f * x * pi) + 20.0f * Mathf.Sin(2.0f * x * pi)) * 2.0f / 3.0f;
		ret += (20.0f * Mathf.Sin(y * pi) + 40.0f * Mathf.Sin(y / 3.0f * pi)) * 2.0f / 3.0f;
		ret += (160.0f * Mathf.Sin(y / 12.0f * pi) + 320.0f * Mathf.Sin(y * pi / 30.0f)) * 2.0f / 3.0f;
		return ret;
	}


	private float  transformLon(float x, float y){
		ret = 300.0f + x + 2.0f * y + 0.1f * x * x + 0.1f * x * y + 0.1f * Mathf.Sqrt((x > 0)? x : -x);
		ret += (20.0f * Mathf.Sin(6.0f * x * pi) + 20.0f * Mathf.Sin(2.0f * x * pi)) * 2.0f / 3.0f;
		ret += (20.0f * Mathf.Sin(x * pi) + 40.0f * Mathf.Sin(x / 3.0f * pi)) * 2.0f / 3.0f;
		ret += (150.0f * Mathf.Sin(x / 12.0f * pi) + 300.0f * Mathf.Sin(x / 30.0f * pi)) * 2.0f / 3.0f;
		return ret;
	}


	/// <summary>
	/// Forward BD-09 offset: a small polar shift plus fixed offsets of 0.0065 and 0.006.
	/// bd09_To_Gcj02 removes them in reverse order, so the two methods undo each other only
	/// approximately.
	/// </summary>
	public Vector2 gcj02_To_Bd09(float gg_lat,float gg_lon){
		float x = gg_lon, y = gg_lat

	    ;
		float z = Mathf.Sqrt(x * x + y * y) + 0.00002f * Mathf.Sin(y * pi * 3000.0f / 180.0f);
		float theta = Mathf.Atan2(y, x) + 0.000003f * Mathf.Cos(x * pi * 3000.0f / 180.0f);
		float bd_lon = z * Mathf.Cos(theta) + 0.0065f;
		float bd_lat = z * Mathf.Sin(theta) + 0.006f;

		return new Vector2 (bd_lat,bd_lon);
	}

	public Vector2 bd09_To_Gcj02(float bd_lat,float bd_lon){
		float x = bd_lon - 0.0065f

		, y = bd_lat - 0.006f;
		float z = Mathf.Sqrt(x * x + y * y) - 0.00002f * Mathf.Sin(y * pi * 3000.0f / 180.0f);
		float theta = Mathf.Atan2(y, x) - 0.000003f * Mathf.Cos(x * pi * 3000.0f / 180.0f);
		float gg_lon = z * Mathf.Cos(theta);
		float gg_lat = z * Mathf.Sin(theta);
		return new Vector2 (gg_lat,gg_lon);
	}
	public void ReStartGPS()
	{

	}
}
