/// <summary>
/// Trial victory popup: SetData shows the crystal and item rewards, clicking the item opens its
/// hint, and OK goes back to the trial select panel.
/// </summary>
public class TrialVictoryView : UnityEngine.MonoBehaviour {
    public UILabel CrystalAmountLabel;
    public UILabel AmountLabel;
    public UITexture ItemSprite;
    public UnityEngine.GameObject OkBtn;
    public UnityEngine.AudioClip OkSoundClip;
    public UnityEngine.GameObject Item;
    private int ItemID;
    private void Awake() {
        UIEventListener.Get(OkBtn).onClick += new UIEventListener.VoidDelegate(OnClickOk);
        UIEventListener.Get(Item).onClick += new UIEventListener.VoidDelegate(OnItemClick);
    }
    private void Start() {
    }
    public void SetData(int crystal, UpdatedItemData item) {
        // Kept for OnItemClick, which shows the hint for this ID.
        ItemID = item.item;
        CrystalAmountLabel.text = crystal.ToString();
        AmountLabel.text = item.amount.ToString();
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, item.item, ItemSprite);
    }
    private void OnClickOk(UnityEngine.GameObject g) {
        App.playSound(OkSoundClip);
        UnityEngine.Object.Destroy(base.gameObject);
        // This callback is passed to changeSceneUI; it switches Main to the Contest page, sets the
        // Trial function and recreates the select panel with TrialMainView.StageLv.
        App.changeSceneUI("Main", new System.Action(() => {
            MainUI.ChangePage(MainFuncKind.Contest);
            ContestView.SetFunc(ContestKind.Trial);
            TrialSelectView.Create(TrialMainView.StageLv);
        }));
    }
    private void OnItemClick(UnityEngine.GameObject g) {
        ItemHintView.CreateShowDataByID(ItemID, 1, 0, null, true);
    }
}
