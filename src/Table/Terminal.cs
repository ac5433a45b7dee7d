/*
 * Describes one Terminal row and ties it to TerminalManager for the Terminal table. Rows are keyed
 * by ID and Level packed into one int, so each ID can have one row per level, fetched through the
 * two-argument GetItem.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class Terminal : ITableItem
	{
		public int ID;
		public int Level;
		public int Exp;
		public int Recharge;
		public int Money;
		public int MaxEnergy;
		public int ViewRadius;
		public int AttackValue;
		public int DefenceValue;
		public float AttackSpeed;
		public string Model;
		public int RechargePets;
		public float Accuracy;
		public int CriticalRate;
		public int CriticalDamage;
		public int PerPickEnergyGet;
		public int PerPickGoldGet;
		public int PerDetectEnergyUse;
		public int DetectTimeInterval;
		public int StrengthenModNum;
		public int HealSpeed;
		/// <summary>
		/// Costs come in numbered pairs, CostID0 with CostNo0 through CostID2 with CostNo2.
		/// </summary>
		public int CostID0;
		public int CostNo0;
		public int CostID1;
		public int CostNo1;
		public int CostID2;
		public int CostNo2;
		public int BackpackCap;
		public int launchRadius;
        public static int MakeKey(int id, int level)
        {
            // Id 5, level 10 gives (5 << 16) + 10 = 327690. Level must stay within 0 to 65535,
            // since a larger level carries into the id bits and can equal another row's key.
            return (id << 16) + level;
        }
        public int Key()
        {
            return MakeKey(ID, Level);
        }
    }
	public class TerminalManager : TableManager<Terminal,TerminalManager>
	{
		public override string TableName()
		{
            //表名称
            return "Terminal";
        }

        /// <summary>
        /// Builds the same packed key as Key(), so a hit needs both id and level to match a row
        /// exactly.
        /// </summary>
        public Terminal GetItem(int id, int level)
        {
            return GetItem(Terminal.MakeKey(id, level));
        }
    }

}
