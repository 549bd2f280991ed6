/// <summary>
/// Tile action: Replace is 0 and Remove is 1.
/// </summary>
public enum ReplaceTileType
{
    Replace = 0,
    Remove = 1
}
