/// <summary>
/// Finger pointer styles for the tutorial: Top is 0 and TopLeft is 1.
/// </summary>
public enum NewbieFingerStyle
{
	Top = 0,
	TopLeft,
}
