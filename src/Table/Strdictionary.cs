/*
 * Maps int IDs to strings and ties those rows to StrDicManager, whose table name is Strdictionary.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class Strdictionary : ITableItem
	{
		public int ID;
		public string Str;
		public int Key()
		{
			return ID;
		}
	}
	public class StrDicManager : TableManager<Strdictionary,StrDicManager>
	{
		public override string TableName()
		{
			//表名称
			return "Strdictionary";
		}
	}

}
