/// <summary>
/// One difficulty option on the trial select panel: SetReward shows its crystal and item reward,
/// and the start button raises OnStartTrial with this object's Kind.
/// </summary>
public class TrialStageObject : UnityEngine.MonoBehaviour {
    public UILabel CrystalLabel;
    public UILabel ItemLabel;
    public UILabel CrystalAmountLabel;
    public UILabel ItemAmountLabel;
    public UITexture ItemSprite;
    public UnityEngine.GameObject StartBtn;
    public DifficultyKind Kind;
    public event System.Action<DifficultyKind> OnStartTrial;
    private void Awake() {
        UIEventListener.Get(StartBtn).onClick += new UIEventListener.VoidDelegate(OnClickStart);
    }
    private void Start() {
    }
    public void SetReward(UpdatedItemData itemData) {
        // A null reward leaves all labels as they were.
        if (itemData == null) {
            return;
        }
        int crystal = 0;
        // The crystal amount comes from a constant table entry picked by Kind; a Kind outside the
        // three cases shows 0.
        switch (Kind) {
        case DifficultyKind.Easy:
            crystal = DataStore.GetConstantTabData(37);
            break;
        case DifficultyKind.Normal:
            crystal = DataStore.GetConstantTabData(38);
            break;
        case DifficultyKind.Hard:
            crystal = DataStore.GetConstantTabData(39);
            break;
        }
        CrystalAmountLabel.text = crystal.ToString();
        ItemAmountLabel.text = itemData.amount.ToString();
        ItemData item = DataStore.GetItemData(itemData.item);
        ItemLabel.text = item.Name;
        ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemData.item, ItemSprite);
    }
    private void OnClickStart(UnityEngine.GameObject g) {
        // With no subscriber, a click does nothing.
        if (OnStartTrial != null) {
            OnStartTrial(Kind);
        }
    }
}
