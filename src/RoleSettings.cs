using UnityEngine;
using BattlePlayCommanDefine = BattlePlayCommonDefine;

/// <summary>
/// Lets code holding only a target GameObject reach its RoleController through GetComponent, as the
/// ship skill code does for every target.
/// </summary>
public class RoleSettings : MonoBehaviour
{
    public RoleController myRoleController;
    
    // Use this for initialization
    void Start()
    {
    }

    public void SetRoleController(RoleController controller)
    {
        myRoleController = controller;
    }

    // Update is called once per frame
    void Update()
    {
    }
}
