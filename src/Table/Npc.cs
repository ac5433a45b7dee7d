/*
 * Describes one Npc row, keyed by ID, and ties it to NpcManager for the Npc table.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// Field tags come from alphabetical name order, so declaration order here does not set the
	/// serialized layout, and renaming a field changes it.
	/// </summary>
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class Npc : ITableItem
	{
		public int ID;
		public string Name;
		public int AI;
		public byte AttackType;
		public int AttackInterval;
		public int AttackDistance;
		public int HP;
		public int AttackValue;
		public int Accuracy;
		public int DefenseValue;
		public int AttackSpeed;
		public int WalkSpeed;
		public int CriticalDamage;
		public int CriticalRate;
		public int ResurgenceTime;
		public int Experience;
		public int Money;
		public int NpcModelID;
		public int Key()
		{
			return ID;
		}
	}
	public class NpcManager : TableManager<Npc,NpcManager>
	{
		public override string TableName()
		{
			//表名称
			return "Npc";
		}
	}

}
