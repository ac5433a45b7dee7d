/*
 * Binds SkillBase rows to a TableManager whose table name is SkillBase.
 */
using ProtoBuf;
using UnityEngine;

public class SkillBaseManager : TableManager<SkillBase, SkillBaseManager>
{
	public override string TableName()
	{
		//表名称
		return "SkillBase";
	}
}	
