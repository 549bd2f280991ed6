/*
 * Runs the login screen. Awake starts the cloud tweens, subscribes to the fast-login and Facebook
 * events of LoginMethodsView, and shows the method choices. Each method first passes a
 * terms-of-use gate. processLogin then sends a token and a raw id to ServerProxy.login, and on
 * success the server list replaces the method view and a screen tap becomes the way to enter the
 * selected server. Entering loads data with its progress written to loginProgress, then either
 * runs the newbie opening chapter or changes straight to the Main scene.
 */
#define ENABLE_LOG
using System.Collections.Generic;
using System;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;
using Facebook;
using MiniJSON;
using Holoville.HOTween;

public class Login : MonoBehaviour {
	public AudioClip bgm;
	public AudioClip StartSound;
	public List<GameObject> clouds = new List<GameObject>();
	public string version;
	public float loginProgress;
	public bool loggingIn;
	/// <summary>
	/// A value of -1 means no server is chosen, and onScreenTouch refuses to go on while it holds
	/// it. ServerView sets it through onServerDataSelect, including its own preselection.
	/// </summary>
	private int selectedGameServer = -1;
    public ServerView serverListView;
	public LoginMethodsView loginMethodsView;
	public TermsOfUseView termsOfUseView;
	public GameObject OpenMvBtn;

	public GameObject inheritBtn;

	public bool canTouch {
		get { return !loggingIn; }
	}

	public string loginProgressText {
		// The value is truncated, not rounded: a loginProgress of 0.457 gives 45.7, which becomes
		// "45%".
		get { return (int)(loginProgress * 100) + "%"; }
	}

	public static string deviceId {
		get { return SystemInfo.deviceUniqueIdentifier; }
	}

	public static string deviceToken {
		get { return hashAccountId(deviceId); }
	}

	/// <summary>
	/// Returns the 20-byte SHA-1 digest of the UTF-8 bytes as a 28-character Base64 string, so the
	/// same id always yields the same token.
	/// </summary>
	public static string hashAccountId(string id) {
		using (var provider = new SHA1CryptoServiceProvider()) {
			var hash = provider.ComputeHash(Encoding.UTF8.GetBytes(id));
			return Convert.ToBase64String(hash);
		}
	}

	void Awake() {
		version = string.Format("v{0}", App.releaseVersion);
		InitCloud();

		UIEventListener.Get(OpenMvBtn).onClick = OnOpenMvBtnClick;

		loginMethodsView.onFastLogin += processFastLogin;
		loginMethodsView.onFacebookLogin += processFacebookLogin;

		showLoginMethods();
	}

	void Start() {
		App.playMusic(bgm);
	}

	void InitCloud() {
		
		foreach (GameObject c in clouds) {
			// Each cloud moves to x = -1200, keeping its y but with z set to 0. Loops(-1) repeats
			// the tween forever, and the integer Random.Range gives a duration of 30 to 99 seconds
			// per cloud.
			var tp = new TweenParms().Loops(-1).Prop("localPosition", new Vector3(-1200, c.transform.localPosition.y));
			HOTween.To(c.transform, UnityEngine.Random.Range(30, 100), tp);
		}
	}

	void showLoginMethods() {
		// The inherit button is shown only when the stored login type is 0 (fast) or negative
		// (nothing recorded yet).
		inheritBtn.SetActive((Preferences.loginType <= 0));

		OpenMvBtn.SetActive(true);
		
		serverListView.gameObject.SetActive(false);
		loginMethodsView.gameObject.SetActive(true);

		// Removing the screen click handler stops a tap from entering a server while the method
		// choices are shown. showServerList sets it again.
		UIEventListener.Get(gameObject).onClick = null;
	}

	void onServerDataSelect(int serverId) {
		selectedGameServer = serverId;
	}

	void onScreenTouch(GameObject obj) {
		if (selectedGameServer == -1) {
			CentralMsg.ShowMsg(StaticString.PleaseSelectGameServer);
			return;
		}
		startLoginToGameServer();
		App.playSound(StartSound);
	}

	void startLoginToGameServer() {
		// While loggingIn is true, canTouch is false. The server failure branches below reset it.
		loggingIn = true;
		loginProgress = 0f;
		LoadingTransition.ShowLoadingIcon(true);

		ServerProxy.selectGameServer(selectedGameServer, onLoginResponse);
	}
		

	void onLoginResponse(Result result) {
		Debug.Log("login : " + result.ToString());
		// An ERR_HANDLED result skips the extra message here, but it still clears the loading
		// state.
		if (result != Result.SUCCESS) {
			if (result != Result.ERR_HANDLED) {
				CentralMsg.ShowMsg(StaticString.LoadDataFailed);
			}
			LoadingTransition.ShowLoadingIcon(false);
			loggingIn = false;
			loginProgress = 0f;
			return;
		}
		//開新手教學
		DataStore.loadDatas(progress => {
			loginProgress = progress;
		}, ok => {
			if (!ok) {
				LoadingTransition.ShowLoadingIcon(false);
				return;
			}

			// A player with newbie 1 goes through Opening, which reports the first chapter as
			// done. Any other value goes straight to Main.
			if (DataStore.player.newbie == 1) {
				Opening();
			} else {
				CommonChangeSceneToMain();
			}
		});
	}

	void Opening() {
		Debug.Log("Opening");
		// The server must confirm chapter 1 before the movie starts. The scene change then starts
		// right after the movie call.
		ServerProxy.newbieFinishChapter(1, (result) => {
			if(result == Result.SUCCESS) {
				PlayOpenMV();
				CommonChangeSceneToMain();
			} else {
				if (result != Result.ERR_HANDLED) {
					CentralMsg.ShowMsg(StaticString.LoadDataFailed);
				}
				LoadingTransition.ShowLoadingIcon(false);
				loggingIn = false;
				loginProgress = 0f;
			}
		});
	}

	void PlayOpenMV() {
		// CancelOnInput lets a tap skip the movie, and AspectFit keeps its proportions with black
		// borders.
		Handheld.PlayFullScreenMovie("opening.mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
	}

	void OnOpenMvBtnClick(GameObject obj) {
		PlayOpenMV();
	}

	void processFastLogin() {
		// Without agreement the terms view opens with this method as its callback, so agreeing
		// re-enters here and continues past the check.
		if (!Preferences.termsOfUseAgreed) {
			showTermsOfUse(processFastLogin);
			return;
		}

		// Only a device with no recorded login type (-1) must confirm a warning before its first
		// fast login. The token is the hashed device id, and the raw device id is sent with it.
		if (Preferences.loginType == -1) {
			SimpleMsgBox.ShowMsg(StaticString.FastLoginWarningMessage, 
			                     () => processLogin(LoginType.Fast, deviceToken, deviceId));
		}
		else processLogin(LoginType.Fast, deviceToken, deviceId);
	}

	void processFacebookLogin() {
		if (!Preferences.termsOfUseAgreed) {
			showTermsOfUse(processFacebookLogin);
			return;
		}

		LoadingTransition.ShowLoadingIcon(true);

		// The SDK init, the Facebook login and the name query are chained. The init callback calls
		// this method again, so the logged-in check runs only after initialization has succeeded.
		if (!FB.IsInitialized) {
			FB.Init(() => {
				if (!FB.IsInitialized) {
					LoadingTransition.ShowLoadingIcon(false);
					Util.LogError("initialize facebook failed");
					onLoginFailed();
				}
				else processFacebookLogin();
			});
		}
		else if (!FB.IsLoggedIn) {
			FB.Login(string.Empty, result => {
				// A Facebook login counts as failed only when its Error is non-empty.
				if (!string.IsNullOrEmpty(result.Error)) {
					LoadingTransition.ShowLoadingIcon(false);
					Util.LogError("login to facebook failed");
					onLoginFailed();
				}
				else queryFacebookUsername();
			});
		}
		else queryFacebookUsername();
	}

	void queryFacebookUsername() {
		FB.API("me?fields=name", HttpMethod.GET, result => {
			LoadingTransition.ShowLoadingIcon(false);
			// data stays null when the request reported an error or the reply is not a JSON
			// object. Both cases end in onLoginFailed.
			var data = string.IsNullOrEmpty(result.Error) ?
				Json.Deserialize(result.Text) as Dictionary<string, object> : null;
			if (data == null) {
				Util.LogError("query facebook username failed");
				onLoginFailed();
			}
			else {
				object name;
				// FB.UserId becomes the account id, and the "name" field is used only to show the
				// confirmation message.
				if (data.TryGetValue("name", out name))
					onSingleSignedOn(LoginType.Facebook, FB.UserId, name.ToString());
				else
					onLoginFailed();
			}
		});
	}

	void onSingleSignedOn(LoginType loginType, string id, string name) {
		Util.Log("id: " + id);
		Util.Log("name: " + name);
		// Only after the player confirms is the Facebook id hashed the same way as the device id
		// and sent along with the raw id.
		SimpleMsgBox.ShowMsg(string.Format(StaticString.SingleSignOnConfirmMessage, name), () => {
			var hashedId = hashAccountId(id);
			processLogin(loginType, hashedId, id);
		});
	}

	void processLogin(LoginType loginType, string token, string rawId) {
		ServerProxy.login(loginType, token, rawId, (result, serverList) => {
			if (result != Result.SUCCESS) {
				if (result != Result.ERR_HANDLED) {
					onLoginFailed();
				}
				return;
			}
			// The login type is saved only after the server accepts the login. LoginMethodsView
			// reads it on its next enable to decide which buttons to show.
			Preferences.loginType = (int)loginType;
			showServerList(serverList);
		});
	}

	void onLoginFailed() {
		// The message box callback brings back the method choices and turns off the screen-tap
		// entry.
		SimpleMsgBox.ShowMsg(StaticString.LoginFailed, showLoginMethods);
	}

	void showTermsOfUse(Action callback) {
		// Each call replaces the callback, so only the latest pending login resumes. Cancelling
		// just hides the view and resumes nothing.
		termsOfUseView.callback = agreed => {
			termsOfUseView.gameObject.SetActive(false);
			if (agreed) {
				Preferences.termsOfUseAgreed = true;
				Util.trigger(callback);
			}
		};
		termsOfUseView.gameObject.SetActive(true);
	}

	void showServerList(List<GameServerInfo> serverList) {
		serverListView.Init(serverList, onServerDataSelect);
		loginMethodsView.gameObject.SetActive(false);
		serverListView.gameObject.SetActive(true);
	
		// From here on, a tap on this object runs onScreenTouch to enter the selected server.
		UIEventListener.Get(gameObject).onClick = onScreenTouch;
		inheritBtn.SetActive(false);

		OpenMvBtn.SetActive(false);
	}

	void CommonChangeSceneToMain()
	{
		// The scene change waits for the invited-friend request to finish, but the result of that
		// request is not checked.
		ServerProxy.friendPage(eFriendListStatus.FRIEND_INVITED, reqInvitedListResult => {
			App.changeScene("Main", () => {
				 // The popups after the scene change appear only for players with newbie 99. The
				 // account-binding prompt needs both announcements and a login type of 0 or below.
				 if (DataStore.player.newbie == 99) {
					PlayerInfo playerInfo = DataStore.player;
					
					if (playerInfo.BeInvitedList.Count > 0
					    || playerInfo.BeMercenaryCount > 0) {
						LoginNotificationUI.Create();
					}
					
					if (DataStore.announcements.Length > 0) {
						MainUI.ShowSmallBtn(false);
						AnnouncementView.Create();
						if (Preferences.loginType <= 0) {
							SimpleMsgBox.ShowMsg(GlobalString.AccountBindingDesc, () => AccountBindingView.Create());
						}
					}
				}
			}, null);
		});
	}
}
