/*
 * Named callback signatures that all return void. They take an int, a string, a uint, a
 * GameObject, skill or item use data, or role or mercenary data, and some pair that data with a
 * GameObject. UnityEngine supplies the GameObject type.
 */
using UnityEngine;

namespace DelegateDefine
{
	public delegate void DelegateIntReturnVoid(int num);
	public delegate void DelegateStringReturnVoid( string content );
	public delegate void DelegateVoidReturnVoid();
	public delegate void DelegateUIntReturnVoid(uint value);

	public delegate void DelegatGameObjReturnVoid( GameObject obj );

	public delegate void DelegateSkillItemDataReturnVoid( BattlePlayCommonDefine.SkillItemData data );
	public delegate void DelegateSkillItemDataAndGameObjReturnVoid( BattlePlayCommonDefine.SkillItemData data, GameObject obj );

	public delegate void DelegateUseItemReturnVoid( BattlePlayCommonDefine.UseItemData data );
	public delegate void DelegateUseItemAndGameObjectReturnVoid( BattlePlayCommonDefine.UseItemData data, GameObject obj );

	public delegate void DelegateRoleDataReturnVoid( RoleData data );
	public delegate void DelegateRoleDataAndGameObjReturnVoid( RoleData data, GameObject obj );

	public delegate void DelegateMercenaryDataReturnVoid( MercenaryData data );
}
