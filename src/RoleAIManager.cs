/*
 * Decides what one battle role does on its turn and fills a RoleActCmdData with the command,
 * target side, target position and skill or item slot. Init binds the manager to a
 * BattleController and the role's RoleData and loads its AI pattern. The controller's first-round
 * event and OnNextRound then drive two kinds of countdown held here: the master-skill countdown
 * and five per-slot skill cooldowns. GetCurrentAction walks a fixed priority chain: random attacks
 * under chaos, the master skill when its countdown reads 1, reviving, healing and cleansing
 * allies, a weighted pick between normal attack and skill, and finally a plain attack. Each step
 * writes into the shared command object and returns true to end the chain, while attack and skill
 * target searches prefer positions 0 to 2 as the front line.
 */
using UnityEngine;

using System;
using System.Collections;
using System.Collections.Generic;
using BattlePlayCommonDefine;

/// <summary>
/// AI决策
/// </summary>
public class RoleAIManager{   
    //战斗控制器
    private BattleController m_BattleController;
    //AI方案数据
    private AIPatternData m_AIPatternData;
    //角色数据
    private RoleData m_RoleData;

    //Role的绝技剩余回合数
    int m_MasterSkillRemainRound;
    //技能剩余冷却回合数
    private int[] m_SkillCDRounds = new int[5];

    //角色拥有技能
    private bool m_HasBossSkill{
        // True when any attack-weight entry of the AI pattern names a master-skill slot above 0
        // and inside the role's skill array, and that slot holds a skill. With no pattern or no
        // role data it is false. It is recomputed on every read, so it follows whatever the
        // pattern and skill array hold at that moment.
        get{
            if(m_AIPatternData==null || m_RoleData==null){
                return false;
            }
            foreach(AttackWeightData attackWeightData in m_AIPatternData.m_AttackWeightDatas){
                if(attackWeightData.m_MasterSkillPos>0 
                    && attackWeightData.m_MasterSkillPos<m_RoleData.roleSkillDatas.Length
                    &&m_RoleData.roleSkillDatas[attackWeightData.m_MasterSkillPos]!=null){
                    return true;
                }
            }
            return false;
        }
    }

    /// <summary>
    /// Must run before any other call, since every other method reads the controller, role data or
    /// AI pattern set here.
    /// </summary>
    public void Init(BattleController controller, RoleData roleData){
        m_BattleController = controller;
        m_RoleData = roleData;

        // Runs after m_RoleData is assigned because the pattern ID is read from the role's card
        // data.
        LoadAIPatternData();

        // Clears the five per-slot cooldown counters, which are indexed by the role's skill slot;
        // a value of 0 means an enemy may use that slot.
        for(int i=0;i<5;i++){
            m_SkillCDRounds[i] = 0;
        }

        // 玩家/pvp不需要设置bossskillround
        if(!m_RoleData.bIsPlayer && m_HasBossSkill && !PvpBattleDataProvider.IsInPvP){
            m_BattleController.OnFirstRoundEvent += OnFirstRound;
        }
    }

    void OnDestroy(){
    }

    private void LoadAIPatternData(){
        m_AIPatternData = DataStore.GetAIPatternData(m_RoleData.m_CardInfo.data.AIPattern);
    }

    /// <summary>
    /// 获取AI方案数据
    /// </summary>
    /// <returns></returns>
    public AIPatternData GetAIPatternData(){
        return m_AIPatternData;
    }

    /// <summary>
    /// Runs once: it unsubscribes itself first, then starts the master-skill countdown at the
    /// pattern's full cooldown and publishes the boss-skill flag for this enemy position and the
    /// starting number to the battle UI.
    /// </summary>
    private void OnFirstRound(){
        m_BattleController.OnFirstRoundEvent -= OnFirstRound;

        m_MasterSkillRemainRound = m_AIPatternData.m_MasterSkillCDRound;
        if(!m_RoleData.bIsPlayer && m_HasBossSkill){
            m_BattleController.enemyHasBossSkill[m_RoleData.m_RolePos] = true;
            m_BattleController.battleUIController.SetBossSkillRoundNum(m_RoleData.m_RolePos , m_MasterSkillRemainRound);
        }
        else{
            m_BattleController.enemyHasBossSkill[m_RoleData.m_RolePos] = false;
        }
    }

    /// <summary>
    /// Called once per round. The master-skill countdown only advances for a non-player with a
    /// master skill who is free of chaos, palsy, sleep and silence, so any of those effects freezes
    /// it. Separately, every positive per-slot cooldown drops by one regardless of status.
    /// </summary>
    public void OnNextRound(){
        // 玩家/pvp不需要设置bossskillround
        if(!m_RoleData.EffectExists(eEffectType.ET_CHAOS) 
            &&!m_RoleData.EffectExists(eEffectType.ET_PALSY)
            &&!m_RoleData.EffectExists(eEffectType.ET_SLEEP)
            &&!m_RoleData.EffectExists(eEffectType.ET_SILENCE)
            && !m_RoleData.bIsPlayer && m_HasBossSkill){

            // With a cooldown of 3 the shown count goes 3, 2, 1 and then wraps back to 3 instead
            // of showing 0; CheckMasterSkillCD fires while the count reads 1.
            m_MasterSkillRemainRound--;
            if(m_MasterSkillRemainRound<=0){
                m_MasterSkillRemainRound = m_AIPatternData.m_MasterSkillCDRound;
            }
            m_BattleController.battleUIController.SetBossSkillRoundNum(m_RoleData.m_RolePos , m_MasterSkillRemainRound);
        }

        // Cooldowns are set by CheckAttackAI. A value of 2 set on one turn becomes 1 and then 0
        // over two rounds, after which GetAvaliableSkillDictionary offers the slot to an enemy
        // again.
        for(int i=0;i<5;i++){
            if(m_SkillCDRounds[i]>0){
                m_SkillCDRounds[i]--;
            }
        }
    }

    /// <summary>
    /// Builds a fresh command and returns as soon as one check claims it, so earlier checks win. A
    /// check that fails may leave target fields set on rac, but every later step overwrites the
    /// fields it relies on.
    /// </summary>
    public RoleActCmdData GetCurrentAction(){

        RoleActCmdData rac = new RoleActCmdData();

        if(CheckChaosAI(rac)){
            return rac;
        }

        if(CheckMasterSkillCD(rac)){
            return rac;
        }

        if(CheckCommonAI(rac)){
            return rac;
        }

        if(CheckAttackAI(rac)){
            return rac;
        }

        // Reached when CheckAttackAI returns false, for example when its weights are zero or the
        // drawn skill has no usable slot or target.
        DoNormalAttack(rac , eActionTargetType.AT_ENEMY);
        return rac;
    }

    //寻找优先复活目标
    private int GetNeedResuscitatedPartnerPos(){

        // Collects fallen members of the role's own side: the player array for a player, the enemy
        // array otherwise. It returns the position of the first one after sorting with
        // LevelOrderComparer, or -1 when nobody is down.
        ArrayList targets = new ArrayList();

        RoleData[] roleDatas = null;
        if(m_RoleData.bIsPlayer){
            roleDatas = m_BattleController.playerRoleDatas;
        }
        else{
            roleDatas = m_BattleController.enemyRoleDatas;
        }
        foreach(RoleData roleData in roleDatas){
            if(roleData!=null && roleData.HP<=0){
                targets.Add(roleData);
            }
        }              

        // 队友都没死，无需复活
        if(targets.Count == 0){
            return -1;
        }

        targets.Sort(new LevelOrderComparer());
        RoleData rd = targets[0] as RoleData;
        return (int)rd.m_RolePos;
    }

    //寻找优先回血回复目标
    private int GetNeedRecoveredPartnerPos(){

        // Finds a living ally on the role's own side whose HP is below half of max HP. It returns
        // the first one by HPOrderComparer, or -1 when none qualifies.
        ArrayList targets = new ArrayList();

        RoleData[] roleDatas = null;
        if(m_RoleData.bIsPlayer){
            roleDatas = m_BattleController.playerRoleDatas;
        }
        else{
            roleDatas = m_BattleController.enemyRoleDatas;
        }
        foreach(RoleData roleData in roleDatas){
            // The half-HP bar is truncated to an int. With MaxHP 101 the bar is 50, so an ally at
            // 50 HP is skipped and one at 49 qualifies.
            if(roleData!=null && roleData.HP>0 && roleData.HP < (int)(roleData.MaxHP * 0.5f)){
                targets.Add(roleData);
            }
        }    

        // 队友都没残血，无需回血
        if(targets.Count == 0){
            return -1;
        }

        targets.Sort(new HPOrderComparer());
        RoleData rd = targets[0] as RoleData;
        return (int)rd.m_RolePos; 
    }

    //寻找优先清除不良状态
    private int GetNeedRemoveBadStatusPartnerPos(){

        // Finds an ally on the own side with any bad status and returns the first one by
        // BadStatusOrderComparer, or -1. There is no HP check here, so a fallen ally that still
        // carries a status can be chosen.
        ArrayList targets = new ArrayList();

        RoleData[] roleDatas = null;
        if(m_RoleData.bIsPlayer){
            roleDatas = m_BattleController.playerRoleDatas;
        }
        else{
            roleDatas = m_BattleController.enemyRoleDatas;
        }
        foreach(RoleData roleData in roleDatas){
            if(roleData!=null && roleData.HasBadStatus()){
                targets.Add(roleData);
            }
        }    

        // 队友都没有不良状态，无需清除
        if(targets.Count == 0){
            return -1;
        }

        targets.Sort(new BadStatusOrderComparer());
        RoleData rd = targets[0] as RoleData;
        return (int)rd.m_RolePos; 
    }

    //优先前排目标
    private int FindTargetFrontLineFirst(ArrayList targets){
        // Expects a non-empty list of RoleData. Player-controlled roles and any role in PvP choose
        // deterministically: the first front-line target by HPOrderComparer, or the first of the
        // whole list when no front-liner exists. PvE enemies pick uniformly at random with the
        // same front-line preference.
        RoleData targetRoleData = null;
        ArrayList frontLineTargets = FindTargetsInFrontLine(targets);
        if(m_RoleData.bIsPlayer || PvpBattleDataProvider.IsInPvP){

            if(frontLineTargets.Count > 0){
                frontLineTargets.Sort(new HPOrderComparer());
                targetRoleData = frontLineTargets[0] as RoleData;
            }
            else{
                // Sorts the caller's list in place before taking its head.
                targets.Sort(new HPOrderComparer());
                targetRoleData = targets[0] as RoleData;
            }

        }
        else{

            if(frontLineTargets.Count > 0){
                // UnityEngine.Random.Range with int arguments excludes the upper bound, so the
                // index stays within 0 to Count-1.
                int index = UnityEngine.Random.Range(0 , frontLineTargets.Count);
                targetRoleData = frontLineTargets[index] as RoleData;
            }
            else{
                int index = UnityEngine.Random.Range(0 , targets.Count);
                targetRoleData = targets[index] as RoleData;
            }

        }

        return (int)targetRoleData.m_RolePos;
    }

    //查掃攻擊最前線
    private ArrayList FindTargetsInFrontLine(ArrayList targets){
        // Positions 0, 1 and 2 count as the front line, and the input order is kept.
        ArrayList retval = new ArrayList();
        for(int i=0;i<targets.Count;i++){
            RoleData rd = targets[i] as RoleData;
            if(rd.m_RolePos < 3){
                retval.Add(targets[i]);
            }
        }
        return retval;
    }

    //寻找攻击目标
    private int FindAttackTarget(eActionTargetType targetType){

        // AT_PARTNER selects the caller's own side and any other value selects the opposing side,
        // mirrored for players and enemies. Only living roles are candidates. It returns -1 when
        // that side has none, which DoNormalAttack handles by retrying against enemies.
        ArrayList targets = new ArrayList();

        RoleData[] tempRoleDatas = null;

        if(m_RoleData.bIsPlayer){
            if(targetType == eActionTargetType.AT_PARTNER){
                tempRoleDatas = m_BattleController.playerRoleDatas;
            }
            else{
                tempRoleDatas = m_BattleController.enemyRoleDatas;
            }
        }
        else{
            if(targetType == eActionTargetType.AT_PARTNER){
                //我方目标
                tempRoleDatas = m_BattleController.enemyRoleDatas;
            }
            else{
                tempRoleDatas = m_BattleController.playerRoleDatas;
            }
        }

        foreach(RoleData roleData in tempRoleDatas){
            if(roleData!=null && roleData.HP>0){
                targets.Add(roleData);
            }
        }

        if(targets.Count == 0){
            // 理论上任意位置放0，不做错误处理
            Debug.Log("No Attack Target!");
            return -1;
        }

        return FindTargetFrontLineFirst(targets);

    }

    //寻找可释放技能目标
    private int FindSKillTarget(eActionTargetType targetType, SkillTableData currentSkillData, bool needRandomTarget=false){

        // Uses the same side selection as FindAttackTarget. Candidates are the roles
        // RoleSkillEffectMgr accepts for this skill rather than simply living ones. With
        // needRandomTarget set, an empty result falls back to any living role on that side, so a
        // forced skill still gets a position; otherwise it returns -1.
        ArrayList targets = new ArrayList();

        RoleData[] tempRoleDatas = null;

        if(m_RoleData.bIsPlayer){
            if(targetType == eActionTargetType.AT_PARTNER){
                tempRoleDatas = m_BattleController.playerRoleDatas;
            }
            else{
                tempRoleDatas = m_BattleController.enemyRoleDatas;
            }
        }
        else{
            if(targetType == eActionTargetType.AT_PARTNER){
                //我方目标
                tempRoleDatas = m_BattleController.enemyRoleDatas;
            }
            else{
                tempRoleDatas = m_BattleController.playerRoleDatas;
            }
        }

        foreach(RoleData roleData in tempRoleDatas){
            if(roleData!=null && RoleSkillEffectMgr.Instance.RoleCanBeSkillTarget(roleData, currentSkillData) ){
                targets.Add(roleData);
            }
        }

        if(targets.Count == 0){
            // 理论上任意位置放0，不做错误处理
            if(needRandomTarget){
                // 没有可选的技能目标时，从存活目标中选择
                foreach(RoleData roleData in tempRoleDatas){
                    if(roleData!=null && roleData.HP>0){
                        targets.Add(roleData);
                    }
                }
                return FindTargetFrontLineFirst(targets);
            }
            else{
                return -1;
            }
        }

        return FindTargetFrontLineFirst(targets);

    }

    #region CheckAI

    /// <summary>
    /// Maps the HP ratio to the index of the first threshold in m_HPLevelRate that the ratio does
    /// not exceed. With thresholds 0.3, 0.6 and 1.0, a role at 50 of 100 HP has ratio 0.5 and gets
    /// 1. A ratio above every threshold, or an empty threshold array, gives 0. The index selects
    /// the m_AttackWeightDatas entry used by the master-skill and attack checks.
    /// </summary>
    private int CheckHPLevel(){
        float HPRate = ((float)m_RoleData.HP)/m_RoleData.MaxHP;

        int retval = 0;
        for(int i=0;i < m_AIPatternData.m_HPLevelRate.Length; i++){
            if(HPRate <= m_AIPatternData.m_HPLevelRate[i]){
                retval = i;
                break;
            }
        }
        return retval;
    }

    /// <summary>
    /// Under chaos this check always claims the turn with a normal attack, so chaos overrides the
    /// master skill and all support logic.
    /// </summary>
    private bool CheckChaosAI(RoleActCmdData inputData){
        bool hasChaosEffect = m_RoleData.EffectExists(eEffectType.ET_CHAOS);
        if(hasChaosEffect){
            // Range(1, 101) returns 1 to 100, so values up to 50 give an even split between
            // hitting an ally and hitting an enemy.
            int randomValue = UnityEngine.Random.Range(1 , 101);
            if(randomValue <= 50){

                //50%攻击队伍中的随机一名
                DoNormalAttack(inputData , eActionTargetType.AT_PARTNER);
            }
            else{
                //50%攻击敌人中的随机一名
                DoNormalAttack(inputData , eActionTargetType.AT_ENEMY);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Players and silenced roles never use the master skill here. Otherwise it fires while the
    /// countdown reads exactly 1, taking the slot from the attack-weight entry for the current HP
    /// level. The target side follows the skill's target type: all-target skills use position -1
    /// and single-target ones ask for a fallback target. No per-slot cooldown is set; the countdown
    /// wraps in OnNextRound.
    /// </summary>
    private bool CheckMasterSkillCD(RoleActCmdData inputData){

        if(m_RoleData.bIsPlayer || m_RoleData.EffectExists(eEffectType.ET_SILENCE)){
            return false;
        }

        if(m_HasBossSkill && m_MasterSkillRemainRound==1){
            int hpLevel = CheckHPLevel();
            int masterSkillPos=m_AIPatternData.m_AttackWeightDatas[hpLevel].m_MasterSkillPos;
            // An out-of-range slot is logged and replaced by a random valid slot. Slot 0 passes
            // this check even though m_HasBossSkill ignores slot 0.
            if(masterSkillPos >= m_RoleData.roleSkillDatas.Length || masterSkillPos<0){
                Debug.LogError("Master Skill Position Error=" + masterSkillPos + " Role ID=" + m_RoleData.m_CardInfo.ID);
                masterSkillPos = UnityEngine.Random.Range(0 , m_RoleData.roleSkillDatas.Length);
            }
            SkillTableData currentSkillData =  m_RoleData.roleSkillDatas[masterSkillPos];

            if(currentSkillData.Target == SkillTargetType.STT_TO_PARTNER){
                inputData.eTargetType = eActionTargetType.AT_PARTNER;
            }
            else{
                inputData.eTargetType = eActionTargetType.AT_ENEMY;
            }

            if(currentSkillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL){
                inputData.iTargetPos = -1;
            }
            else{
                inputData.iTargetPos = FindSKillTarget(inputData.eTargetType , currentSkillData, true);
            }      

            inputData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
            inputData.iActinoID = masterSkillPos;
          
            return true;
        }
        return false;
    }

    #endregion

    #region CommonAICheck

    /// <summary>
    /// Only players use items. Among the player's reborn items it keeps the one with the largest
    /// first value; ties keep the earlier item, and values of 0 or less never qualify. The target
    /// position and side were already set by CheckRebornAI.
    /// </summary>
    private bool ItemReborn(RoleActCmdData inputData){

        if(!m_RoleData.bIsPlayer){
            return false;
        }

        float maxHPRate=0;
        int itemID=-1;

        List<UseItemData> tempList = PlayDataMgr.Instance.playerItems;
        foreach(UseItemData useItemData in tempList){
            if(useItemData.itemInfoTabData.Function == (int)eItemEffectType.ET_REBORN 
                && useItemData.itemInfoTabData.Values[0] > maxHPRate)
            {
                maxHPRate = useItemData.itemInfoTabData.Values[0];
                itemID = useItemData.itemInfoTabData.ID;
            }
        }

        if(itemID > 0){
            inputData.eActionCmd = eRoleActionCommands.RAC_USE_ITEM;
            inputData.eTargetType = eActionTargetType.AT_PARTNER;
            inputData.iActinoID = itemID;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Finds the single skill slot with the largest reborn value and uses it only if
    /// GetAvaliableSkillDictionary lists it. If that best slot is unusable, no other reborn skill
    /// is tried. Single-target skills keep the ally position set by CheckRebornAI, and all-target
    /// skills switch to -1.
    /// </summary>
    private bool SkillReborn(RoleActCmdData inputData){

        if(m_RoleData.EffectExists(eEffectType.ET_SILENCE)){
            return false;
        }

        int currentSkillPos=-1;
        float maxHPRate=0;

        for(int i=0 ; i<m_RoleData.roleSkillDatas.Length ; i++){
            SkillTableData skillTableData = m_RoleData.roleSkillDatas[i];
            foreach(EffectData skillEffectData in skillTableData.effectDatas){
                if(skillEffectData.EffectID == (int)eEffectType.ET_REBORN 
                    && skillEffectData.EffectValues[0] > maxHPRate){

                        maxHPRate = skillEffectData.EffectValues[0];
                        currentSkillPos = i;
                }
            }
        }

        Dictionary<int , int> tempDic = GetAvaliableSkillDictionary();

        if(currentSkillPos >= 0 && tempDic.ContainsKey(currentSkillPos)){
            inputData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
            inputData.iActinoID = currentSkillPos;
            if(m_RoleData.roleSkillDatas[currentSkillPos].Amount == SkillAmountType.SAT_TARGET_TO_ALL){
                inputData.iTargetPos = -1;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// The target position and partner side are written before the helpers run, so both can rely on
    /// them; items are tried before skills.
    /// </summary>
    private bool CheckRebornAI(RoleActCmdData inputData){
        
        inputData.iTargetPos = GetNeedResuscitatedPartnerPos();
        if(inputData.iTargetPos<0){
            return false;
        }
        inputData.eTargetType = eActionTargetType.AT_PARTNER;

        if(ItemReborn(inputData)){
            return true;
        }

        if(SkillReborn(inputData)){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same selection as ItemReborn, for items with the recover function: players only,
    /// and the largest first value wins.
    /// </summary>
    private bool IteamRecover(RoleActCmdData inputData){
        
        if(!m_RoleData.bIsPlayer){
            return false;
        }
        
        float maxRecoverValue=0;
        int currentItemID=-1;

        List<UseItemData> tempList = PlayDataMgr.Instance.playerItems;
        foreach(UseItemData useItemData in tempList){
            if( useItemData.itemInfoTabData.Function == (int)eItemEffectType.ET_RECOVER 
                && useItemData.itemInfoTabData.Values[0] > maxRecoverValue)
            {
                maxRecoverValue = useItemData.itemInfoTabData.Values[0];
                currentItemID = useItemData.itemInfoTabData.ID;
            }
        }

        if(currentItemID > 0){
            inputData.eActionCmd = eRoleActionCommands.RAC_USE_ITEM;
            inputData.eTargetType = eActionTargetType.AT_PARTNER;
            inputData.iActinoID = currentItemID;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Compares flat healing with healing by percent of max HP on one scale. With the role's MaxHP
    /// at 2000, a 15 percent effect counts as 300 and beats a flat 250. The percent uses the
    /// caster's MaxHP, not the target's. As in SkillReborn, only the top slot is checked for
    /// availability.
    /// </summary>
    private bool SkillRecover(RoleActCmdData inputData){

        if(m_RoleData.EffectExists(eEffectType.ET_SILENCE)){
            return false;
        }
        
        int currentSkillPos=-1;
        float maxRecoverValue=0;

        for(int i=0 ; i<m_RoleData.roleSkillDatas.Length ; i++){
            SkillTableData skillTableData = m_RoleData.roleSkillDatas[i];
            foreach(EffectData skillEffectData in skillTableData.effectDatas){
                if(skillEffectData.EffectID == (int)eEffectType.ET_RECOVER){

                    if(skillEffectData.EffectValues[0] > maxRecoverValue){

                        maxRecoverValue = skillEffectData.EffectValues[0];
                        currentSkillPos = i;
                    }
                }
                else if(skillEffectData.EffectID == (int)eEffectType.ET_RECOVER_BY_MAX_HP_PERC){

                    float effectValue = (m_RoleData.MaxHP * skillEffectData.EffectValues[0]) / 100.0f;
                    if(effectValue > maxRecoverValue){

                        maxRecoverValue = effectValue;
                        currentSkillPos = i;
                    }
                }
            }
        }
        
        Dictionary<int , int> tempDic = GetAvaliableSkillDictionary();

        if(currentSkillPos >= 0 && tempDic.ContainsKey(currentSkillPos)){
            inputData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
            inputData.iActinoID = currentSkillPos;
            if(m_RoleData.roleSkillDatas[currentSkillPos].Amount == SkillAmountType.SAT_TARGET_TO_ALL){
                inputData.iTargetPos = -1;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Follows the same order as CheckRebornAI: pick the ally, then try items, then skills.
    /// </summary>
    private bool CheckRecoverAI(RoleActCmdData inputData){
        
        inputData.iTargetPos = GetNeedRecoveredPartnerPos();
        if(inputData.iTargetPos<0){
            return false;
        }
        inputData.eTargetType = eActionTargetType.AT_PARTNER;

        if(IteamRecover(inputData)){
            return true;
        }

        if(SkillRecover(inputData)){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Players only; the target is read from the player array at the position chosen by
    /// CheckBadStatusAI. Statuses are checked in a fixed order, chaos first and weak last, then the
    /// worst stat-lowering effect, and only the first one found is addressed. Every item that
    /// removes that status or removes all negative statuses matches, and the last match in the list
    /// is used.
    /// </summary>
    private bool ItemRemoveBadStatus(RoleActCmdData inputData){

        if(!m_RoleData.bIsPlayer){
            return false;
        }
        
        RoleData failRole=null;
        failRole = m_BattleController.playerRoleDatas[inputData.iTargetPos];

        eEffectType effectType=eEffectType.ET_NONE;
        if(failRole.EffectExists(eEffectType.ET_CHAOS)){
            effectType = eEffectType.ET_REMOVE_CHAOS;
        }
        else if(failRole.EffectExists(eEffectType.ET_POISON)){
            effectType = eEffectType.ET_REMOVE_POISON;
        }
        else if(failRole.EffectExists(eEffectType.ET_PALSY)){
            effectType = eEffectType.ET_REMOVE_PALSY;
        }
        else if(failRole.EffectExists(eEffectType.ET_SLEEP)){
            effectType = eEffectType.ET_REMOVE_SLEEP;
        }
        else if(failRole.EffectExists(eEffectType.ET_SILENCE)){
            effectType = eEffectType.ET_REMOVE_SILENCE;
        }
        else if(failRole.EffectExists(eEffectType.ET_SLOW_DOWN)){
            effectType = eEffectType.ET_REMOVE_SLOW_DOWN;
        }
        else if(failRole.EffectExists(eEffectType.ET_WEAK)){
            effectType = eEffectType.ET_REMOVE_WEAK;
        }
        else if(failRole.MaxBadChgCharacterValueEffectID > 0){
            effectType = (eEffectType)failRole.MaxBadChgCharacterValueEffectID;
        }
        else{
            return false;
        }

        // Converts the removal effect into the item function that provides it.
        eItemEffectType itemEffectType = ItemEffectMgr.Instance.GetNeedToRemoveBadEffectItemType( effectType );

        int itemID=-1;
        List<UseItemData> tempList = PlayDataMgr.Instance.playerItems;
        foreach(UseItemData useItemData in tempList){
            if(useItemData.itemInfoTabData.Function == (int)itemEffectType 
                || useItemData.itemInfoTabData.Function == (int)eItemEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS)
            {
                itemID = useItemData.itemInfoTabData.ID;
            }
        }


        if(itemID > 0){
            inputData.eActionCmd = eRoleActionCommands.RAC_USE_ITEM;
            inputData.eTargetType = eActionTargetType.AT_PARTNER;
            inputData.iActinoID = itemID;

            return true;
        }

        return false;
    }

    /// <summary>
    /// Uses the same status order as ItemRemoveBadStatus, but reads the target array for the role's
    /// own side. Slots are scanned in order and the first match wins. A skill that carries the
    /// chosen effect counts only when RoleSkillEffectMgr treats it as a base-value change with a
    /// positive first value. A skill without that effect counts if it removes all negative
    /// statuses. The match must then be usable per GetAvaliableSkillDictionary.
    /// </summary>
    private bool SkillRemoveBadStatus(RoleActCmdData inputData){

        if(m_RoleData.EffectExists(eEffectType.ET_SILENCE)){
            return false;
        }

        RoleData failRole=null;
        if(m_RoleData.bIsPlayer){
            failRole = m_BattleController.playerRoleDatas[inputData.iTargetPos];
        }
        else{
            failRole = m_BattleController.enemyRoleDatas[inputData.iTargetPos];
        }

        eEffectType effectType=eEffectType.ET_NONE;
        if(failRole.EffectExists(eEffectType.ET_CHAOS)){
            effectType = eEffectType.ET_REMOVE_CHAOS;
        }
        else if(failRole.EffectExists(eEffectType.ET_POISON)){
            effectType = eEffectType.ET_REMOVE_POISON;
        }
        else if(failRole.EffectExists(eEffectType.ET_PALSY)){
            effectType = eEffectType.ET_REMOVE_PALSY;
        }
        else if(failRole.EffectExists(eEffectType.ET_SLEEP)){
            effectType = eEffectType.ET_REMOVE_SLEEP;
        }
        else if(failRole.EffectExists(eEffectType.ET_SILENCE)){
            effectType = eEffectType.ET_REMOVE_SILENCE;
        }
        else if(failRole.EffectExists(eEffectType.ET_SLOW_DOWN)){
            effectType = eEffectType.ET_REMOVE_SLOW_DOWN;
        }
        else if(failRole.EffectExists(eEffectType.ET_WEAK)){
            effectType = eEffectType.ET_REMOVE_WEAK;
        }
        else if(failRole.MaxBadChgCharacterValueEffectID > 0){
            effectType = (eEffectType)failRole.MaxBadChgCharacterValueEffectID;
        }
        else{
            return false;
        }
        
        int currentSkillPos=-1;
        for(int i=0 ; i<m_RoleData.roleSkillDatas.Length ; i++){
            int effectPos = RoleSkillEffectMgr.Instance.EffectPosInSkill(m_RoleData.roleSkillDatas[i] , effectType);
            if(effectPos!=-1){
                if(RoleSkillEffectMgr.Instance.IsChgCharacterBaseValueEffectType(effectType) 
                    && m_RoleData.roleSkillDatas[i].effectDatas[effectPos].EffectValues[0]>0){
                    currentSkillPos = i;
                    break;
                }
            }
            else if( RoleSkillEffectMgr.Instance.SkillHasSomeEffect(m_RoleData.roleSkillDatas[i] , eEffectType.ET_REMOVE_ALL_NEGATIVE_STATUS) ){
                currentSkillPos = i;
                break;
            }
        }

        Dictionary<int , int> tempDic = GetAvaliableSkillDictionary();

        if(currentSkillPos>=0 && tempDic.ContainsKey(currentSkillPos)){
            inputData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
            inputData.iActinoID = currentSkillPos;
            if(m_RoleData.roleSkillDatas[currentSkillPos].Amount == SkillAmountType.SAT_TARGET_TO_ALL){
                inputData.iTargetPos = -1;
            }
            return true;
        }

        return false;
    }

    /// <summary>
    /// Follows the same order as the other support checks: choose the ally, then try items, then
    /// skills.
    /// </summary>
    private bool CheckBadStatusAI(RoleActCmdData inputData){
        
        inputData.iTargetPos = GetNeedRemoveBadStatusPartnerPos();
        if(inputData.iTargetPos<0){
            return false;
        }
        inputData.eTargetType = eActionTargetType.AT_PARTNER;

        if(ItemRemoveBadStatus(inputData)){
            return true;
        }

        if(SkillRemoveBadStatus(inputData)){
            return true;
        }

        return false;
    }

    /// <summary>
    /// Reviving outranks healing, and healing outranks cleansing. Each check resets
    /// inputData.iTargetPos at its start, so a target left by a failed check does not leak into the
    /// next.
    /// </summary>
    private bool CheckCommonAI(RoleActCmdData inputData){
        if(CheckRebornAI(inputData)){
            return true;
        }

        if(CheckRecoverAI(inputData)){
            return true;
        }

        if(CheckBadStatusAI(inputData)){
            return true;
        }

        return false;
    }
    #endregion

    #region BossAI

    /// <summary>
    /// Returns the usable skill slots as keys that map to themselves. Players and PvP roles may use
    /// any skill whose MP cost they can pay. PvE enemies may use any slot whose cooldown counter is
    /// 0. The enemy branch reads m_SkillCDRounds by slot, so it needs the role to have at most five
    /// skills.
    /// </summary>
    private Dictionary<int , int> GetAvaliableSkillDictionary(){
        Dictionary<int , int> retval = new Dictionary<int, int>();

        if(m_RoleData.bIsPlayer || PvpBattleDataProvider.IsInPvP){
            // 玩家技能是mp够即可
            for(int i=0;i<m_RoleData.roleSkillDatas.Length;i++){
                if(m_RoleData.MP >= m_RoleData.roleSkillDatas[i].MPCost){
                    retval.Add(i , i);
                }
            }
        }
        else{
            // 敌人技能是以cd次数判断的
            for(int i=0;i<m_RoleData.roleSkillDatas.Length;i++){
                if(m_SkillCDRounds[i] == 0){
                    retval.Add(i , i);
                }
            }
        }

        return retval;
    }

    /// <summary>
    /// Silence forces a normal attack. Otherwise the entry for the current HP level supplies
    /// weights: normal weight 3 and skill weight 1 give the pool 1,1,1,2, so a normal attack comes
    /// up 75 percent of the time. A skill is then drawn the same way from per-slot weights,
    /// counting only usable slots. Returning false hands the turn to the plain attack in
    /// GetCurrentAction.
    /// </summary>
    private bool CheckAttackAI(RoleActCmdData inputData){

        // 沉默，直接普通攻击
        if(m_RoleData.EffectExists(eEffectType.ET_SILENCE)){
            DoNormalAttack(inputData , eActionTargetType.AT_ENEMY);
            return true;
        }

        int hpLevel = CheckHPLevel();

        // 普通攻击
        List<int> list=new List<int>();
        for(int i=0;i<m_AIPatternData.m_AttackWeightDatas[hpLevel].m_NormalAttackWeight;i++){
            list.Add(1);
        }
        // 技能攻击
        for(int i=0;i<m_AIPatternData.m_AttackWeightDatas[hpLevel].m_SkillAttackWeight;i++){
            list.Add(2);
        }

        if(list.Count <= 0){
            return false;
        }
        int index = UnityEngine.Random.Range(0 , list.Count);
        int currentActionType = list[index];

        if(currentActionType==2){ // SKill
            // 获取可用技能
            Dictionary<int , int> tempDic = GetAvaliableSkillDictionary();
            if(tempDic.Count<=0){ // 技能冷却中或者蓝不够无法释放
                return false;
            }

            if(m_AIPatternData.m_AttackWeightDatas[hpLevel].m_SubSkillWeightDatas==null){
                return false;
            }
            // 求各个技能概率
            List<int> tempList=new List<int>();
            for(int i=0;i<m_AIPatternData.m_AttackWeightDatas[hpLevel].m_SubSkillWeightDatas.Length;i++){
                SubSkillWeightData subSkillWeightData = m_AIPatternData.m_AttackWeightDatas[hpLevel].m_SubSkillWeightDatas[i];
                // 在可用列表里
                if(tempDic.ContainsKey(i)){
                    for(int j=0;j<subSkillWeightData.m_SkillWeight;j++){
                        tempList.Add(i);
                    }
                }
            }
            if(tempList.Count<=0){ // 概率0，就不攻击了
                return false;
            }
            int indexList = UnityEngine.Random.Range(0 , tempList.Count);
            int currentSkillPos = tempList[indexList];
            SkillTableData currentSkillData = m_RoleData.roleSkillDatas[currentSkillPos];

            // 填充inputData

            if(currentSkillData != null && currentSkillData.Target == SkillTargetType.STT_TO_PARTNER){
                inputData.eTargetType = eActionTargetType.AT_PARTNER;
            }
            else{
                inputData.eTargetType = eActionTargetType.AT_ENEMY;
            }

            // Only active skills are cast; a null slot or any other skill type ends the check with
            // false.
            if(currentSkillData == null || currentSkillData.SkillType != SkillTableType.active){
                return false;
            }

            // All-target skills still need at least one valid target on the chosen side before
            // committing, and then use -1 as the position.
            if(currentSkillData.Amount == SkillAmountType.SAT_TARGET_TO_ALL){
                int target = FindSKillTarget(inputData.eTargetType , currentSkillData);
                if(target < 0){
                    return false;
                }
                inputData.iTargetPos = -1;
            }
            else{
                inputData.iTargetPos = FindSKillTarget(inputData.eTargetType , currentSkillData);
                if(inputData.iTargetPos < 0){
                    return false;
                }
            }

            inputData.eActionCmd = eRoleActionCommands.RAC_USE_SKILL;
            inputData.iActinoID = currentSkillPos;

            // Starting the cooldown here keeps the slot unavailable to an enemy until OnNextRound
            // counts it back to 0. It is also written for players, whose availability is decided
            // by MP instead.
            SubSkillWeightData subSkill = m_AIPatternData.m_AttackWeightDatas[hpLevel].m_SubSkillWeightDatas[currentSkillPos];
            m_SkillCDRounds[currentSkillPos] = subSkill.m_SkillCDRound;

            return true;
        }
        else{ // 普通攻击
            DoNormalAttack(inputData , eActionTargetType.AT_ENEMY);
            return true;
        }      
    }

    /// <summary>
    /// Sets the command, side and position. When the requested side has no living target it retries
    /// against enemies, which can still give -1 if none are alive.
    /// </summary>
    private void DoNormalAttack(RoleActCmdData inputData , eActionTargetType targetType){
        inputData.eActionCmd = eRoleActionCommands.RAC_ATTACK;
        inputData.eTargetType = targetType;

        inputData.iTargetPos = FindAttackTarget(targetType);
        if(inputData.iTargetPos == -1){
            inputData.eTargetType = eActionTargetType.AT_ENEMY;
            inputData.iTargetPos = FindAttackTarget(eActionTargetType.AT_ENEMY);
        }

    }

    #endregion
    
}
