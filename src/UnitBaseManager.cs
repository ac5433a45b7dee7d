/*
 * Binds UnitBase rows to a TableManager whose table name is UnitBase.
 */
using ProtoBuf;
using UnityEngine;

public class UnitBaseManager : TableManager<UnitBase, UnitBaseManager>
{
	public override string TableName()
	{
		//表名称
		return "UnitBase";
	}
}	
