/*
 * Draws an IMGUI PlayStory button that plays StoryID, but only if DataStore reported a login when
 * Start ran.
 */
using UnityEngine;

public class TestStory : UnityEngine.MonoBehaviour
{
    public int StoryID;
    bool bLogin;

    void Awake()
    {

    }

    void Start()
    {
        bLogin = DataStore.isLoggedIn;
    }

    void OnGUI()
    {
        if (bLogin)
        {
            if (UnityEngine.GUILayout.Button("PlayStory",new UnityEngine.GUILayoutOption[0]))
			{
				StoryView.PlayStory(StoryID);
			}
        }
    }
}
