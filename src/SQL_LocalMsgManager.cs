/*
 * Stores private chat messages for one player in a per-player SQLite file and keeps it to a fixed
 * number of rows. Init must run first: it records the player id, opens the file and creates the
 * table if it is missing. Each insert first checks the row count and deletes the lowest-id row
 * when the cap is reached. Reads return the messages exchanged with one peer after a given time.
 * Each row's issend flag decides which side is the sender and which the receiver.
 */
using System.Collections.Generic;
using System.IO;


public class SQL_LocalMsgManager : PCompSingleTon<SQL_LocalMsgManager>
{
    SQLiteDB mDB;
    int mPlayerId;

    /// <summary>
    /// Cap on stored rows. AddPersonalMessage deletes one row per insert once the count reaches
    /// this value.
    /// </summary>
    private int msgCount = 50;

    private string queryCreate = "CREATE TABLE IF NOT EXISTS tb_lms (id INTEGER PRIMARY KEY, talk_pid INTEGER, talk_msg TEXT, talk_dti INTEGER,talk_issend INTEGER);";
    private string queryInsert = "INSERT INTO tb_lms (talk_pid, talk_msg, talk_dti, talk_issend) VALUES(?,?,?,?);";
    /// <summary>
    /// Only rows newer than the given time are returned; a row whose talk_dti equals it is
    /// excluded.
    /// </summary>
    private string querySelect = "SELECT * FROM tb_lms where talk_pid=? and talk_dti > ?;";
    private string queryMsgCount = "SELECT COUNT(id) AS msgNum FROM tb_lms;";
    private string queryMinMsgId = "SELECT id FROM tb_lms ORDER BY id LIMIT 1;";
    private string deleteMsgByMinId = "DELETE FROM tb_lms WHERE id = ?;";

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
        // For example, player 1234 uses the file LM1234.db under Global.DBPath.
        string dbFile = Global.DBPath + "/LM"+mPlayerId+".db";

        try
        {
            mDB.Open(dbFile);
        }
        catch (System.Exception)
        {

        }
    }
    protected void CreateTable()
    {
        SQLiteQuery qr = new SQLiteQuery(mDB, queryCreate);

        qr.Step();
        qr.Release();
    }
    //得到消息数量
    public int GetMsgCount()
    {
        SQLiteQuery qr = new SQLiteQuery(mDB, queryMsgCount);
        qr.Step();
        int count = qr.GetInteger("msgNum");
        qr.Release();
        return count;
    }
    //得到最小消息ID
    public int GetMsgMinID()
    {
        // Returns the lowest id. Under SQLite's usual rowid assignment that is normally the
        // earliest inserted message, which makes it the one evicted.
        SQLiteQuery qr = new SQLiteQuery(mDB, queryMinMsgId);
        qr.Step();
        int count = qr.GetInteger("id");
        qr.Release();
        return count;
    }
    //删除一条消息
    public void DeleteMsgById(int msgId)
    {
        SQLiteQuery qr = new SQLiteQuery(mDB,deleteMsgByMinId);
        qr.Bind(msgId);
        qr.Step();
        qr.Release();
    }
    public void AddPersonalMessage(int talkPid, string talkMsg, int dti, int issend)
    {
        // With 50 rows stored, adding another first deletes the lowest-id row, so the table stays
        // at 50.
        int count = GetMsgCount();
        if (count >= msgCount)
        {
            int id = GetMsgMinID();
            DeleteMsgById(id);
        }
        SQLiteQuery qr = new SQLiteQuery(mDB,queryInsert);

        // Bind order must follow the placeholder order in queryInsert: peer id, text, time,
        // direction flag.
        qr.Bind(talkPid);
        qr.Bind(talkMsg);
        qr.Bind(dti);
        qr.Bind(issend);

        qr.Step();
        qr.Release();
    }
    public List<stPrivateChatInfo> GetPersonalMessage(int playerId, int dti)
    {
        List<stPrivateChatInfo> persMsgList = new List<stPrivateChatInfo>();

        SQLiteQuery qr;
        int talkPid;
        string talkMsg = string.Empty;
        qr = new SQLiteQuery(mDB, querySelect);
        qr.Bind(playerId);
        qr.Bind(dti);
        while (qr.Step())
        {
            talkPid     = qr.GetInteger("talk_pid");
            talkMsg     = qr.GetString("talk_msg");
            int issend  = qr.GetInteger("talk_issend");
            int sendTime = qr.GetInteger("talk_dti");

            stPrivateChatInfo info = new stPrivateChatInfo();
            // talk_pid always holds the peer, and issend chooses whether the peer is the receiver
            // (0) or the sender (1). Any other value still adds an entry with none of these fields
            // set.
            if (issend == 0)
            {
                //给对方发消息
                info.playerId = mPlayerId;
                // The row has no name or camp, so these fields get fixed defaults.
                info.playerName = string.Empty;
                info.camp = ECampType.CampSingle;
                info.message = talkMsg;
                info.time = sendTime;
                info.receiveId = talkPid;
            }
            else if(issend == 1)
            {
                //对方给我的发的消息
                info.playerId = talkPid;
                info.playerName = string.Empty;
                info.camp = ECampType.CampSingle;
                info.message = talkMsg;
                info.time = sendTime;
                info.receiveId = mPlayerId;
            }
            persMsgList.Add(info);
        }        
        return persMsgList;
    }

}
