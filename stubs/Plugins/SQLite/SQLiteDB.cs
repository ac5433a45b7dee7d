// Stands in for the SQLite Kit plug-in (SQLiteDB, SQLiteQuery): the members the game calls, handing on to
// Microsoft.Data.Sqlite with real database files.
using System.Text;
using Microsoft.Data.Sqlite;

public class SQLiteDB
{
    internal SqliteConnection mConnection;

    /// <summary>
    /// Opens (creating if needed) the database file; throws when it cannot be opened.
    /// </summary>
    public void Open(string filename)
    {
        SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
        builder.DataSource = filename;
        mConnection = new SqliteConnection(builder.ToString());
        mConnection.Open();
    }
}

/// <summary>
/// One statement: Bind fills its ? placeholders in order, Step runs it and moves to the next row (false when there
/// is none), Get* read the current row's columns by name, Release frees it.
/// </summary>
public class SQLiteQuery
{
    private readonly SqliteCommand mCommand;
    private SqliteDataReader mReader;
    private bool mHasRow;

    public SQLiteQuery(SQLiteDB db, string query)
    {
        mCommand = new SqliteCommand(NameParameters(query), db.mConnection);
    }

    /// <summary>
    /// Microsoft.Data.Sqlite binds by name, so each ? outside a quoted text becomes $p1, $p2, ...
    /// </summary>
    private static string NameParameters(string query)
    {
        StringBuilder named = new StringBuilder();
        char quote = '\0';
        int count = 0;
        foreach (char c in query)
        {
            if (quote != '\0')
            {
                if (c == quote)
                {
                    quote = '\0';
                }
                named.Append(c);
            }
            else if (c == '\'' || c == '"')
            {
                quote = c;
                named.Append(c);
            }
            else if (c == '?')
            {
                named.Append("$p").Append(++count);
            }
            else
            {
                named.Append(c);
            }
        }
        return named.ToString();
    }

    private void AddParameter(object value)
    {
        mCommand.Parameters.AddWithValue("$p" + (mCommand.Parameters.Count + 1), value);
    }

    public void Bind(int value)
    {
        AddParameter(value);
    }

    public void Bind(double value)
    {
        AddParameter(value);
    }

    public void Bind(string value)
    {
        AddParameter(value);
    }

    public bool Step()
    {
        if (mReader == null)
        {
            mReader = mCommand.ExecuteReader();
        }
        mHasRow = mReader.Read();
        return mHasRow;
    }

    // With no current row (or a NULL value) the getters give 0 or null, as SQLite's column functions do.
    public int GetInteger(string field)
    {
        int column = mHasRow ? mReader.GetOrdinal(field) : -1;
        return column < 0 || mReader.IsDBNull(column) ? 0 : mReader.GetInt32(column);
    }

    public double GetDouble(string field)
    {
        int column = mHasRow ? mReader.GetOrdinal(field) : -1;
        return column < 0 || mReader.IsDBNull(column) ? 0 : mReader.GetDouble(column);
    }

    public string GetString(string field)
    {
        int column = mHasRow ? mReader.GetOrdinal(field) : -1;
        return column < 0 || mReader.IsDBNull(column) ? null : mReader.GetString(column);
    }

    public void Release()
    {
        if (mReader != null)
        {
            mReader.Dispose();
            mReader = null;
        }
        mCommand.Dispose();
    }
}
