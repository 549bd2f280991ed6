/// <summary>
/// Tutorial dialogue positions, numbered from Top at 0 to Celing at 3.
/// </summary>
public enum NewbieTeachingDialogue
{
	Top = 0,
    Center,
	Bottom,
	Celing,
}
