/*
 * Describes one Item row read through protobuf-net and ties it to ItemManager for the Item table,
 * with Key() returning ID as the row's lookup key.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
    /// <summary>
    /// With ImplicitFields.AllFields, protobuf-net numbers fields in alphabetical name order, so
    /// adding or renaming a field can shift tags and break data serialized before.
    /// </summary>
    [ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
    public class Item : ITableItem
    {
        public int ID;
        public int RequireLevel;
        public int Level;
        public string Name;
        public EItemBagKind BagKind;
        public int KindValue;
        public ETableItemKind Kind;
        public byte IsOverlay;
        public int IsTrade;
        public int OverlayNum;
        public string Icon;
        public string Model;
        public string Description;
        public int Key()
        {
            return ID;
        }
    }
    public class ItemManager : TableManager<Item, ItemManager>
    {
        public override string TableName()
        {
            //表名称
            return "Item";
        }
    }

}
