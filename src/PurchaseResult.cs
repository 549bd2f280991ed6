/// <summary>
/// Purchase outcomes numbered implicitly, from Success at 0 to Paid at 5.
/// </summary>
public enum PurchaseResult
{
    Success,
    Failed,
    Cancelled,
    Error,
    Invalid,
    Paid,
}
