using System;
using System.Collections.Generic;
using Object = UnityEngine.Object;

/// <summary>
/// The loaded assets by resource path and type (a texture and its sprite share a path): AssetLoader's
/// cache. Unloading a path makes the next request load it again.
/// </summary>
public class AssetManager : Singleton<AssetManager>
{
	Dictionary<string, Dictionary<Type, Object>> assets = new Dictionary<string, Dictionary<Type, Object>>();

	/// <summary>
	/// Registers an asset under its path; one of the same type already there stays unless replace is set.
	/// </summary>
	public void addAsset(string path, Object asset, bool replace) {
		Dictionary<Type, Object> byType;
		if (!assets.TryGetValue(path, out byType)) assets[path] = byType = new Dictionary<Type, Object>();
		if (replace || !byType.ContainsKey(asset.GetType())) byType[asset.GetType()] = asset;
	}

	public T getAsset<T>(string path) where T : Object {
		Dictionary<Type, Object> byType;
		Object asset;
		return assets.TryGetValue(path, out byType) && byType.TryGetValue(typeof(T), out asset) ? (T)asset : null;
	}

	public static void unloadAsset(string path) {
		instance.assets.Remove(path);
	}

	/// <summary>
	/// Assets come from Resources, not from bundles: there is no bundle data to release.
	/// </summary>
	public static void unloadBundles() {
	}
}
