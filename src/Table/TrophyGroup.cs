/*
 * Describes one TrophyGroup row, keyed by ID, holding ten numbered ID/Weight pairs in the same
 * layout as Trophy but read from its own TrophyGroup table.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// Names set tag order alphabetically, so renaming a field here changes how existing
	/// TrophyGroup data is read.
	/// </summary>
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class TrophyGroup : ITableItem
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
	public class TrophyGroupManager : TableManager<TrophyGroup,TrophyGroupManager>
	{
		public override string TableName()
		{
			//表名称
			return "TrophyGroup";
		}
	}

}
