/*
 * Keeps an estimate of the server clock by fetching a time value once and advancing it with the
 * local real-time clock. SyncServerSecond requests the value, and ServerSecond, GetTimeStr and
 * GetTimeVersion read the estimate. Before the first sync completes, they count from zero plus the
 * real time since startup.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PSTime : PCompSingleTon<PSTime>
{
    float mBeginSyncRTime;
    float mEndSyncRTime;

    long mServerTime;
    long mLocalsServerTime;

    DateTime mLocalServerDataTime;
    private string mCurTimeSecond;


    private string url = "http://192.168.199.86/time";

    DateTime startdatetime = new DateTime(1970, 1, 1, 8, 0, 0, System.DateTimeKind.Utc);

    long mRealTimeSinceStartup
    {
        get
        {
            return (long)Time.realtimeSinceStartup;
        }
    }

    string mTimeStr = "{0}:{1}:{2}(UTC+8)";

    public void SetServerUrl(string server,int pot) {
        url = string.Format("http://{0}:{1}/time/", server,pot);
    }

    public void SyncServerSecond()
    {
        StartCoroutine(IEGetServerSecond(url));
    }


    IEnumerator IEGetServerSecond(string url)
    {
        mBeginSyncRTime = Time.realtimeSinceStartup;
        WWW www = new WWW(url);
        yield return www;
        float endSyncRTime = Time.realtimeSinceStartup;

        float elapsed = endSyncRTime - mBeginSyncRTime;
        string tempsv = www.text;
        // The reply must be a whole number, taken as milliseconds because ServerSecond divides by
        // 1000. Half the round trip is added to cover the reply's travel, so a 0.2-second round
        // trip adds 100.
        mServerTime = long.Parse(tempsv);
        mEndSyncRTime = endSyncRTime;
        mLocalsServerTime = mServerTime + (long)((elapsed / 2) * 1000);
    }

    public long ServerSecond()
    {
        // Example: 5000 ms stored at sync and 2.5 seconds of real time since then give (5000 +
        // 2500) / 1000 = 7 seconds.
        return (mLocalsServerTime + (long)((Time.realtimeSinceStartup - mEndSyncRTime) * 1000)) / 1000;
    }

    public string GetTimeVersion()
    {
        // Seconds become DateTime ticks of 100 ns by multiplying by 10,000,000 and adding
        // startdatetime's ticks; 600 seconds are added before formatting.
        mLocalServerDataTime = new DateTime((ServerSecond() + 600) * 10000000 + startdatetime.Ticks);
        mCurTimeSecond = mLocalServerDataTime.ToString("yyyyMMddHHmmss");
        return mCurTimeSecond;
    }



    //转换为int型时间戳(秒)
    public int DateTimeToUnixTimestamp(DateTime dateTime)
    {
        return Convert.ToInt32((dateTime - startdatetime).TotalSeconds);
    }

    public int HourBeforeToUnixTimestamp(int hour,DateTime dateTime)
    {
        return DateTimeToUnixTimestamp(dateTime) - System.Convert.ToInt32(hour*3600);
    }

    public string GetTimeStr()
    {
        mLocalServerDataTime = new DateTime(ServerSecond() * 10000000 + startdatetime.Ticks);
        mCurTimeSecond = string.Format(mTimeStr, mLocalServerDataTime.ToString("HH"), mLocalServerDataTime.ToString("mm"), mLocalServerDataTime.ToString("ss"));
        return mCurTimeSecond;
    }
    
}
