using System;
using System.Collections.Generic;
using UnityEngine;
using Holoville.HOTween;

/// <summary>
/// The map's event layer: the NPCs and treasures placed on the map are its children, the talk box
/// shows what an NPC says (a tap on it goes on with the events), the touch surface walks the party and
/// the camera follows the main player. An NPC is tapped to start its events.
/// </summary>
public class NpcEventView : MonoBehaviour, INpcEventView
{
	public event Action<Action> OnSceneEvent;
	public event Action<GameObject> OnNpcEventTrigger;
	public event Action<TreasureKind, int, int> OnOpenTreasure;

	public MapPlayController mapPlayController;
	public CameraFollow cameraFollow;
	public GameObject talkBox;
	public UILabel talkLabel;
	public UITexture talkIcon;
	public Collider talkCollider;
	public Collider mapCollider;
	public GameObject npcPrefab;
	public GameObject treasurePrefab;
	public AudioClip treasureSound;
	public AudioClip replaceTileSound;
	public tk2dTileMap tileMap;

	WeatherView weather;

	void Awake()
	{
		UIEventListener.Get(talkCollider.gameObject).onClick = go => Util.trigger(OnSceneEvent, null);
		UIEventListener touch = UIEventListener.Get(mapCollider.gameObject);
		touch.onPress = mapPlayController.OnMapPress;
		touch.onDrag = mapPlayController.OnMapDrag;
	}

	void Start()
	{
		int weatherIdx = MapPlayCommonDefine.StaticDatas.questStageData.MapWeatherIndex;
		if (weatherIdx > 0)
			weather = WeatherView.CreateWeatherView(GameObject.Find("UI Root"), weatherIdx, WeatherUIKind.MapUI);
	}

	public void AttachPlayer(GameObject player)
	{
		if (player)
			cameraFollow.AttachPlayerTransform(player.transform);
	}

	public void TrackPlayer(bool b)
	{
		cameraFollow.trackPlayer = b;
	}

	public void SetMessage(string s, bool showAni = true)
	{
		talkLabel.text = s;
		talkBox.SetActive(!string.IsNullOrEmpty(s));
		if (string.IsNullOrEmpty(s)) talkIcon.mainTexture = null;
	}

	public void MoveCamera(Vector2 block, float time)
	{
		Vector3 position = MapPlayController.BlockPosition(block);
		position.z = cameraFollow.transform.localPosition.z;
		HOTween.To(cameraFollow.transform, time, new TweenParms().Prop("localPosition", position));
	}

	/// <summary>
	/// A tile below 0 clears the tile.
	/// </summary>
	public void ReplaceTile(int layer, Vector2 pos, int tile, bool bPlaySound)
	{
		if (tile < 0)
			tileMap.ClearTile((int)pos.x, (int)pos.y, layer);
		else
			tileMap.SetTile((int)pos.x, (int)pos.y, layer, tile);
		if (bPlaySound)
			App.playSound(replaceTileSound);
	}

	public void BuildMap()
	{
		tileMap.Build();
	}

	public void SetExit(int row, int col, int exit)
	{
		foreach (MapBlock block in tileMap.GetComponentsInChildren<MapBlock>(true))
			if (block.row == row && block.col == col)
				block.exitData |= exit;
	}

	public void PlaySound(AudioClip ac)
	{
		App.playSound(ac);
	}

	public void SetColliderEnabled(bool b)
	{
		talkCollider.enabled = b;
	}

	public void SetMapColliderEnabled(bool b)
	{
		mapCollider.enabled = b;
	}

	public void SetWeatherPanel(WeatherUIKind kind)
	{
		if (weather)
			weather.SetPanelDepth(kind);
	}

	/// <summary>
	/// The NPC stands on its block; a tap starts its events, and it takes no tap while they run.
	/// </summary>
	public void CreateNpcEventTrigger(int eventID, NpcEventData data)
	{
		GameObject npc = Place(npcPrefab, "Npc" + eventID, new Vector2(data.X, data.Y));
		npc.GetComponent<NpcEventTrigger>().ID = eventID;
		UIEventListener.Get(npc).onClick = go => {
			go.collider.enabled = false;
			Util.trigger(OnNpcEventTrigger, go);
		};
	}

	/// <summary>
	/// The chests of the map; the items NPCs give have none.
	/// </summary>
	public void CreateTreasures(IList<TreasureSpawn> ts)
	{
		foreach (TreasureSpawn spawn in ts)
		{
			if (spawn.Kind == TreasureKind.NpcGet)
				continue;
			Treasure treasure = Place(treasurePrefab, "Treasure" + spawn.position.x + "_" + spawn.position.y, spawn.position).GetComponent<Treasure>();
			treasure.SetData(spawn);
			treasure.OnOpen += (kind, row, col) => {
				if (OnOpenTreasure != null)
					OnOpenTreasure(kind, row, col);
			};
		}
	}

	public void CreateMarsh(Vector2 marsh)
	{
		GameObject go = new GameObject("Marsh");
		go.transform.parent = transform;
		go.transform.localPosition = MapPlayController.BlockPosition(marsh);
		go.AddComponent<Marsh>();
	}

	GameObject Place(GameObject prefab, string name, Vector2 block)
	{
		GameObject go = NGUITools.AddChild(gameObject, prefab);
		go.name = name;
		go.transform.localPosition = MapPlayController.BlockPosition(block);
		return go;
	}

	public Treasure GetTreasure(int row, int col)
	{
		foreach (Treasure treasure in GetComponentsInChildren<Treasure>(true))
			if (treasure.Row == row && treasure.Col == col)
				return treasure;
		return null;
	}

	public void ShowGetItem(int itemID)
	{
		ResourceMgr.SetIconTexture(ResourceMgr.IconKind.IK_PROP, itemID, talkIcon);
	}

	public void PlayTreasureSound()
	{
		App.playSound(treasureSound);
	}

	/// <summary>
	/// The item rises from its chest; an NPC's item shows in the talk box.
	/// </summary>
	public void ShowGetTreasureItem(TreasureKind kind, int itemID, int row, int col)
	{
		Treasure treasure = GetTreasure(row, col);
		if (treasure)
			treasure.ShowGetItem();
		else
			ShowGetItem(itemID);
		PlayTreasureSound();
	}
}
