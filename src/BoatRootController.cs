using UnityEngine;

/// <summary>
/// The ship of a side in battle: it holds the ship model and, for a ship skill, plays the ship's skill
/// animation, puts the skill's effect on the battle field and ends the turn when the effect is done.
/// </summary>
public class BoatRootController : MonoBehaviour
{
	const float ShakeDistance = 20f;

	public BattleController myBattleController;
	public bool isPlayer = true;

	ShipInfo shipInfo;
	ShipController ship;
	SkillTableData skill;

	public void CreateShip(ShipInfo info, IBattleDataProvider provider)
	{
		GameObject prefab = provider.getShipPrefab(info.shipData.ShipInstanceName);
		if (prefab == null)
		{
			Util.LogError("Can't create ship = " + info.shipData.ShipInstanceName);
			return;
		}
		shipInfo = info;
		ship = NGUITools.AddChild(gameObject, prefab).GetComponentInChildren<ShipController>();
		ship.Init(this);
	}

	public void UseSkill(SkillTableData skillData)
	{
		skill = skillData;
		if (ship == null)
		{
			BoatSkillEnd();
			return;
		}
		ship.UseSkill(skillData);
	}

	/// <summary>
	/// The ship's attack is over: the skill's effect takes over on the battle field.
	/// </summary>
	public void GoBackToBattleScene(GameObject effect)
	{
		ship.Idle();
		GameObject go = EffectManager.CreateEffect(effect, myBattleController.roleRoot);
		ShipSkillEffectController controller = go != null ? go.GetComponent<ShipSkillEffectController>() : null;
		if (controller == null)
		{
			BoatSkillEnd();
			return;
		}
		controller.Init(this, shipInfo, skill, isPlayer);
	}

	public void BoatSkillEnd()
	{
		myBattleController.allBattleStates[(int)BattleStateMgr.BattleState.ROLE_ACTION].GetComponent<BattleRoleActionState>().m_IsRoleActionCompleted = true;
	}

	public void ShakeCamera(float shakeTime)
	{
		myBattleController.roleCamera.ShakeCamera(ShakeDistance, 0f, shakeTime);
	}
}
