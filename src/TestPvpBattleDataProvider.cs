/*
 * PvP-style test provider: it takes the real player roles from PlayDataMgr and revives them, then
 * builds an enemy team from enemyID at the player's level with every skill from its character
 * skill data. It also turns the player AI on and scales time by timeScale. The battle is started,
 * and onCompleted invoked, only when a callback is given.
 */
using System;
using UnityEngine;

public class TestPvpBattleDataProvider : TestBattleDataProviderBehaviour
{
    /// <summary>
    /// Written to Time.timeScale, which is global, so it affects everything using scaled time until
    /// it is changed again.
    /// </summary>
    public float timeScale = 2.0f;
    /// <summary>
    /// The array length sets the enemy count; a non-positive ID leaves that slot null.
    /// </summary>
    public int[] enemyID = { 1023014, 1065002, 1023013, 1023014, 1033015, 1053014 };
    public override void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted)
    {
        controller.playerRoleDatas = PlayDataMgr.Instance.GetPlayerRoleDatas();
        PlayDataMgr.Instance.RebornAllPlayerRoles(false);

        CreateTestRoleDatas(controller, enemyID);

        controller.enemyHasBossSkill = new bool[controller.enemyRoleDatas.Length];
        for (int i = 0; i < controller.enemyRoleDatas.Length; i++)
            controller.enemyHasBossSkill[i] = false;

        uiController.ShowAP(false);

        Time.timeScale = timeScale;

        controller.m_IsRunningPlayerAI = true;

        controller.m_PlayerWantToControl = false;

        // StartBattle runs before onCompleted, and neither runs when no callback is passed.
        if (null != onCompleted)
        {
            BattleController.StartBattle();
            onCompleted();
        }
    }


    /// <summary>
    /// Sizes enemyRoleDatas to match enemyID. A card without data is logged and gets no skills or
    /// position, and rewards are zero for every enemy.
    /// </summary>
    private void CreateTestRoleDatas(BattleController controller, int[] enemyID )
    {
        RoleData[] roleDatas = null;
        int[] roleIDs = null;

        controller.enemyRoleDatas = new RoleData[enemyID.Length];
        roleDatas = controller.enemyRoleDatas;
        roleIDs = enemyID;
        

        for (uint i = 0; i < (roleDatas.Length); ++i)
        {
            if (roleIDs[i] <= 0)
            {
                roleDatas[i] = null;
                continue;
            }

            roleDatas[i] = new RoleData();
                roleDatas[i].bIsPlayer = false;

                roleDatas[i].m_CardInfo = new CardInfo();
                roleDatas[i].m_CardInfo.ID = roleIDs[i];
                roleDatas[i].m_CardInfo.ResetAllSkill();
                roleDatas[i].m_CardInfo.Lv = (int)DataStore.player.Level;
                roleDatas[i].m_CardInfo.SetAsEnemy();

                roleDatas[i].giveCard = false;
                roleDatas[i].giveExp = 0;
                roleDatas[i].giveMoney = 0;

                if (roleDatas[i].m_CardInfo.data == null)
                {
                    Debug.Log("No character data id=" + roleDatas[i].m_CardInfo.ID);
                    continue;
                }

                // 取得角色組合技能
                CharacterSkill csData = DataStore.GetCharacterSkillData(roleDatas[i].m_CardInfo.data.SkillGroupIdx);
                // Non-zero normal skills are learned into consecutive indices, with the friend
                // skill after them; NormalSkill IDs {11, 0, 12} with friend skill 20 give indices
                // 0, 1 and 2 holding 11, 12 and 20.
                int skillIndex = 0;
                for (int j = 0; j < csData.NormalSkill.Length; ++j)
                {
                    if (csData.NormalSkill[j].SkillID != 0 )
                    {
                        roleDatas[i].m_CardInfo.LearnSkill(skillIndex, csData.NormalSkill[j].SkillID);
                        skillIndex++;
                    }                    
                }
                if (csData.FriendSkillID != 0 )
                    roleDatas[i].m_CardInfo.LearnSkill(skillIndex, csData.FriendSkillID);


                roleDatas[i].roleSkillDatas = new SkillTableData[roleDatas[i].m_CardInfo.LearnedSkillCount];
                for (int skillIndexAddr = 0; skillIndexAddr < roleDatas[i].m_CardInfo.LearnedSkillCount; skillIndexAddr++)
                {
                    roleDatas[i].roleSkillDatas[skillIndexAddr] = roleDatas[i].m_CardInfo.GetLearnedSkill(skillIndexAddr);
                }

                roleDatas[i].m_RolePos = i;
        }
    }

    /// <summary>
    /// No ship in this mode, matching ShowAP(false) in LoadData.
    /// </summary>
    public override ShipInfo GetShipInfo()
    {
        return null;
    }
}
