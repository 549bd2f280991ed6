/// <summary>
/// Data operation modes coded zero to three: replace, update, append, remove.
/// </summary>
public enum DataMode : int {
    REPLACE = 0,
    UPDATE = 1,
    APPEND = 2,
    REMOVE = 3,
}
