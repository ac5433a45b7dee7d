/*
 * Describes one RegisteredUserStr row of text with its Page, Line, Kind, WaitTime, Speed and
 * TColor values, keyed by ID, and ties it to RegisteredUserStrManager.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class RegisteredUserStr : ITableItem
	{
		public int ID;
		public int Page;
		public int Line;
		public int Kind;
		public float WaitTime;
		public int Speed;
		public string TColor;
		public string Str;
		public int Key()
		{
			return ID;
		}
	}
	public class RegisteredUserStrManager : TableManager<RegisteredUserStr,RegisteredUserStrManager>
	{
		public override string TableName()
		{
			//表名称
			return "RegisteredUserStr";
		}
	}

}
