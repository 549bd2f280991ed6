/*
 * Each load* delegate builds a path from a folder constant and passes it to load, which checks
 * AssetManager before Resources. The getCached* methods build the same paths but only read
 * AssetManager. They find an asset as soon as load has registered it, which is before its deferred
 * callback runs, and return null before then or for a path that failed to load. CallbackGroup
 * counts loads started together, and waitGroupComplete, run as a coroutine, waits for them. The
 * global alias lets other files write CallbackGroup without the AssetLoader prefix.
 */
global using CallbackGroup = AssetLoader.CallbackGroup;

using System;
using System.Collections;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Loads the game's art, sounds and prefabs by name from Resources, one folder per kind, and keeps them
/// in AssetManager, where the getCached* lookups find them. A load calls back at once when the asset is
/// cached and on the next frame otherwise; a missing prefab calls back with null.
/// </summary>
public class AssetLoader
{
	/// <summary>
	/// Loads started together (add starts one at once); waitGroupComplete waits until each has called
	/// back. Each result goes to its check, and a check that returns false is logged as a failed load.
	/// </summary>
	public class CallbackGroup
	{
		/// <summary>
		/// Loads started but not yet called back: add raises it, each callback lowers it, and
		/// waitGroupComplete polls it.
		/// </summary>
		internal int pending;

		/// <summary>
		/// Wraps a check into the callback a loader receives and counts the load as pending; name
		/// only goes into the warning.
		/// </summary>
		Action<R> done<R>(Func<R, bool> check, object name) {
			pending++;
			return result => {
				pending--;
				if (!check(result)) Debug.LogWarning("CallbackGroup: " + name + " did not load");
			};
		}

		/// <summary>
		/// done is evaluated as an argument before loader runs, so the count is raised first. A
		/// cached asset that calls back synchronously lowers it again at once, so the count never
		/// goes below zero. The warning names the first argument, a.
		/// </summary>
		public CallbackGroup add<A, R>(Action<A, Action<R>> loader, A a, Func<R, bool> check) {
			loader(a, done(check, a));
			return this;
		}

		public CallbackGroup add<R>(Action<string, Action<R>> loader, string name, Func<R, bool> check) {
			return add<string, R>(loader, name, check);
		}

		/// <summary>
		/// For three-argument loaders such as loadRoleSkillRdySound, the warning names a (the role
		/// name), not the index or flag.
		/// </summary>
		public CallbackGroup add<A, B, R>(Action<A, B, Action<R>> loader, A a, B b, Func<R, bool> check) {
			loader(a, b, done(check, a));
			return this;
		}

		public CallbackGroup add<A, B>(Action<A, B, Action<GameObject>> loader, A a, B b, Func<GameObject, bool> check) {
			return add<A, B, GameObject>(loader, a, b, check);
		}

		public CallbackGroup add<A, B>(Action<A, B, Action<Sprite>> loader, A a, B b, Func<Sprite, bool> check) {
			return add<A, B, Sprite>(loader, a, b, check);
		}

		/// <summary>
		/// Unlike the other forms, the warning names the second argument, b.
		/// </summary>
		public CallbackGroup add<A, B, C>(Action<A, B, C, Action<Texture2D>> loader, A a, B b, C c, Func<Texture2D, bool> check) {
			loader(a, b, c, done(check, b));
			return this;
		}

		/// <summary>
		/// Counts a loader whose callback carries no result; there is no check, so nothing is
		/// logged however it ends.
		/// </summary>
		public CallbackGroup add<A, B, C>(Action<A, B, C, Action> loader, A a, B b, C c) {
			pending++;
			loader(a, b, c, () => pending--);
			return this;
		}

		/// <summary>
		/// For a loader that takes only a two-result callback; the warning names the loader's
		/// method instead of an argument.
		/// </summary>
		public CallbackGroup add<R1, R2>(Action<Action<R1, R2>> loader, Func<R1, R2, bool> check) {
			pending++;
			loader((r1, r2) => {
				pending--;
				if (!check(r1, r2)) Debug.LogWarning("CallbackGroup: " + loader.Method.Name + " failed");
			});
			return this;
		}
	}

	/// <summary>
	/// The loop tests before yielding, so a group with nothing pending ends without waiting a
	/// frame; otherwise it resumes once per frame until every started load has called back.
	/// </summary>
	public static IEnumerator waitGroupComplete(CallbackGroup group) {
		while (group.pending > 0) yield return null;
	}

	/// <summary>
	/// Every load* member goes through here. A cache hit calls back synchronously inside the
	/// caller; a miss loads from Resources at once and defers only the callback.
	/// </summary>
	static void load<T>(string path, Action<T> callback) where T : Object {
		T asset = cached<T>(path);
		if (asset != null) {
			callback(asset);
			return;
		}
		asset = Resources.Load<T>(path);
		// Replace is set, so a fresh load overwrites an asset of the same type already under the
		// path. A missing resource is not registered, so each request for it tries Resources
		// again.
		if (asset != null) AssetManager.instance.addAsset(path, asset, true);
		// Deferred even though the load has finished, so a miss always calls back a frame later,
		// with null when Resources had nothing at the path.
		App.runAtNextFrame(() => callback(asset));
	}

	/// <summary>
	/// Looks up by the exact requested type, so a Texture2D and a Sprite loaded from the same path
	/// are stored and found separately.
	/// </summary>
	static T cached<T>(string path) where T : Object {
		return AssetManager.instance.getAsset<T>(path);
	}

	const string uiBackgroundPath = "Texture/UI/Background/";
	const string bannerPath = "Texture/UI/Banner/";
	const string stageBackgroundPath = "Texture/Stage/Background/";
	const string activityBackgroundPath = "Texture/Activity/Background/";
	const string storyBackgroundPath = "Texture/Story/Background/";
	const string battleBackgroundPath = "Sprite/Battle/Background/";
	const string soundWordsPath = "Sprite/Battle/SoundWords/";
	const string weatherPath = "Effect/Weather/";
	const string musicPath = "Sound/Music/";
	const string soundPath = "Sound/SE/";
	const string gachaSoundPath = "Sound/Gacha/";
	const string voicePath = "Sound/Voice/";

	public static string getCardTexturePath(string name) {
		return "Texture/Card/" + name;
	}

	public static string getCharacterPath(string name) {
		return "Character/" + name;
	}

	public static string getCharacterTexturePath(string roleName, string textureName) {
		return "Character/" + roleName + "/" + textureName;
	}

	public static string getEffectPath(string name) {
		return "Effect/" + name;
	}

	public static string getShipPath(string name) {
		return "Ship/" + name;
	}

	/// <summary>
	/// The index is appended as is: role "Hero" and index 2 give "Sound/Voice/Hero/SkillReady2".
	/// </summary>
	static string getSkillRdySoundPath(string roleName, int index) {
		return voicePath + roleName + "/SkillReady" + index;
	}

	static string getSpecialSkillSoundPath(string roleName) {
		return voicePath + roleName + "/SpecialSkill";
	}

	/// <summary>
	/// A cut-in sprite sits under its card texture's folder: "Hero" and "Cutin" give
	/// "Texture/Card/Hero/Cutin".
	/// </summary>
	static string getCutinSpritePath(string textureName, string spriteName) {
		return getCardTexturePath(textureName) + "/" + spriteName;
	}

	public static readonly Action<string, Action<Texture2D>> loadUiBackground = (name, callback) => load(uiBackgroundPath + name, callback);
	public static readonly Action<string, Action<Texture2D>> loadBanner = (name, callback) => load(bannerPath + name, callback);
	public static readonly Action<string, Action<Texture2D>> loadStageBackground = (name, callback) => load(stageBackgroundPath + name, callback);
	public static readonly Action<string, Action<Texture2D>> loadActivityBackground = (name, callback) => load(activityBackgroundPath + name, callback);
	public static readonly Action<string, Action<Texture2D>> loadStoryBackground = (name, callback) => load(storyBackgroundPath + name, callback);
	public static readonly Action<string, Action<Sprite>> loadBattleBackground = (name, callback) => load(battleBackgroundPath + name, callback);
	/// <summary>
	/// The kind number is the file name: kind 3 loads "Sprite/Battle/SoundWords/3", the same path
	/// getCachedSoundWords(3) reads.
	/// </summary>
	public static readonly Action<int, Action<Sprite>> loadSoundWords = (kind, callback) => load(soundWordsPath + kind, callback);
	public static readonly Action<string, Action<Texture2D>> loadCardTexture = (name, callback) => load(getCardTexturePath(name), callback);

	/// <summary>
	/// The asset name of the bundle at path; here path is the resource itself.
	/// </summary>
	public static readonly Action<string, string, Action<Texture2D>> loadTexture = (path, name, callback) => load(path, callback);

	public static readonly Action<string, string, Action<Texture2D>> loadCharacterTexture = (roleName, textureName, callback) => load(getCharacterTexturePath(roleName, textureName), callback);
	/// <summary>
	/// loadDependencies is not used; the prefab path is "Character/" + name alone, and loadShip
	/// likewise ignores its flag.
	/// </summary>
	public static readonly Action<string, bool, Action<GameObject>> loadCharacter = (name, loadDependencies, callback) => load(getCharacterPath(name), callback);
	public static readonly Action<string, bool, Action<GameObject>> loadShip = (name, loadDependencies, callback) => load(getShipPath(name), callback);
	public static readonly Action<string, Action<GameObject>> loadEffect = (name, callback) => load(getEffectPath(name), callback);
	public static readonly Action<string, Action<GameObject>> loadWeather = (name, callback) => load(weatherPath + name, callback);
	public static readonly Action<string, Action<AudioClip>> loadMusic = (name, callback) => load(musicPath + name, callback);
	public static readonly Action<string, Action<AudioClip>> loadSound = (name, callback) => load(soundPath + name, callback);
	public static readonly Action<string, Action<AudioClip>> loadGachaSound = (name, callback) => load(gachaSoundPath + name, callback);
	public static readonly Action<string, int, Action<AudioClip>> loadRoleSkillRdySound = (roleName, index, callback) => load(getSkillRdySoundPath(roleName, index), callback);
	public static readonly Action<string, Action<AudioClip>> loadRoleSpecailSkillSound = (roleName, callback) => load(getSpecialSkillSoundPath(roleName), callback);

	/// <summary>
	/// The cut-in sprite of a card texture.
	/// </summary>
	public static void loadCutinSprite(string textureName, Action<Sprite> callback) {
		// Loads a Sprite at the card texture path itself, so it shares that path with
		// loadCardTexture's Texture2D, each stored under its own type.
		load(getCardTexturePath(textureName), callback);
	}

	public static void loadCutinSprite(string textureName, string spriteName, Action<Sprite> callback) {
		load(getCutinSpritePath(textureName, spriteName), callback);
	}

	public static void loadEffects(string[] names, CallbackGroup group) {
		// The check effect => effect goes through the GameObject's implicit bool conversion, so a
		// missing effect prefab is logged as not loaded.
		foreach (string name in names) group.add(loadEffect, name, effect => effect);
	}

	/// <summary>
	/// The component T on the root of the prefab at path (the bundle's asset name is not needed).
	/// </summary>
	public static void loadPrefab<T>(string path, string name, Action<T> callback) where T : Component {
		// Loads the prefab as a GameObject and looks up T on its root; a missing prefab, or one
		// without T there, calls back with null.
		load<GameObject>(path, prefab => callback(prefab != null ? prefab.GetComponent<T>() : null));
	}

	public static Texture2D getCachedUiBackground(string name) {
		return cached<Texture2D>(uiBackgroundPath + name);
	}

	public static Texture2D getCachedStageBackground(string name) {
		return cached<Texture2D>(stageBackgroundPath + name);
	}

	public static Texture2D getCachedActivityBackground(string name) {
		return cached<Texture2D>(activityBackgroundPath + name);
	}

	public static Texture2D getCachedStoryBackground(string name) {
		return cached<Texture2D>(storyBackgroundPath + name);
	}

	public static Sprite getCachedSoundWords(int kind) {
		return cached<Sprite>(soundWordsPath + kind);
	}

	/// <summary>
	/// name is not part of the path; only path is looked up, as in loadTexture.
	/// </summary>
	public static Texture2D getCachedTexture(string path, string name) {
		return cached<Texture2D>(path);
	}

	public static Sprite getCachedCutinSprite(string textureName, string spriteName) {
		return cached<Sprite>(getCutinSpritePath(textureName, spriteName));
	}

	public static GameObject getCachedEffect(string name) {
		return cached<GameObject>(getEffectPath(name));
	}

	public static AudioClip getCachedSound(string name) {
		return cached<AudioClip>(soundPath + name);
	}

	public static AudioClip getGachaCachedSound(string name) {
		return cached<AudioClip>(gachaSoundPath + name);
	}

	public static AudioClip getCatchedRoleSkillRdySound(string roleName, int index) {
		return cached<AudioClip>(getSkillRdySoundPath(roleName, index));
	}

	public static AudioClip getCatchedRoleSpecialSkillSound(string roleName) {
		return cached<AudioClip>(getSpecialSkillSoundPath(roleName));
	}
}
