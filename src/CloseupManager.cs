/*
 * Binds CloseupBase rows to a CollectionTableManager over the CloseUpClip table.
 */
using ProtoBuf;
using UnityEngine;

public class CloseupManager : CollectionTableManager<CloseupBase, CloseupManager>
{
    public override string TableName()
    {
        //表名称
        return "CloseUpClip";
    }
}
