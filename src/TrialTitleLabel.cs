/// <summary>
/// Fills the required UILabel once in Awake from a title template and two localized strings.
/// </summary>
[UnityEngine.RequireComponent(typeof(UILabel))]
public class TrialTitleLabel : UnityEngine.MonoBehaviour {
    public string TrialTitle;
    public string TrialLevel;
    private UILabel trialLabel;
    private void Awake() {
        trialLabel = base.GetComponent<UILabel>();
        if (trialLabel) {
            // Both inspector fields are string keys resolved through getString, and so is the
            // template.
            string title = GlobalString.getString(TrialTitle);
            string level = GlobalString.getString(TrialLevel);
            trialLabel.text = string.Format(GlobalString.getString(GlobalString.TrialPvpTitle), title, level);
        }
    }
    private void Start() {
    }
}
