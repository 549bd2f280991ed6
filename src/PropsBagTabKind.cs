/// <summary>
/// Prop bag tabs: Prop is 0, Material 1 and Sell 2.
/// </summary>
public enum PropsBagTabKind
{
    Prop = 0,
    Material,
    Sell,
}
