/*
 * Battle code gets its ship info and its role, ship and effect assets through this one surface.
 * Prefabs, textures and sprites are looked up in AssetManager under paths that AssetLoader builds,
 * keyed by path and type, so a getter returns null when nothing of that exact type is registered
 * there. Sounds come from AssetLoader's own cached clips.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Base of the battle data providers on the battle scene's controller object: LoadData and GetShipInfo
/// are theirs, and the assets come from what their loading put into the asset cache.
/// </summary>
public abstract class BattleDataProviderBehaviour : MonoBehaviour, IBattleDataProvider
{
	/// <summary>
	/// False unless a derived provider overrides it.
	/// </summary>
	public virtual bool isTestScene { get { return false; } }

	public abstract void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, Action onCompleted);

	public abstract ShipInfo GetShipInfo();

	/// <summary>
	/// Virtual so a subclass can look assets up elsewhere; every prefab, texture and sprite getter
	/// below goes through it.
	/// </summary>
	protected virtual T getAsset<T>(string path) where T : Object
	{
		return AssetManager.instance.getAsset<T>(path);
	}

	public GameObject getRolePrefab(string name)
	{
		return getAsset<GameObject>(AssetLoader.getCharacterPath(name));
	}

	public Texture2D getRoleTexture(string roleName, string textureName)
	{
		return getAsset<Texture2D>(AssetLoader.getCharacterTexturePath(roleName, textureName));
	}

	public Sprite getRoleCutinSprite(string textureName)
	{
		return getAsset<Sprite>(AssetLoader.getCardTexturePath(textureName));
	}

	/// <summary>
	/// Sound getters bypass getAsset, so overriding getAsset does not change where sounds come
	/// from.
	/// </summary>
	public AudioClip getSkillRdySound(string roleName, int idx)
	{
		return AssetLoader.getCatchedRoleSkillRdySound(roleName, idx);
	}

	public AudioClip getSpecialSkillSound(string roleTextureName)
	{
		return AssetLoader.getCatchedRoleSpecialSkillSound(roleTextureName);
	}

	public GameObject getShipPrefab(string shipName)
	{
		return getAsset<GameObject>(AssetLoader.getShipPath(shipName));
	}

	public GameObject getWinEffect()
	{
		return getAsset<GameObject>(AssetLoader.getEffectPath(EffectManager.SHOW_WIN_EFFECT_NAME));
	}

	public AudioClip getUseItemSound(string soundName)
	{
		return AssetLoader.getCachedSound(soundName);
	}
}
