/// <summary>
/// Receipt check outcomes. The numbers differ from PurchaseResult (Paid is 2 here and 5 there), so
/// convert between them by name, not by cast.
/// </summary>
public enum ReceiptVerifyResult
{
    Error = -1,
    Valid = 0,
    Invalid = 1,
    Paid = 2,
}
