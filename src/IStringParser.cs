/// <summary>
/// Looks up strings by key, and clear() resets the parser.
/// </summary>
public interface IStringParser
{
    string GetString(string key);

    void clear();
}
