/*
 * One tab of the quest screen. A tap plays a button sound and reports the tab's PageType through
 * OnPage, and on Start the label shows the localized name for that type.
 */
using UnityEngine;

public class QuestPage : MonoBehaviour {

    public UILabel NameLabel;
    public QuestPageType PageType;

    public System.Action<QuestPageType> OnPage;

    void Awake()
    {
        UIEventListener.Get(this.gameObject).onClick += OnClickPage;
    }

    void OnClickPage(GameObject g)
    {
        App.playSound(AudioBox.instance.Btn02Sound);
        if (OnPage != null)
            OnPage(PageType);
    }

    void Start()
    {
        switch (PageType)
        {
            case QuestPageType.Story:
                NameLabel.text = GlobalString.Story;
                break;
            case QuestPageType.Activity:
                NameLabel.text = GlobalString.Activity;
                break;
            case QuestPageType.Special:
                NameLabel.text = GlobalString.Special;
                break;
        }
    }

    void Update()
    {

    }

    /// <summary>
    /// Marks the tab as selected by tinting its label cyan, and white otherwise.
    /// </summary>
    public void SetSelect(bool b)
    {
        NameLabel.color = b ? Color.cyan : Color.white;
    }

}
