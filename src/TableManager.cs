using System.Collections.Generic;
using System.IO;
using ProtoBuf;
using UnityEngine;

/// <summary>
/// Base of the static data tables. The rows of a table are read on first use from its protobuf
/// bytes (a List&lt;T&gt;, i.e. the rows as repeated field 1), found by TableName() the way the
/// settings tables are: Resources "Table/&lt;Name&gt;" in local-resource mode, otherwise the
/// bundle "table__&lt;name in lower case&gt;". Rows are looked up by their Key().
/// </summary>
public class TableManager<T, M> : Singleton<M>, ITableManager
    where T : class, ITableItem
    where M : TableManager<T, M>, new()
{
    Dictionary<int, T> mItems;
    T[] mAllItems;

    public virtual string TableName()
    {
        return typeof(T).Name;
    }

    public object TableData
    {
        get
        {
            Load();
            return mItems;
        }
    }

    /// <summary>
    /// Null when no row has this key.
    /// </summary>
    public T GetItem(int key)
    {
        Load();
        T item = null;
        if (mItems != null)
        {
            mItems.TryGetValue(key, out item);
        }
        return item;
    }

    /// <summary>
    /// Every row, in the order of the table file.
    /// </summary>
    public T[] GetAllItem()
    {
        Load();
        return mAllItems != null ? mAllItems : new T[0];
    }

    /// <summary>
    /// Reads the table once. While its asset cannot be found nothing is kept, so a later call
    /// tries again (e.g. after the resource download).
    /// </summary>
    void Load()
    {
        if (mItems != null)
        {
            return;
        }

        TextAsset asset = null;
        if (PSysConfig.GetIns.mUseLocalRes)
        {
            asset = Resources.Load("Table/" + TableName()) as TextAsset;
        }
        else
        {
            asset = PResMgr.GetTxt("table__" + TableName().ToLower());
        }
        if (asset == null)
        {
            Debuger.LogError("Table not found: " + TableName());
            return;
        }

        List<T> rows;
        using (MemoryStream stream = new MemoryStream(asset.bytes))
        {
            rows = Serializer.Deserialize<List<T>>(stream);
        }
        Dictionary<int, T> items = new Dictionary<int, T>();
        for (int i = 0; i < rows.Count; i++)
        {
            items[rows[i].Key()] = rows[i];
        }
        mAllItems = rows.ToArray();
        mItems = items;
    }
}

/// <summary>
/// The same table base; CloseupManager is its only user.
/// </summary>
public class CollectionTableManager<T, M> : TableManager<T, M>
    where T : class, ITableItem
    where M : CollectionTableManager<T, M>, new()
{
}
