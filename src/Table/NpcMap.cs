/*
 * Describes one NpcMap row, keyed by ID, and gives its manager a way to pick a random row whose
 * Lev equals a given level. GetRandomItem gathers matches from GetAllItem into a list, then draws
 * one index uniformly.
 */
using ProtoBuf;
using System.Collections.Generic;
using UnityEngine;

namespace Table
{
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class NpcMap : ITableItem
	{
		public int ID;
		public int Lev;
		public string Name;
		public int AI;
		public int AttackDistance;
		public int HP;
		public int AttackValue;
		public int DefenseValue;
		public int AttackSpeed;
		public int Accuracy;
		public int WalkSpeed;
		public int CriticalDamage;
		public int CriticalRate;
		public int NpcModelID;
		public int Exp;
		public int Gold;
		public int Chest;
		public int ChestOdds;
		public int Key()
		{
			return ID;
		}
	}
	public class NpcMapManager : TableManager<NpcMap,NpcMapManager>
	{
		public override string TableName()
		{
			//表名称
			return "NpcMap";
		}

        /// <summary>
        /// Scans the whole table and allocates a fresh list on every call, since matches are not
        /// kept per level.
        /// </summary>
        public NpcMap GetRandomItem(int level)
        {
            List<NpcMap> list = new List<NpcMap>();
            NpcMap[] pm = GetAllItem();
            for(int i=0;i<pm.Length;++i)
            {
                if (pm[i].Lev==level)
                {
                    list.Add(pm[i]);
                }
            }
            // With no row at this level there is nothing to pick, so null is returned.
            if (list.Count == 0)
                return null;
            // Unity's integer Random.Range excludes the upper bound: with 3 matches it returns 0,
            // 1 or 2, each a valid index.
            int no = Random.Range(0, list.Count);
            return list[no];
        }
    }

}
