/*
 * Describes one ItemRecipes row, keyed by ID, and ties it to ItemRecipesManager for the
 * ItemRecipes table.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// Tags follow alphabetical field names, so adding a sixth MID/MNo pair renumbers fields that
	/// sort after it.
	/// </summary>
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class ItemRecipes : ITableItem
	{
		public int ID;
		public int ItemID;
		public int Lv;
		/// <summary>
		/// Fields come in numbered pairs, MID0 with MNo0 through MID4 with MNo4.
		/// </summary>
		public int MID0;
		public int MNo0;
		public int MID1;
		public int MNo1;
		public int MID2;
		public int MNo2;
		public int MID3;
		public int MNo3;
		public int MID4;
		public int MNo4;
		public int Cost;
		public int Building;
		public int ProductID;
		public int ProductNo;
		public int AddProductodds;
		public int AddProductID;
		public int AddProductNo;
		public int Key()
		{
			return ID;
		}
	}

	public class ItemRecipesManager : TableManager<ItemRecipes,ItemRecipesManager>
	{
		public override string TableName()
		{
			//表名称
			return "ItemRecipes";
		}
	}

}
