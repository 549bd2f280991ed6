global using App = MainBootstrap;

using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The bootstrap of the first scene, known to the code as App. It lives across scene loads and its
/// statics are a facade over its single instance: sound and music, coroutines that outlive a screen,
/// scene changes through the loading transition.
/// </summary>
public class MainBootstrap : MonoBehaviour
{
	public const string releaseVersion = "1.0.0";
	public const string appVersion = releaseVersion;

	public static string userAgent {
		get { return "Client/" + appVersion + " (" + AlmeRexUtil.deviceInfo + ")"; }
	}

	/// <summary>
	/// Set while a scene change returns to the main UI; the loading icon stays as it is meanwhile and the
	/// screen that takes over clears it.
	/// </summary>
	public static bool ChangingUI;

	static MainBootstrap instance;

	/// <summary>
	/// The login server's URL, set by the first scene's layout.
	/// </summary>
	public string loginServer;

	AudioSource music;
	AudioSource sound;

	void Awake() {
		instance = this;
		DontDestroyOnLoad(gameObject);
		music = gameObject.AddComponent<AudioSource>();
		music.loop = true;
		music.volume = bgmVolume;
		sound = gameObject.AddComponent<AudioSource>();
		sound.volume = soundVolume;
		ServerProxy.provider = new RemoteServerProvider(loginServer);
	}

	public static float bgmVolume {
		get { return PlayerPrefs.GetFloat("bgmVolume", 1f); }
		set {
			PlayerPrefs.SetFloat("bgmVolume", value);
			instance.music.volume = value;
		}
	}

	public static float soundVolume {
		get { return PlayerPrefs.GetFloat("soundVolume", 1f); }
		set {
			PlayerPrefs.SetFloat("soundVolume", value);
			instance.sound.volume = value;
		}
	}

	public static void playSound(AudioClip clip) {
		if (clip != null) instance.sound.PlayOneShot(clip);
	}

	public static void stopSound() {
		instance.sound.Stop();
	}

	public static void playMusic(AudioClip clip) {
		instance.music.clip = clip;
		instance.music.Play();
	}

	/// <summary>
	/// True when the music playing is the track of that name.
	/// </summary>
	public static bool CheckMusic(string name) {
		AudioClip clip = instance.music.clip;
		return clip != null && clip.name == name;
	}

	public static Coroutine startCoroutine(IEnumerator routine) {
		return instance.StartCoroutine(routine);
	}

	public static void stopCoroutine(IEnumerator routine) {
		instance.StopCoroutine(routine);
	}

	public static CancelableCoroutine startCancelableCoroutine(IEnumerator routine) {
		return new CancelableCoroutine(routine);
	}

	public static void runAtNextFrame(Action action) {
		instance.StartCoroutine(Util.runAtNextFrame(action));
	}

	/// <summary>
	/// Covers the screen, loads the scene, runs the loader's coroutine (it may use the new scene's objects),
	/// uncovers the screen and calls onLoaded. The new scene's Start methods have run by then.
	/// </summary>
	public static void changeScene(string name, Action onLoaded = null, Func<IEnumerator> loader = null) {
		instance.StartCoroutine(instance.loadScene(name, onLoaded, loader));
	}

	IEnumerator loadScene(string name, Action onLoaded, Func<IEnumerator> loader) {
		bool covered = false;
		LoadingTransition.StartTransition(() => covered = true);
		while (!covered) yield return null;

		yield return Application.LoadLevelAsync(name);
		yield return null;
		if (loader != null) yield return StartCoroutine(loader());

		LoadingTransition.EndTransition();
		if (onLoaded != null) onLoaded();
	}

	/// <summary>
	/// A scene change back to the main UI: ChangingUI is set until the screen that callback opens clears it.
	/// </summary>
	public static void changeSceneUI(string name, Action callback) {
		ChangingUI = true;
		changeScene(name, callback);
	}

	public static void returnToLogin() {
		ChangingUI = false;
		ServerProxy.logout();
		changeScene("Login");
	}

	/// <summary>
	/// Frees the assets nothing uses any more; force also runs a full garbage collection at once.
	/// </summary>
	public static void cleanupMemory(bool force) {
		Resources.UnloadUnusedAssets();
		if (force) GC.Collect();
	}
}
