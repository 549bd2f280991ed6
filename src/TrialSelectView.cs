/// <summary>
/// Trial select panel: it shows the crystal count, buff effects and next floor, and lets the player
/// start a trial at one of the stage difficulties. Awake fills each stage's reward by index and
/// routes its OnStartTrial to OnChallenge. Player data changes refresh the labels through
/// UpdateData until OnDestroy unsubscribes. OnChallenge asks the server to enter battle, builds
/// enemy and stage data from the reply, picks the background from StageLv and hands off to the
/// trial battle.
/// </summary>
public class TrialSelectView : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject AddBuffBtn;
    public UnityEngine.GameObject TrialEffectPrefab;
    public UIGrid grid;
    public System.Collections.Generic.List<TrialStageObject> TrialStages;
    public UILabel HPLabel;
    public UILabel STRLabel;
    public UILabel INTLabel;
    public UILabel AGILabel;
    public UILabel CrystalCountLabel;
    public UILabel LevelLable;
    /// <summary>
    /// Assigned by Create only after AddChild returns, so Awake must not read it; OnChallenge uses
    /// it to choose the stage background.
    /// </summary>
    private int StageLv;
    public static void Create(int stageLv) {
        UnityEngine.GameObject root = UnityEngine.GameObject.Find("UI Root");
        if (root == null) {
            Util.LogError("UI Root not found.", new object[0]);
            return;
        }
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load("UI/Trial/TrialSelectPanel") as UnityEngine.GameObject;
        if (prefab == null) {
            Util.LogError("could not load TrialSelectPanel prefab", new object[0]);
            return;
        }
        UnityEngine.GameObject panel = NGUITools.AddChild(root, prefab);
        if (panel == null) {
            Util.LogError("could not instantiate TrialSelectPanel", new object[0]);
            return;
        }
        panel.GetComponent<TrialSelectView>().StageLv = stageLv;
    }
    private void Awake() {
        UIEventListener.Get(AddBuffBtn).onClick += new UIEventListener.VoidDelegate(OnClickAddBuff);
        new View(base.gameObject, GlobalString.TrialTower, null, null);
        for (int i = 0; i < TrialStages.Count; i++) {
            // Stages beyond the rewards array get no reward set, but every stage is still wired to
            // OnChallenge.
            if (i < DataStore.player.InfiniteBattleRewards.Length) {
                TrialStages[i].SetReward(DataStore.player.InfiniteBattleRewards[i]);
            }
            TrialStages[i].OnStartTrial += new System.Action<DifficultyKind>(OnChallenge);
        }
        DataStore.player.onChanged += new System.Action(UpdateData);
    }
    private void OnDestroy() {
        // A new delegate removes the one added in Awake because delegate equality compares target
        // and method; without this, the player event would keep calling into a destroyed view.
        DataStore.player.onChanged -= new System.Action(UpdateData);
    }
    private void Start() {
        UpdateData();
    }
    private void UpdateData() {
        SetCrystalCount(DataStore.player.Crystal);
        SetEffectData(DataStore.player.InfiniteBattleBuffEffect);
        // Shows the next floor to attempt: a top floor of 4 displays 5.
        SetLevelText(DataStore.player.InfiniteBattleTopFloor + 1);
    }
    private void OnClickAddBuff(UnityEngine.GameObject g) {
        App.playSound(AudioBox.instance.Btn02Sound);
        TrialBuffView.Create();
    }
    public void SetEffectData(TrialBuffEffect effect) {
        HPLabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectHP, effect.HP);
        STRLabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectStr, effect.STR);
        INTLabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectInt, effect.INT);
        AGILabel.text = string.Format(GlobalString.TrialEffectValue, GlobalString.Text_EffectSP14, effect.AGI);
    }
    public void SetLevelText(int floor) {
        LevelLable.text = string.Format(GlobalString.TrialLevel, floor);
    }
    public void SetCrystalCount(int count) {
        // The count is formatted twice: first into the EffectCrystial template, then that text
        // into CrystialCount.
        string crystalText = string.Format(GlobalString.EffectCrystial, count);
        CrystalCountLabel.text = string.Format(GlobalString.CrystialCount, crystalText);
    }
    private void OnChallenge(DifficultyKind kind) {
        // DifficultyKind goes out as its int value, from 0 for Easy up to 2 for Hard.
        ServerProxy.enterBattle((int)kind, new System.Action<Result, object>((Result result, object data) => {
            if (result == Result.OK) {
                // Stays 0 when the reply lacks currentFloor.
                int currentFloor = 0;
                System.Collections.Generic.Dictionary<string, object> response = data as System.Collections.Generic.Dictionary<string, object>;
                object value;
                if (response.TryGetValue("currentFloor", out value)) {
                    currentFloor = System.Convert.ToInt32(value);
                }
                int[] enemyIds = null;
                if (response.TryGetValue("resultEnemyIds", out value)) {
                    enemyIds = Util.toObjectArray<int[]>(value as System.Collections.Generic.List<object>, null);
                }
                System.Collections.Generic.List<MapPlayCommonDefine.EnemyData> enemies = new System.Collections.Generic.List<MapPlayCommonDefine.EnemyData>();
                for (int i = 0; i < enemyIds.Length; i++) {
                    int lineMode = 2;
                    // The first three enemies get lineMode 0 and the rest get 1; five IDs give 0,
                    // 0, 0, 1, 1.
                    if (i < 3) {
                        lineMode = 0;
                    } else {
                        lineMode = 1;
                    }
                    enemies.Add(new MapPlayCommonDefine.EnemyData(){dataFromServer = new EnemyDataFromServer(){enemyID = enemyIds[i]}, lineMode = lineMode});
                }
                EnterStageData stageData = new EnterStageData();
                // Player level plus currentFloor minus one: level 20 on floor 3 gives 22.
                stageData.StageLV = (int)DataStore.player.Level + currentFloor - 1;
                // The enemy and boss lists stay empty; the enemies reach PlayDataMgr through
                // CreateEnemyRoleDatas instead.
                stageData.EnemyList = new System.Collections.Generic.List<EnemyDataFromServer>();
                stageData.BossList = new System.Collections.Generic.List<EnemyDataFromServer>();
                // ClearDatas runs before the new stage and enemy data are set, so it cannot wipe
                // them.
                PlayDataMgr.Instance.ClearDatas();
                PlayDataMgr.Instance.SetEnterStageData(stageData);
                PlayDataMgr.Instance.CreateEnemyRoleDatas(enemies, null);
                InfinityStageData infinityStage = null;
                // Trial levels A to D map to infinity stage data 1 to 4; any other level leaves
                // infinityStage null and the background untouched.
                switch (TrialMainView.GetTrialLevel(StageLv)) {
                case TrialMainView.TrialLevelKind.Lv_A:
                    infinityStage = DataStore.GetInfinityStageData(1);
                    break;
                case TrialMainView.TrialLevelKind.Lv_B:
                    infinityStage = DataStore.GetInfinityStageData(2);
                    break;
                case TrialMainView.TrialLevelKind.Lv_C:
                    infinityStage = DataStore.GetInfinityStageData(3);
                    break;
                case TrialMainView.TrialLevelKind.Lv_D:
                    infinityStage = DataStore.GetInfinityStageData(4);
                    break;
                }
                if (infinityStage != null) {
                    MapPlayCommonDefine.StaticDatas.questStageData.BGImage = infinityStage.BfImage;
                }
                BattleController.enterTrialBattle(false, null);
            } else if (result != Result.ERR_HANDLED) {
                SimpleMsgBox.ShowMsg(result);
            }
        }));
    }
}
