/*
 * Loads every asset a battle needs, then prepares the battle controller and UI. LoadData stores
 * the palette and starts the startLoading coroutine. That coroutine copies role data from
 * PlayDataMgr onto the controller, queues each role's assets through loadRole into one
 * CallbackGroup, adds the current ship and waits for the group. After unloading bundles it queues
 * item effects and sounds plus the win effect into the same group and waits again. It then sets up
 * items, rewards, the AP bar and control flags before invoking onCompleted.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using UseItemData = BattlePlayCommonDefine.UseItemData;

public class BattleDataProvider : BattleDataProviderBehaviour
{
    /// <summary>
    /// Asset palette supplied by LoadData; loadRole and the item loading read it, so it must be set
    /// before startLoading runs.
    /// </summary>
    protected PlayAssetPlatte platte;

    public BattleDataProvider():base()
    {

    }

    public override void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, Action onCompleted)
    {
        this.platte = platte;
        // Loading is asynchronous: LoadData returns at once, and the caller learns of completion
        // only through onCompleted.
        App.startCoroutine(startLoading(controller, uiController, onCompleted));
    }

    protected IEnumerator startLoading(BattleController controller, BattleUIController uiController, Action onCompleted)
    {
        // Each array is stored both on the controller and locally; later steps such as sizing the
        // boss-skill flags read the controller copy.
        RoleData[] playerRoleDatas = controller.playerRoleDatas = PlayDataMgr.Instance.GetPlayerRoleDatas();
        RoleData[] enemyRoleDatas = controller.enemyRoleDatas = PlayDataMgr.Instance.GetEnemyRoleDatas();
        RoleData mercenaryData = controller.mercenaryData = PlayDataMgr.Instance.GetMercenaryRoleData();

        CallbackGroup group = new CallbackGroup();
        foreach (RoleData data in playerRoleDatas)
            loadRole(group, data);

        // The mercenary may be null, in which case loadRole returns without queuing anything.
        loadRole(group, mercenaryData);

        foreach (RoleData data in enemyRoleDatas)
            loadRole(group, data); 

        ShipData shipData = null;
        ShipInfo shipInfo = GetShipInfo();
        if (shipInfo != null)
            shipData = shipInfo.shipData;
        // Ship assets are queued only when both the ship info and its ship data exist.
        if (shipData != null)
            group.add(AssetLoader.loadShip, shipData.ShipInstanceName, true, obj => obj);

        // Stepping the wait enumerator by hand forwards each of its yields through this coroutine.
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
			yield return wait.Current;
        // Bundles are unloaded and memory cleaned only after every role and ship asset has
        // finished loading.
        AssetManager.unloadBundles();
        App.cleanupMemory(false);

        // Item effects and sounds are added to the same group after its wait has finished, and the
        // group is awaited again below.
        List<UseItemData> items = PlayDataMgr.Instance.playerItems;
        items.ForEach(item =>
        {
            string effectName = item.itemInfoTabData.Effect;
            // Items with no uses left get neither an effect nor a sound loaded.
            if (item.canUseNum > 0)
            {
                group.add(platte.loadEffect, effectName, false, obj => obj);
                group.add<AudioClip>(AssetLoader.loadSound, item.itemInfoTabData.Sound, getSound =>
                {
                    // A missing sound is only logged; the callback still returns the empty clip.
                    if (!getSound)
                        Util.Log("Can't Get UseItemSound=" + item.itemInfoTabData.Sound);
                    return getSound;
                });
            }
        });

        // The win effect is queued in every battle, whatever the items.
        group.add(AssetLoader.loadEffect, EffectManager.SHOW_WIN_EFFECT_NAME, obj => obj);//Load Effect Name
        IEnumerator itemWait = AssetLoader.waitGroupComplete(group);
        while (itemWait.MoveNext())
            yield return itemWait.Current;

        uiController.itemUI.LoadAllItems();//Item's data loading
        uiController.SetHadGotRewards();//show rewards if player has reveived from server

        //AP Bar init
        ShipInfo currentShip = DataStore.player.GetCurrentShip();
        if (currentShip != null)
        {
            uiController.ShowAP(true);
            shipData = currentShip.shipData;

            //apValue is saved in the PlayDataMager.
            if (currentShip.Level >= 5)
                PlayDataMgr.Instance.CurrentShipAP = shipData.Burst;

            uiController.InitAPValue(PlayDataMgr.Instance.CurrentShipAP, shipData.Burst);
        }
        else
        {
            uiController.ShowAP(false);
        }

        // One flag per enemy slot, sized from the controller's array set at the start of loading.
        controller.enemyHasBossSkill = new bool[controller.enemyRoleDatas.Length];
        for (int i = 0; i < controller.enemyRoleDatas.Length; ++i)
        {
            controller.enemyHasBossSkill[i] = false;
        }

        // The battle starts with the player in manual control rather than player AI.
        controller.m_IsRunningPlayerAI = false;
        controller.m_PlayerWantToControl = true;

        //Call On Load Completed
        if (onCompleted != null)
            onCompleted();
    }

    /// <summary>
    /// Queues one role's prefab, texture, cutin and three skill-ready sounds, then each skill's
    /// cutin effects and, for cutin skills, a special sound. Null role data queues nothing.
    /// </summary>
    private void loadRole(CallbackGroup group, RoleData data)
    {
        if (data == null)
            return;

        CardData cData = data.m_CardInfo.data;
        if (cData != null)
        {
            group.add(platte.loadRolePrefab, cData.RoleInstanceName, false, obj => obj);
            group.add(platte.loadRoleTexture, cData.RoleInstanceName, cData.RoleTextureName, false, t => t);
            group.add(platte.loadRoleCutin, cData.RoleTextureName, false, s => s);

            // Skill-ready sound variants 1 to 3 are requested by index.
            group.add(AssetLoader.loadRoleSkillRdySound, cData.RoleInstanceName, 1, clip => clip);
            group.add(AssetLoader.loadRoleSkillRdySound, cData.RoleInstanceName, 2, clip => clip);
            group.add(AssetLoader.loadRoleSkillRdySound, cData.RoleInstanceName, 3, clip => clip);
        }

        if (data.roleSkillDatas != null)
        {
            for (int i = 0; i < data.roleSkillDatas.Length; i++)
            {
                SkillTableData skill = data.roleSkillDatas[i];
                if (skill == null)
                {
                    // A null skill entry is logged and skipped so the role's remaining skills
                    // still load.
                    Util.LogError("Null Skill, role ID=" + data.m_CardInfo.ID + " skill idx=" + i);
                    continue;
                }

                CutinEffectSetting ces = DataStore.GetCutinEffectSetting(skill.ID);
                if (ces != null)
                {
                    string bgEffectName = ces.BGEffect;
                    string roleEffectName = ces.SceneEffect;
                    string textEffectName = ces.TextEffect;
                    // Empty effect names in a cutin setting are skipped.
                    if(!string.IsNullOrEmpty(bgEffectName))
                        group.add(platte.loadEffect, bgEffectName, false, obj => obj);
                    if(!string.IsNullOrEmpty(roleEffectName))
                        group.add(platte.loadEffect, roleEffectName, false, obj => obj);
                    if(!string.IsNullOrEmpty(textEffectName))
                        group.add(platte.loadEffect, textEffectName, false, obj => obj);
                }

                // The special skill sound is keyed by the card's texture name, so roles without
                // card data skip it.
                if (skill.Cutin && cData != null)
                    group.add(AssetLoader.loadRoleSpecailSkillSound, cData.RoleTextureName, clip => clip);
            }
        }
    }

    /// <summary>
    /// Uses the player's current ship; startLoading reads it to decide whether ship assets load.
    /// </summary>
    public override ShipInfo GetShipInfo()
    {
        return DataStore.player.GetCurrentShip();
    }

}
