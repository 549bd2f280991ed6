/// <summary>
/// プレイヤーのバフを再現するためのクラスです
/// </summary>
public class TrialBuffEffect
{
    /// <summary>HPのバフ値です</summary>
    public int HP = 0;

    /// <summary>攻撃のバフ値です</summary>
    public float STR = 0f;

    /// <summary>魔力のバフ値です</summary>
    public int INT = 0;

    /// <summary>守備のバフ値です</summary>
    public int AGI = 0;

    /// <summary>有効期限です</summary>
    public long updateTime = 0;
}
