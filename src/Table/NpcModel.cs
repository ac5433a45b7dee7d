/*
 * Describes one NpcModel row of float distances, speeds and times plus two int counts, keyed by
 * ID, and ties it to NpcModelManager for the NpcModel table.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	/// <summary>
	/// Tags follow alphabetical field names, so adding or renaming a field changes how existing
	/// data is read.
	/// </summary>
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class NpcModel : ITableItem
	{
		public int ID;
		public string ModelID;
		public float MinAttackDistance;
		public float MaxAttackDistance;
		public float ChaseDistance;
		public float AttackRunTime;
		public float FindTargetTime;
		public float IdleRunTime;
		public float IdleTime;
		public int ChangeAttackCount;
		public int ChangeHitCount;
		public float RunSpeed;
		public float ChaseSpeed;
		public float AttackRunSpeed;
		public float LeaveHomeDistance;
		public float SeekRange;
		public int Key()
		{
			return ID;
		}
	}
	public class NpcModelManager : TableManager<NpcModel,NpcModelManager>
	{
		public override string TableName()
		{
			//表名称
			return "NpcModel";
		}
	}

}
