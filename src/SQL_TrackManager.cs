/*
 * Stores GPS track points for one player in a per-player SQLite file, with each point keyed by an
 * integer id. RunScript in SDK_UniWebView compares these ids with Unix timestamps. Init must run
 * first to open the file and create the table. Points are added by AddRecord and read back by id
 * range, either as full records or as [lng,lat] pairs. GetStringForWeb groups those pairs into
 * time-separated segments for the web map. GetTrackRecordA and UpdateTrackRecord read rows still
 * flagged issave 0 and set chosen ids to 1, and DeleteTrackRecord removes points below a cutoff
 * id.
 */
using System.Collections.Generic;
using System.IO;

public class SQL_TrackManager : PCompSingleTon<SQL_TrackManager>
{
    SQLiteDB mDB;
    int mPlayerId;

    private string queryCreate = "CREATE TABLE IF NOT EXISTS tb_tracks (id INTEGER PRIMARY KEY, lat REAL, lng REAL, issave INTEGER);";
    /// <summary>
    /// The caller supplies the id. Inserting an id that already exists breaks the primary key, so
    /// that row is not stored.
    /// </summary>
    private string queryInsert = "INSERT INTO tb_tracks (id, lat, lng, issave) VALUES(?,?,?,?);";

    private string indexCreate = "create index tb_tracks_issave_index on tb_tracks(issave); ";

    /// <summary>
    /// Both bounds are inclusive, so points stamped exactly at beginTime or endTime are returned.
    /// </summary>
    private string querySelect = "SELECT * FROM tb_tracks where id>= ? and id <= ?;";
    private string querySelectA = "SELECT * FROM tb_tracks where issave = 0 limit ?";
    private string queryUpdate = "UPDATE tb_tracks SET issave = 1 WHERE id in ({0})";

    private string queryDelTimeOut = "DELETE FROM tb_tracks WHERE id < ?";

    /// <summary>
    /// Longitude comes first, then latitude; for example, lat 31.2 and lng 121.5 give [121.5,31.2].
    /// </summary>
    private string tempformatstr = "[{0},{1}]";

    public void Init(int playerId)
    {
        mPlayerId = playerId;

        openLocalDB();
        CreateTable();
    }

    protected void openLocalDB()
    {
        mDB = new SQLiteDB();

        if (!Directory.Exists(Global.DBPath))
        {
            Directory.CreateDirectory(Global.DBPath);
        }
        string dbFile = Global.DBPath + "/TRACK"+mPlayerId+".db";

        try
        {
            mDB.Open(dbFile);
        }
        catch (System.Exception)
        {
            UnityEngine.Debug.Log("openLocalDB Err: " + dbFile);
        }
    }
    protected void CreateTable()
    {
        SQLiteQuery qr = new SQLiteQuery(mDB, queryCreate);

        qr.Step();
        qr.Release();
    }

    public void AddRecord(int id, double lat, double lng, int issave)
    {
        SQLiteQuery qr = new SQLiteQuery(mDB, queryInsert);

        qr.Bind(id);
        qr.Bind(lat);
        qr.Bind(lng);
        qr.Bind(issave);

        qr.Step();
        qr.Release();
    }
    public void SendRecord()
    {
    }

    public List<PointToWeb> GetTrackRecord(int beginTime, int endTime)
    {
        List<PointToWeb> pts = new List<PointToWeb>();

        SQLiteQuery qr = new SQLiteQuery(mDB, querySelect);

        qr.Bind(beginTime);
        qr.Bind(endTime);
        while (qr.Step())
        {
            int id = qr.GetInteger("id");
            double lat = qr.GetDouble("lat");
            double lng = qr.GetDouble("lng");
            int issave = qr.GetInteger("issave");

            PointToWeb temp = new PointToWeb();

            temp.id = id;
            // Full record string in column order: [id,lat,lng,issave].
            temp.str = string.Format("[{0},{1},{2},{3}]", id, lat, lng, issave);

            pts.Add(temp);
        }
        return pts;
    }

    public List<PointToWeb> GetTrackRecordForWeb(int beginTime, int endTime)
    {
        List<PointToWeb> pts = new List<PointToWeb>();

        SQLiteQuery qr = new SQLiteQuery(mDB, querySelect);

        qr.Bind(beginTime);
        qr.Bind(endTime);
        while (qr.Step())
        {
            int id = qr.GetInteger("id");
            double lat = qr.GetDouble("lat");
            double lng = qr.GetDouble("lng");
            int issave = qr.GetInteger("issave");

            PointToWeb temp = new PointToWeb();

            temp.id = id;
            temp.str = string.Format(tempformatstr, lng, lat);

            pts.Add(temp);
        }
        return pts;
    }
    public string GetStringForWeb(int beginTime, int endTime)
    {
        List<PointToWeb> pts = GetTrackRecordForWeb(beginTime, endTime);
        string args = string.Empty;

        // 每次循环取出的数组
        List<PointToWeb> temp = new List<PointToWeb>();
        // pts.Count is never negative, so the outer brackets are always written; with no points
        // the result is "[]".
        int start = pts.Count;
        int count = 0;
        if (start >= 0)
        {
            args += "[";
        }

        // Each pass takes the leading run of points in which neighbouring ids differ by at most
        // 30, wraps it in brackets and removes it from pts. For example, ids 100, 110, 150, 160
        // give two segments, because the gap from 110 to 150 is 40. Each pass removes at least one
        // point, so the loop ends.
        while (pts.Count > 0)
        {
            temp.Clear();
            for (int i = 0; i < pts.Count; ++i)
            {
                if (i == 0)
                {
                    temp.Add(pts[i]);
                }
                else
                {
                    if ((pts[i].id - pts[i - 1].id) > 30) //不是同一个组合
                    {
                        break;
                    }
                    temp.Add(pts[i]);
                }
            }
            if (count > 0)
            {
                args += ",";
            }
            args += "[";
            for (int i = 0; i < temp.Count; ++i)
            {
                if (i == 0)
                {
                    args += temp[i].str;
                }
                else
                {
                    args += "," + temp[i].str;
                }
            }
            args += "]";

            // Removing exactly temp.Count items drops the segment just written, so the next pass
            // starts at the first point after the gap.
            pts.RemoveRange(0, temp.Count);
            count++;
        }
        if (start >= 0)
        {
            args += "]";
        }
        return args;
    }

    /// <summary>
    /// Returns at most limit rows still flagged issave 0, formatted as [id,lat,lng,issave].
    /// </summary>
    public List<string> GetTrackRecordA(int limit)
    {
        List<string> pts = new List<string>();

        SQLiteQuery qr = new SQLiteQuery(mDB, querySelectA);

        qr.Bind(limit);
        while (qr.Step())
        {
            int id = qr.GetInteger("id");
            double lat = qr.GetDouble("lat");
            double lng = qr.GetDouble("lng");
            int issave = qr.GetInteger("issave");

            string temp = string.Format("[{0},{1},{2},{3}]", id, lat, lng, issave);

            pts.Add(temp);
        }
        return pts;
    }
    public void UpdateTrackRecord(List<int> ids)
    {
        string strids = string.Empty;
        // Joins the ids with commas and no trailing comma; for example, [3,5,9] becomes "3,5,9"
        // inside the IN clause.
        for (int i = 0; i < ids.Count; ++i)
        {
            if (i == ids.Count-1)
            {
                strids += ids[i];
            }
            else
            {
                strids += ids[i].ToString()+",";
            }
        }
        string qstring = string.Format(queryUpdate, strids);

        SQLiteQuery qr = new SQLiteQuery(mDB, qstring);

        qr.Step();
        qr.Release();
    }

    /// <summary>
    /// Deletes every point whose id is below time; the point at exactly time is kept.
    /// </summary>
    public void DeleteTrackRecord(int time)
    {
        SQLiteQuery qr = new SQLiteQuery(mDB, queryDelTimeOut);

        qr.Bind(time);

        qr.Step();
        qr.Release();
    }
}
