/*
 * Describes one PlayerExp row, keyed by ID, and ties it to PlayerExpManager for the PlayerExp
 * table.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class PlayerExp : ITableItem
	{
		public int ID;
		public int Level;
		public int Experience;
		/// <summary>
		/// Rows are keyed by ID, not Level, so lookup by level only works where the two match.
		/// </summary>
		public int Key()
		{
			return ID;
		}
	}
	public class PlayerExpManager : TableManager<PlayerExp,PlayerExpManager>
	{
		public override string TableName()
		{
			//表名称
			return "PlayerExp";
		}
	}

}
