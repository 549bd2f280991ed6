using System.Collections.Generic;

/// <summary>
/// A purchase the app store reports, with the receipt fields the server verifies.
/// </summary>
public class IapTransaction
{
	public string id;
	public Dictionary<string, string> verificationData;
}
