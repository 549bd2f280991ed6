/*
 * Runs the contest menu panel, kept as one instance that is created on demand under the UI Root.
 * Each ContestBtn selection goes to OnClickBtn. It checks the player's level against a
 * constant-table threshold, opens the PVP or trial screen, and then hides the buttons. The view's
 * OnShow handler shows the buttons again and resumes the contest music. The music is loaded by the
 * preload coroutine handed to View, which keeps the clip in bgm. CheckRemindPvp shows or hides the
 * reminder object based on the OnUpdateContestBtn query, and it runs again when an opened PvpView
 * reports an update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class ContestView : MonoBehaviour
{
	const string bgmusic = "PVP";

	public List<ContestBtn> Btns;
	AudioClip bgm;

	public GameObject RemindContestObj;

	/// <summary>
	/// CheckRemindPvp queries this. With no subscriber the reminder stays hidden. With several
	/// subscribers, only the last one's return value counts, as with any multicast Func.
	/// </summary>
	public event Func<bool> OnUpdateContestBtn;

    /// <summary>
    /// Create and OnEnable set this, and OnDestroy clears it. SetFunc uses it directly, so a panel
    /// must exist before SetFunc is called.
    /// </summary>
    static ContestView instance;
	IView view;
	/// <summary>
	/// Reuses the live panel if there is one. Otherwise it instantiates the prefab under UI Root,
	/// and returns null if the root, the prefab or the instance is missing.
	/// </summary>
	public static GameObject Create()
    {
        if (instance == null)
        {
            GameObject uiRoot = GameObject.Find("UI Root");
            if (uiRoot == null)
            {
                Util.LogError(uiRoot + " not found.");
                return null;
            }

            GameObject go = Resources.Load("UI/Contest/ContestPanel") as GameObject;
            if (go == null)
            {
                Util.LogError("could not load ContestPanel prefab");
                return null;
            }

            GameObject guiObj = NGUITools.AddChild(uiRoot, go);
            if (guiObj == null)
            {
                Util.LogError("could not instantiate ContestPanel");
                return null;
            }
            instance = guiObj.GetComponent<ContestView>();
        }
        return instance.gameObject;
	}

	void Awake()
	{
		for (int i = 0; i < Btns.Count; i++)
		{
			Btns[i].OnSelect += OnClickBtn;
		}

		// Calling preload() here only creates the iterator; its body runs when the iterator is
		// advanced.
		view = new View(gameObject, GlobalString.ContestView, null, preload());
		// On every show, restarts the contest music unless it is already playing, and brings back
		// the buttons that OnClickBtn hid.
		view.OnShow += () =>
		{
			if (bgm != null && !App.CheckMusic(bgmusic))
				App.playMusic(bgm);

			for (int i = 0; i < Btns.Count; i++)
			{
				Btns[i].gameObject.SetActive(true);
			}
		};
	}

	void Start()
	{
		CheckRemindPvp();
	}

	/// <summary>
	/// The loop ends only once the loader's callback has run. The clip is stored for later OnShow
	/// calls and played here if it loaded.
	/// </summary>
	IEnumerator preload()
	{
		bool musicLoaded = false;
		AssetLoader.loadMusic(bgmusic, delegate(AudioClip clip)
		{
			bgm = clip;
			musicLoaded = true;
		});
		while (musicLoaded == false)
		{
			yield return null;
		}

		if (bgm != null)
			App.playMusic(bgm);
	}
    void OnDestroy()
    {
        instance = null;
    }
	/// <summary>
	/// A screen opens only when the player's level is at or above the threshold; for example, level
	/// 20 against a threshold of 20 passes. Below the threshold, an error sound and a message play
	/// and the method returns before the buttons are hidden, so the menu stays usable.
	/// </summary>
	void OnClickBtn(ContestKind kind)
	{
        PlayerInfo player = DataStore.player;
		switch (kind)
		{
		case ContestKind.PVP:
            int openPvpLv = DataStore.GetConstantTabData(40);
            if (player.Level >= openPvpLv)
            {
                var go = PvpView.Create();
                var pv = go.GetComponent<PvpView>();
                // Lets the PVP screen re-run this menu's reminder check when it reports a change.
                pv.OnUpdateContestView += CheckRemindPvp;
            }
            else
            {
                App.playSound(AudioBox.instance.Error01Sound);
                CentralMsg.ShowMsg(string.Format(GlobalString.Msg_OpenPVPSystem, openPvpLv));
                return;
            }
            break;
		case ContestKind.Trial:
            int openTrialLv = DataStore.GetConstantTabData(41);
            if (player.Level >= openTrialLv)
            {
                TrialMainView.Create();
            }
            else
            {
                App.playSound(AudioBox.instance.Error01Sound);
                CentralMsg.ShowMsg(string.Format(GlobalString.Msg_OpenPVPSystem, openTrialLv));
                return;
            }
            break;
        default:
            break;
        }
		// Reached only after a screen has opened, or for an unhandled kind. The buttons stay
		// hidden until the next OnShow.
		for (int i = 0; i < Btns.Count; i++)
		{
			Btns[i].gameObject.SetActive(false);
		}

		App.playSound(AudioBox.instance.Btn01Sound);
	}

	/// <summary>
	/// Also registers the instance when it is enabled, so a panel placed by other means becomes the
	/// one that Create and SetFunc use.
	/// </summary>
	void OnEnable()
	{
	    instance = this;
	}

	/// <summary>
	/// Selects a contest kind from code, then clears App.ChangingUI on the following frame.
	/// </summary>
	public static void SetFunc(ContestKind kind)
	{
		instance.OnClickBtn(kind);
		App.runAtNextFrame(() =>
		{
			App.ChangingUI = false;
		});
	}

	/// <summary>
	/// Hides the reminder first, so it shows only when a query exists and returns true.
	/// </summary>
	void CheckRemindPvp()
	{
		NGUITools.SetActive(RemindContestObj, false);
		if (OnUpdateContestBtn != null && OnUpdateContestBtn())
		{
			NGUITools.SetActive(RemindContestObj, true);
		}
	}
}
