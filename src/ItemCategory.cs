/// <summary>
/// OneSe: the single-use props that can be taken into battle.
/// </summary>
public enum ItemCategory
{
	OneSe = 0,
}
