using UnityEngine;

/// <summary>
/// A ship's details at a level: name, level, intelligence and skills.
/// </summary>
public class ShipDetailPage : MonoBehaviour
{
	public UILabel nameLabel;
	public UILabel levelLabel;
	public UILabel intLabel;
	public UILabel[] skillLabels;
	public GameObject closeBtn;

	IView view;

	void Awake()
	{
		view = new View(gameObject);
		UIEventListener.Get(closeBtn).onClick = obj => view.Close();
	}

	public static ShipDetailPage CreateShowData()
	{
		return Util.createUI<ShipDetailPage>("UI/ShipUI/ShipDetailPage");
	}

	/// <summary>
	/// Intelligence grows by IntGrow a level, as ShipInfo.ShipINT.
	/// </summary>
	public void ShowDetail(ShipData data, int level)
	{
		nameLabel.text = data.Name;
		levelLabel.text = level.ToString();
		intLabel.text = (data.Int + data.IntGrow * (level - 1)).ToString();
		for (int i = 0; i < skillLabels.Length; i++)
		{
			SkillTableData skill = i < data.SkillIDs.Length ? DataStore.GetSkillTableData(data.SkillIDs[i]) : null;
			skillLabels[i].text = skill != null ? skill.Name : string.Empty;
		}
	}
}
