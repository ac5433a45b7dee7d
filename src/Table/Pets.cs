/*
 * Describes one Pets row and ties it to PetsManager for the Pets table. Rows are keyed by ID and
 * Level packed into one int, so the same ID can appear once per level and the manager's
 * two-argument GetItem builds that key.
 */
using ProtoBuf;
using UnityEngine;

namespace Table
{
	[ProtoContract(ImplicitFields = ImplicitFields.AllFields)]
	public class Pets : ITableItem
	{
		public int ID;
		public string Name;
		public byte Level;
		public int AttackValue;
		public int DefenseValue;
		public int WalkSpeed;
		public int ConsumptionEnergy;
		public int IncreaseExp;
		public int MaxEnergy;
		public string Icon;
		public string Model;
		public string Description;
        public static int MakeKey(int id, int level)
        {
            // Id fills the high 16 bits and level the low ones: id 3, level 2 gives 196608 + 2 =
            // 196610. Keys stay distinct for ids 0 to 65535; ids from 32768 give negative keys.
            return (id << 16) + level;
        }
        public int Key()
        {
            return MakeKey(ID, Level);
        }
	}
	public class PetsManager : TableManager<Pets,PetsManager>
	{
		public override string TableName ()
		{
            //表名称
            return "Pets";
        }

        /// <summary>
        /// Level is an int here but a byte in the row, so a level above 255 builds a key no row
        /// has.
        /// </summary>
        public  Pets GetItem(int id,int level)
        {
            return GetItem(Pets.MakeKey(id, level));
        }
    }

}
