/// <summary>
/// Runs the trial's extra reward panel: the boxes take turns playing a wait animation until the
/// player clicks one, and then the server is asked for the reward. On success every box collider is
/// disabled, the clicked box opens, and after a second the reward icon fades in above it together
/// with the OK button and the item label. Awake subscribes each box's OnOpen and reads the reward
/// item ID that Start turns into the icon and text. Both coroutines are started by name, so PlayAni
/// can also be stopped by name.
/// </summary>
public class TrialRewardView : UnityEngine.MonoBehaviour {
    public System.Collections.Generic.List<TrialTreasureBox> treasureBox;
    public UnityEngine.GameObject OkBtn;
    public UILabel TitleLabel;
    public UILabel HintLabel;
    public UITexture Icon;
    public UILabel GetItemLabel;
    private int RewardID;
    /// <summary>
    /// Set by Awake, not by Create; while it is non-null, Create returns this panel's object
    /// instead of building a second one.
    /// </summary>
    public static TrialRewardView instance = null;
    public static UnityEngine.GameObject Create() {
        if (instance != null) {
            return instance.gameObject;
        }
        UnityEngine.GameObject root = UnityEngine.GameObject.Find("UI Root");
        if (root == null) {
            Util.LogError("UI Root not found.", new object[0]);
            return null;
        }
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load("UI/Trial/TrialRewardPanel") as UnityEngine.GameObject;
        if (prefab == null) {
            Util.LogError("could not load TrialRewardPanel prefab", new object[0]);
            return null;
        }
        UnityEngine.GameObject panel = NGUITools.AddChild(root, prefab);
        if (panel == null) {
            Util.LogError("could not instantiate TrialRewardPanel", new object[0]);
            return null;
        }
        return panel;
    }
    private void Awake() {
        for (int i = 0; i < treasureBox.Count; i++) {
            treasureBox[i].OnOpen += new System.Action<int>(OpenTreasureBox);
        }
        instance = this;
        OkBtn.SetActive(false);
        // Reads the pending extra reward once; Start looks up its item data from this ID.
        RewardID = DataStore.player.InfiniteBattleExtraReward.item;
        GetItemLabel.enabled = false;
    }
    private void Start() {
        base.StartCoroutine("PlayAni");
        SetFloor(DataStore.player.InfiniteBattleTopFloor);
        ItemData itemData = DataStore.GetItemData(RewardID);
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemData.Icon, Icon);
        GetItemLabel.text = string.Format(GlobalString.GetItem, itemData.Name, DataStore.player.InfiniteBattleExtraReward.amount);
    }
    private System.Collections.IEnumerator PlayAni() {
        // Integer Random.Range excludes the maximum, so only box 0, 1 or 2 can be picked to wait,
        // and all others idle.
        int index = UnityEngine.Random.Range(0, 3);
        int i = 0;
        while (i < treasureBox.Count) {
            if (i == index) {
                treasureBox[i].Wait();
            } else {
                treasureBox[i].Idle();
            }
            i++;
        }
        yield return new UnityEngine.WaitForSeconds(2f);
        // Restarts itself by name after two seconds, giving a new pick each cycle until
        // StopCoroutine("PlayAni") ends the chain.
        base.StartCoroutine("PlayAni");
    }
    private System.Collections.IEnumerator ShowReward() {
        yield return new UnityEngine.WaitForSeconds(1f);
        Icon.gameObject.SetActive(true);
        TweenAlpha.Begin(Icon.gameObject, 1.5f, 1f);
        OkBtn.SetActive(true);
        HintLabel.enabled = false;
        GetItemLabel.enabled = true;
    }
    private void SetFloor(int floor) {
        TitleLabel.text = string.Format(GlobalString.TrialReward, floor);
    }
    private void OpenTreasureBox(int index) {
        ServerProxy.getExtraReward(new System.Action<Result>((Result result) => {
            if (result == Result.OK) {
                base.StopCoroutine("PlayAni");
                for (int i = 0; i < treasureBox.Count; i++) {
                    treasureBox[i].EnableCollider(false);
                }
                treasureBox[index].Open();
                // The icon goes 90 units above the box's parent position; for example, a parent at
                // (120, -40, 0) puts the icon at (120, 50, 0).
                UnityEngine.Vector3 boxPosition = treasureBox[index].transform.parent.localPosition;
                Icon.transform.localPosition = new UnityEngine.Vector3(boxPosition.x, boxPosition.y + 90f, boxPosition.z);
                base.StartCoroutine("ShowReward");
            } else if (result != Result.ERR_HANDLED) {
                // On any failure other than ERR_HANDLED, the message is shown and the stored extra
                // reward is replaced with a new UpdatedItemData, while the box animation keeps
                // running.
                SimpleMsgBox.ShowMsg(result);
                DataStore.player.InfiniteBattleExtraReward = new UpdatedItemData();
            }
        }));
    }
}
