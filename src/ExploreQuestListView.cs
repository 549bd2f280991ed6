using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// Quest list for the explore screen; AddQuests takes the data but does not show anything yet.
/// </summary>
public class ExploreQuestListView : MonoBehaviour, IExploreQuestListView
{
    IList<GameObject> quests = new List<GameObject>();

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

    public void AddQuests(IList<QuestStageData> questStageDatas)
    {

    }
}
