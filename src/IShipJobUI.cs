/// <summary>
/// Contract for the ship job screen. It raises show, back (passing a callback) and set-job (two
/// ints) events, and takes a background and per-slot format data.
/// </summary>
public interface IShipJobUI
{
    event System.Action OnShow;
    event System.Action<System.Action> OnBack;
    event System.Action<int, int> OnSetJobAct;

    void ChangeBackground(string filename);
    void SetFormatData(int i, string iconSet, string icon, byte category, string iconLv, string effect, bool iconActive );
}
