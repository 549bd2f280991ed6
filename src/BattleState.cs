/*
 * Base battle state holding the battle controller reference its subclasses use.
 */
using UnityEngine;

public class BattleState : SimpleStateMachine
{
    public BattleController myBattleController;
}
