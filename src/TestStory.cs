using UnityEngine;

/// <summary>
/// Debug button that plays the story StoryID from OnGUI.
/// </summary>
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
        // bLogin is never set in this class, so the button shows only if it becomes true.
        if (bLogin)
        {
            if (UnityEngine.GUILayout.Button("PlayStory",new UnityEngine.GUILayoutOption[0]))
			{
				StoryView.PlayStory(StoryID);
			}
        }
    }
}
