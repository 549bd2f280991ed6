/// <summary>
/// Login methods passed to IServerProvider.login and accountBinding. Fast is 0 and Facebook is 1.
/// </summary>
public enum LoginType
{
    Fast,
    Facebook,
}
