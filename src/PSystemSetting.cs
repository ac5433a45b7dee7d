/*
 * Holds server addresses, ports and picture URLs in one shared instance reached through GetIns.
 * Init loads the system settings table locally or through PResMgr according to PSysConfig's
 * mUseLocalRes flag, then reads column 1 of rows 0 to 9 in order. Fields stay null or zero until
 * Init has found a table.
 */
using UnityEngine;

public class PSystemSetting
{
    private static PSystemSetting ins;
    //HttpServer IP
    public string mHttpServerIP;
    //HttpServer Port
    public int mHttpServerPort;
    //AuthServer IP
    public string mAuthServerIP;
    //AuthServer Port
    public int mAuthServerPort;
    //公告服务器IP
    public string mNoticeServerIP;
    //公告服务器端口
    public int mNoticeServerPort;
    //地图服务器IP
    public string mMapServerIP;
    //地图服务器端口
    public int mMapServerPort;
    //图片服务器URL
    public string mFortressPicURL;
    //图片服务器URL(头像)
    public string mPlayerHeadURL;

    /// <summary>
    /// Creates the instance on first access and returns that same object on every later call.
    /// </summary>
    public static PSystemSetting GetIns //get singleton.
    {
        get
        {
            if (ins == null)
            {
                ins = new PSystemSetting();
            }
            return ins;
        }
    }


    /// <summary>
    /// If no table is found, the fields are left unchanged.
    /// </summary>
    public void Init()
    {
        TextAsset asset = null;

        if (PSysConfig.GetIns.mUseLocalRes)
        {
            asset = Resources.Load("Table/SystemSetting") as TextAsset;
        }
        else
        {
            asset = PResMgr.GetTxt("table__systemsetting");
        }

        if(asset != null)
        {
            string[][] result = PCommon.LoadTable(asset.text);

            // The cursor moves one row per field, so the table needs at least ten rows in exactly
            // this order.
            int i = 0;//默认为0

            // Addresses and URLs are kept as raw strings; only the ports are converted with ToInt.
            mHttpServerIP = result[i++][1];   //HttpServer IP
            mHttpServerPort = result[i++][1].ToInt();   //HttpServer 端口
            mAuthServerIP = result[i++][1];   //AuthServer IP
            mAuthServerPort = result[i++][1].ToInt();   //AuthServer 端口
            mNoticeServerIP = result[i++][1];   //公告服务器IP
            mNoticeServerPort = result[i++][1].ToInt();   //公告服务器端口
            mMapServerIP = result[i++][1];   //地图服务器IP
            mMapServerPort = result[i++][1].ToInt();   //地图服务器端口
            mFortressPicURL = result[i++][1];   //图片服务器URL
            mPlayerHeadURL = result[i++][1];   //图片服务器URL(头像)
        }
    }
}
