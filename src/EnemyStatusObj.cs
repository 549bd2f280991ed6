/*
 * Creates an enemy's status widget from a prefab under a given parent; the battle code then shows,
 * hides or fills each part separately. Every setter uses the serialized child references directly.
 */
using UnityEngine;

/// <summary>
/// An enemy's status at its place on the battle field: HP bar, boss mark, boss skill countdown and
/// tombstone.
/// </summary>
public class EnemyStatusObj : MonoBehaviour
{
	public UISlider hpBar;
	public GameObject bossMark;
	public GameObject bossSkillRound;
	public UILabel bossSkillRoundLabel;
	public GameObject tombStone;

	/// <summary>
	/// Returns null when the prefab cannot be loaded, so callers must check the result before
	/// calling any setter.
	/// </summary>
	public static EnemyStatusObj Create(GameObject parent, Vector3 position)
	{
		GameObject prefab = Resources.Load<GameObject>("UI/BattlePlay/EnemyStatusObj");
		if (prefab == null)
		{
			Util.LogError("could not load EnemyStatusObj prefab");
			return null;
		}
		GameObject go = NGUITools.AddChild(parent, prefab);
		go.transform.localPosition = position;
		return go.GetComponent<EnemyStatusObj>();
	}

	public void SetAsBoss()
	{
		bossMark.SetActive(true);
	}

	public void SetHPValue(int hp, int maxHP)
	{
		// A maxHP of zero or less gives an empty bar instead of dividing by zero; for example, 30
		// of 120 fills a quarter and 150 of 120 is clamped to full.
		hpBar.value = maxHP > 0 ? Mathf.Clamp01((float)hp / maxHP) : 0f;
	}

	public void ShowHPBar(bool show)
	{
		hpBar.gameObject.SetActive(show);
	}

	public void ShowTombStone(bool show)
	{
		tombStone.SetActive(show);
	}

	public void ShowBossSkillRound(bool show)
	{
		bossSkillRound.SetActive(show);
	}

	public void SetBossSkillRoundNum(int remainRound)
	{
		bossSkillRoundLabel.text = remainRound.ToString();
	}
}
