/*
 * Binds ItemBase rows to a TableManager whose table name is ItemBase.
 */
using ProtoBuf;
using UnityEngine;

public class ItemBaseManager : TableManager<ItemBase, ItemBaseManager>
{
	public override string TableName()
	{
		//表名称
		return "ItemBase";
	}
}	
