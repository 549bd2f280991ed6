/// <summary>
/// Rule panel whose only behaviour is closing: Create instantiates it under UI Root, and Awake
/// wraps it in a View and wires the close button to play a sound and close that View.
/// </summary>
public class TrialRuleView : UnityEngine.MonoBehaviour {
    public UnityEngine.GameObject CloseBtn;
    private IView view;
    private void Awake() {
        view = new View(base.gameObject, string.Empty, null, null);
        UIEventListener.Get(CloseBtn).onClick += new UIEventListener.VoidDelegate(OnClose);
    }
    public static void Create() {
        // Each call adds a new panel; nothing checks whether one is already open, and no reference
        // is returned.
        UnityEngine.GameObject root = UnityEngine.GameObject.Find("UI Root");
        if (root == null) {
            Util.LogError("UI Root not found.", new object[0]);
            return;
        }
        UnityEngine.GameObject prefab = UnityEngine.Resources.Load("UI/Trial/TrialRulePanel") as UnityEngine.GameObject;
        if (prefab == null) {
            Util.LogError("could not load TrialRulePanel prefab", new object[0]);
            return;
        }
        UnityEngine.GameObject panel = NGUITools.AddChild(root, prefab);
        if (panel == null) {
            Util.LogError("could not instantiate TrialRulePanel", new object[0]);
            return;
        }
    }
    private void OnClose(UnityEngine.GameObject g) {
        App.playSound(AudioBox.instance.Sure01Sound);
        view.Close();
    }
    private void Start() {
    }
    private void Update() {
    }
}
