/// <summary>
/// Plain data record for one character type: price, class, weight.
/// </summary>
public class ExploreCharacterType
{
    public int ID;
    public CurrencyKind Currency;
    public int Price;
    public bool Recruited;
    public int Rare;
    public CharacterClassKind Class;
    public int Weight;
}
