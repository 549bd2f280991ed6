/*
 * Fills a fixed set of member slots with a player's name and that player's team members.
 */
using UnityEngine;
using System.Collections.Generic;

public class TrialMemberView : MonoBehaviour
{
    public UILabel PlayerLabel;
    public List<TrialMemberObject> memberObjects;

    public static void Create()
    {

    }

    public void SetDatas(string playerName, List<TrialMemberData> members)
    {
        PlayerLabel.text = playerName;
        // Members beyond the number of slots are skipped, and slots beyond the member count keep
        // whatever they showed before.
        for (int i = 0; i < members.Count; i++)
        {
            if (i < memberObjects.Count)
            {
                memberObjects[i].SetData(members[i]);
            }
        }
    }

	void Start () 
	{

    }
}
