/*
 * Binds PropsBase rows to a TableManager whose table name is PropsBase.
 */
using ProtoBuf;
using UnityEngine;

public class PropsBaseManager : TableManager<PropsBase, PropsBaseManager>
{
	public override string TableName()
	{
		//表名称
		return "PropsBase";
	}
}	
