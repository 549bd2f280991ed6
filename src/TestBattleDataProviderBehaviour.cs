using UnityEngine;

/// <summary>
/// Base of the test scene's battle data providers: the scene loads nothing ahead, so an asset not in the
/// cache is read from Resources when asked for.
/// </summary>
public abstract class TestBattleDataProviderBehaviour : BattleDataProviderBehaviour
{
	public override bool isTestScene { get { return true; } }

	protected override T getAsset<T>(string path)
	{
		T asset = base.getAsset<T>(path);
		return asset != null ? asset : Resources.Load<T>(path);
	}
}
