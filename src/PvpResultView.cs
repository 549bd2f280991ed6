/*
 * Post-battle PvP result panel. SetData picks the victory or defeat banner, clears the four value
 * labels, hides the OK button and shows the panel. It then builds a tween sequence that drops the
 * panel in, reveals prestige, new rank, score and coin one at a time with a sound, and scales in
 * the OK button. The sequence plays only after the reward effect loads, and OK returns to the main
 * scene's PvP contest page.
 */
using UnityEngine;
using Holoville.HOTween;

public class PvpResultData {
	public int prestige;
	public int rank;
    public int newRank;
	public int score;
	public int pirateCoin;
}

public class PvpResultView : MonoBehaviour {

	public UISprite TopObj;
	public UISprite Background;

	public UILabel PrestigeLabel;
	public UILabel RankLabel;
	public UILabel ScoreLabel;
	public UILabel PirateCoinLabel;

	public GameObject OkBtn;

	public AudioClip OkSoundClip;
	public AudioClip WordShowClip;

	private static System.Action aob;

	void Awake() {
		UIEventListener.Get (OkBtn).onClick += OnClickOk;
	}

	void Start() {
		gameObject.SetActive (false);
	}

	void OnClickOk(GameObject g) {
		App.playSound (OkSoundClip);
		GameObject.Destroy (gameObject);
		App.changeSceneUI ("Main", () => {
			// This runs after the Main scene UI has loaded, so the flag is cleared and the page
			// switch happens there.
			PvpBattleDataProvider.IsInPvP = false;
			MainUI.ChangePage(MainFuncKind.Contest);
            ContestView.SetFunc(ContestKind.PVP);
        });
	}

	public void SetData(bool win, PvpResultData data) {
		if (win) {
			TopObj.spriteName = "UI_BASE_VICTORY";
			NGUITools.SetActiveChildren(TopObj.cachedGameObject, true);
		} else {
			TopObj.spriteName = "UI_BASE_lose";
			NGUITools.SetActiveChildren(TopObj.cachedGameObject, false);
		}

		PrestigeLabel.text = string.Empty;
		RankLabel.text = string.Empty;
		ScoreLabel.text = string.Empty;
		PirateCoinLabel.text = string.Empty;
		NGUITools.SetActive (OkBtn, false);
		gameObject.SetActive (true);

		Sequence showSequence = new Sequence ();
		// HOTween.From tweens from the given value back to the current one, so the panel slides
		// down from 1000 units above into place.
		showSequence.Append (HOTween.From (transform, 0.5f, new TweenParms()
		                                   .Prop ("localPosition", new Vector3(0, 1000, 0))
		                                   .Ease (EaseType.EaseOutBack)));

		// Each value appears 0.25 s after the previous one.
		float delta = 0.25f;
		showSequence.AppendCallback (() => {
			App.playSound(WordShowClip);
			PrestigeLabel.text = data.prestige.ToString();
		});

		showSequence.AppendInterval (delta);

		showSequence.AppendCallback (() => {
			App.playSound(WordShowClip);
			// The label shows newRank; data.rank is not displayed.
			RankLabel.text = data.newRank.ToString();
		});
		showSequence.AppendInterval (delta);

		showSequence.AppendCallback (() => {
			App.playSound(WordShowClip);
			ScoreLabel.text = data.score.ToString();
		});
		showSequence.AppendInterval (delta);

		showSequence.AppendCallback (() => {
			App.playSound(WordShowClip);
			PirateCoinLabel.text = data.pirateCoin.ToString();
		});
		showSequence.AppendInterval (delta);

		// The OK button is activated only when its scale-up tween starts, so it can't be clicked
		// before all four values are shown.
		showSequence.Append(HOTween.From(OkBtn.transform, 0.5f, new TweenParms()
		                                  .OnStart(() => {
			NGUITools.SetActive(OkBtn, true);
		})
		                                  .Prop("localScale", Vector3.zero)
		                                  .Ease(EaseType.EaseOutCubic)
		                                  ));

		AssetLoader.loadEffect(EffectManager.fxReward01EffectName, (GameObject g) => { 
			EffectManager.CreateEffect(EffectManager.fxReward01EffectName, gameObject);
			showSequence.Play();
		});
	}
}
