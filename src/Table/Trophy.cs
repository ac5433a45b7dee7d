/*
 * Describes one Trophy row, keyed by ID, holding ten numbered ID/Weight pairs, and ties it to
 * TrophyManager for the Trophy table.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// Tags follow alphabetical names, where ID10 sorts between ID1 and ID2, so adding a pair
	/// renumbers the fields after it.
	/// </summary>
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class Trophy : ITableItem
	{
		public int ID;
		public int ID1;
		public int Weight1;
		public int ID2;
		public int Weight2;
		public int ID3;
		public int Weight3;
		public int ID4;
		public int Weight4;
		public int ID5;
		public int Weight5;
		public int ID6;
		public int Weight6;
		public int ID7;
		public int Weight7;
		public int ID8;
		public int Weight8;
		public int ID9;
		public int Weight9;
		public int ID10;
		public int Weight10;
		public int Key()
		{
			return ID;
		}
	}
	public class TrophyManager : TableManager<Trophy,TrophyManager>
	{
		public override string TableName()
		{
			//表名称
			return "Trophy";
		}
	}

}
