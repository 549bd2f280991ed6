using UnityEngine;


/// <summary>
/// Story発動情報
/// </summary>
public class StoryTrigger
{
    /// <summary>
    /// Story発生のトリガとなるブロック
    /// </summary>
    public Vector2 block;

    /// <summary>
    /// 発生するストーリーID
    /// </summary>
    public int StoryID;
    public StoryTrigger(int row ,int col)
    {
        // Same layout as TreasureSpawn: block.x holds the row and block.y the column.
        block = new Vector2(row, col);
    }
}
