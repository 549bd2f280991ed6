/*
 * Supplies map play data, including player roles, music, the map prefab, scene event data and
 * sprites. LoadData, loadMap and loadMapEvent deliver their results through callbacks, not return
 * values.
 */
using System;
using UnityEngine;

public interface IMapPlayDataProvider
{
    bool     isTestScene { get; }

    RoleData[]      playerRoleDatas { get; }
    AudioClip       bgm { get; }

    void        LoadData(Action onCompleted);
    void        SetupMapData();
    TextAsset   GetSceneEventData();
    GameObject  GetMapPrefab();
    Sprite      getRoleCutinSprite(string textureName);

    void loadMap(string name, Action<tk2dTileMap> callback);
    void loadMapEvent(string name, Action<TextAsset> callback);
}
