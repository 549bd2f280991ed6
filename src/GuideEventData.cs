using UnityEngine;

/// <summary>
/// ガイド情報
/// </summary>
public class GuideEventData
{
    /// <summary>
    /// フォーカス種別
    /// </summary>
    public GuideEventDataKind Kind;
    
    /// <summary>
    /// 吹き出しに表示するルーマ
    /// </summary>
    public int Icon;

    /// <summary>
    /// 会話テーブルID
    /// </summary>
    public int TalkID;
    
    /// <summary>
    /// フォーカスの座標
    /// Kindが、FocusMapのとき使用（吹き出しでは使用されません）
    /// </summary>
    public Vector2 Point;

    /// <summary>
    /// フリックを受け取る方向
    /// Kindが、Slideのとき使用する（vs.guideSlideToDirが中心です）
    /// </summary>
    public MapPlayCommonDefine.eMAP_DIR_DEFINE SlideToDir;

    /// <summary>
    /// タップを受け取るボタン
    /// Kindが、Touchのとき使用する
    /// </summary>
    public GuideClickKind ClickKind;

    /// <summary>
    /// エネミーカード指定の場合、クリック情報を受け付けるモードとなる。
    /// 特に指定しない場合、建物設置情報の陣地を選んだ時クリック情報を受け付けます
    /// </summary>
    public bool Battle;
}
