using System;
using UnityEngine;

/// <summary>
/// Supplies assets and data to a battle so a test scene and the real game can share one battle
/// controller.
/// </summary>
public interface IBattleDataProvider
{
    /// <summary>
    /// 是在表演場景里？
    /// </summary>
    bool isTestScene { get; }

    /// <summary>
    /// Loading may be asynchronous; asset getters should only be used after onCompleted has run.
    /// </summary>
    void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, Action onCompleted);

    ShipInfo GetShipInfo();

    /// <summary>
    /// Gets the role prefab.
    /// </summary>
    /// <returns>The role prefab.</returns>
    /// <param name="name">Name.</param>
    GameObject getRolePrefab(string name);

    /// <summary>
    /// Gets the role texture.
    /// </summary>
    /// <returns>The role texture.</returns>
    /// <param name="roleName">Role name.</param>
    /// <param name="textureName">Texture name.</param>
    Texture2D getRoleTexture(string roleName, string textureName);

    /// <summary>
    /// Gets the role cutin sprite.
    /// </summary>
    /// <returns>The role cutin sprite.</returns>
    /// <param name="textureName">Texture name.</param>
    Sprite getRoleCutinSprite(string textureName);

    /// <summary>
    /// Gets the skill rdy sound.
    /// </summary>
    /// <returns>The skill rdy sound.</returns>
    /// <param name="roleName">Role name.</param>
    /// <param name="idx">Index.</param>
    AudioClip getSkillRdySound(string roleName, int idx);

    /// <summary>
    /// Gets the special skill sound.
    /// </summary>
    /// <returns>The special skill sound.</returns>
    /// <param name="roleTextureName">Role texture name.</param>
    AudioClip getSpecialSkillSound(string roleTextureName);

    /// <summary>
    /// Gets the ship prefab.
    /// </summary>
    /// <returns>The ship prefab.</returns>
    /// <param name="shipName">Ship name.</param>
    GameObject getShipPrefab(string shipName);    

    /// <summary>
    /// Gets the win effect.
    /// </summary>
    /// <returns>The win effect.</returns>
    GameObject getWinEffect();

    /// <summary>
    /// Gets the use item sound.
    /// </summary>
    /// <returns>The use item sound.</returns>
    /// <param name="soundName">Sound name.</param>
    AudioClip getUseItemSound(string soundName);

}
