using UnityEngine;

/// <summary>
/// 固定での画面スクロール情報
/// </summary>
public class MoveCamera
{
    /// <summary>
    /// カメラ操作のトリガとなるブロック
    /// </summary>
    public Vector2 block;
    /// <summary>
    /// 撮影する音声
    /// </summary>
    public AudioClip sound;

    /// <summary>
    /// カメラ移動にかかる時間
    /// </summary>
    public float time;
}
