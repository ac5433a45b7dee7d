/*
 * Binds BuffBase rows to a TableManager whose table name is BuffBase.
 */
using ProtoBuf;
using UnityEngine;

public class BuffBaseManager : TableManager<BuffBase, BuffBaseManager>
{
    public override string TableName()
    {
        //表名称
        return "BuffBase";
    }
}
