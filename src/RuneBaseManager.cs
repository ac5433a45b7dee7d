/*
 * Binds RuneBase rows to a TableManager whose table name is RuneBase.
 */
using ProtoBuf;
using UnityEngine;

public class RuneBaseManager : TableManager<RuneBase, RuneBaseManager>
{
	public override string TableName()
	{
		//表名称
		return "RuneBase";
	}
}	
