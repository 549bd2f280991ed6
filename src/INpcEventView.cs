/*
 * Declares the map view that event steps act on: camera, tiles, colliders, weather, messages,
 * sounds and the display of treasure and items. Its events carry scene events, trigger objects and
 * treasure openings back out.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public interface INpcEventView {

    /// <summary>
    /// OnSceneEvent hands its handler an Action, the same shape as IGuideView.OnSceneEvent.
    /// </summary>
    event System.Action<System.Action> OnSceneEvent;
    event Action<GameObject> OnNpcEventTrigger;
    event Action<TreasureKind, int, int> OnOpenTreasure;

    void TrackPlayer(bool b);
    void SetMessage(string s, bool showAni = true);
    void MoveCamera(UnityEngine.Vector2 block, float time);
    /// <summary>
    /// The grid position is passed as a Vector2, and the bool chooses whether a sound plays.
    /// </summary>
    void ReplaceTile(int layer, Vector2 pos, int tile, bool bPlaySound);
    void BuildMap();
    void SetExit(int row, int col, int exit);
    void PlaySound(AudioClip ac);
    void SetColliderEnabled(bool b);
    void SetMapColliderEnabled(bool b);
    void SetWeatherPanel(WeatherUIKind kind);
    void CreateNpcEventTrigger(int eventID, NpcEventData data);
    void CreateTreasures(IList<TreasureSpawn> ts);
    void CreateMarsh(Vector2 marsh);

    void ShowGetItem(int itemID);
    void PlayTreasureSound();
    void ShowGetTreasureItem(TreasureKind kind, int itemID, int row, int col);
}
