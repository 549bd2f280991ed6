/// <summary>
/// DoNotDownload is 0, then Low, Normal and High rise from 1 to 3.
/// </summary>
public enum LoadingPriority
{
    DoNotDownload = 0,
    Low = 1,
    Normal = 2,
    High = 3
}
