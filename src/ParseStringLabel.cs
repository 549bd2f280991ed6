/*
 * Fills a UILabel with a localized format string looked up by the key in ParseString, inserting
 * one value supplied through SetData.
 */
using UnityEngine;

/// <summary>
/// いろいろ
/// テキストコンポーネントの取得ではnullが返ってくることがある（無限航路で使わない）
/// </summary>
[RequireComponent(typeof(UILabel))]
public class ParseStringLabel : MonoBehaviour
{
	#region Serialize Field
	public string ParseString;						//置き換えたいテキスト
	#endregion

	#region Memberr Field
	private UILabel dataLabel = null;				//テキストを置き換えるコンポーネント
	#endregion

	#region Unity function
	/// <summary>
    /// テキストに引数を当ててはめます。
    /// 無限航路では秒数の変更で使用
	/// </summary>
	/// <param name='data'>
	/// Data.
	/// </param>
	public void SetData(object data)
    {
		// dataLabel is set in Awake, so a call made before Awake leaves the text unchanged; data
		// fills placeholder {0}.
		if (dataLabel)
        {
			dataLabel.text = string.Format(GlobalString.getString(ParseString), data);
		}
	}

	///<summary>コンポーネントの参照を取得する</summary>
	void Awake()
    {
		dataLabel = this.GetComponent<UILabel>();
	}

	void Start()
    {
	}
	#endregion

	#region Public functions
	#endregion

	#region Private functions
	#endregion
}
