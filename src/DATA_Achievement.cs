/*
 * Singleton for achievement names and values; neither list is created here.
 */
using UnityEngine;
using System.Collections.Generic;
using Table;

public class DATA_Achievement : PCompSingleTon<DATA_Achievement>
{
	public List<string> mAchieveNameList;
	public List<int> mAchieveValue;

	public DATA_Achievement()
	{
	}
}
