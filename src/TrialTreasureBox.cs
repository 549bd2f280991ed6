/// <summary>
/// A clickable treasure box: a click on its collider passes Index to OnOpen, and Open, Wait and
/// Idle play animator states by name.
/// </summary>
public class TrialTreasureBox : UnityEngine.MonoBehaviour {
    public int Index;
    public System.Action<int> OnOpen;
    public UnityEngine.Animator aniObj;
    public UnityEngine.BoxCollider treasureCollider;
    private void Awake() {
        UIEventListener.Get(treasureCollider.gameObject).onClick += new UIEventListener.VoidDelegate(OnClickTreasureBox);
    }
    private void Start() {
        Idle();
    }
    private void OnClickTreasureBox(UnityEngine.GameObject g) {
        if (OnOpen != null) {
            OnOpen(Index);
        }
    }
    public void Open() {
        UnityEngine.Debug.Log(Index);
        // Open also disables the collider, so an opened box cannot be clicked again.
        treasureCollider.enabled = false;
        aniObj.Play("OPEN");
    }
    public void Wait() {
        aniObj.Play("WAIT_LONG");
    }
    public void Idle() {
        aniObj.Play("IDLE");
    }
    public void EnableCollider(bool b) {
        treasureCollider.enabled = b;
    }
}
