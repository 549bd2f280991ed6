/*
 * Loads the stage's map assets and fills the shared map state from them. LoadData starts a
 * coroutine that gathers every asset into one CallbackGroup: the map, the event text, the music,
 * and each party role's prefab, texture and cut-in sprite, plus the role effects. It calls
 * onCompleted once the whole group is done. SetupMapData reads the SceneEventData found under
 * mapRoot, so it only works after the built map has been added there. It then draws enemies and
 * items from PlayDataMgr in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MapPlayCommonDefine;

/// <summary>
/// Loads what the stage's map needs (the map prefab "Map/StageData" with its SceneEventData, the event
/// data "MapEvent/StageEvent", the party's role prefabs, the music) and, on entering the stage, fills
/// MapPlayCommonDefine.StaticDatas from the map's blocks and spawns and the enemies and items the server
/// gave for the stage.
/// </summary>
public class MapPlayDataProvider : MonoBehaviour, IMapPlayDataProvider
{
	const int EnemiesPerBlock = 2;

	public GameObject mapRoot;

	GameObject mapPrefab;
	TextAsset sceneEventData;
	AudioClip music;

	public bool isTestScene { get { return false; } }

	public RoleData[] playerRoleDatas { get { return PlayDataMgr.Instance.GetPlayerRoleDatas(); } }

	public AudioClip bgm { get { return music; } }

	public void LoadData(Action onCompleted)
	{
		App.startCoroutine(loading(onCompleted));
	}

	IEnumerator loading(Action onCompleted)
	{
		QuestStageData stage = StaticDatas.questStageData;
		// Each lambda stores its asset in a field and returns whether it arrived. A missing map
		// leaves mapPrefab null, which the caller checks through GetMapPrefab. An empty BGMusic
		// falls back to the "Map" track.
		CallbackGroup group = new CallbackGroup()
			.add<string, tk2dTileMap>(loadMap, stage.StageData, map => (mapPrefab = map ? map.gameObject : null) != null)
			.add<string, TextAsset>(loadMapEvent, stage.StageEvent, text => (sceneEventData = text) != null)
			.add<string, AudioClip>(AssetLoader.loadMusic, string.IsNullOrEmpty(stage.BGMusic) ? "Map" : stage.BGMusic, clip => (music = clip) != null);
		foreach (RoleData data in playerRoleDatas)
		{
			if (data == null)
				continue;
			CardData card = data.m_CardInfo.data;
			// prefab => prefab turns the GameObject into its success flag through Unity's implicit
			// Object-to-bool conversion.
			group.add<string, bool, GameObject>(AssetLoader.loadCharacter, card.RoleInstanceName, false, prefab => prefab)
				.add<string, string, Texture2D>(AssetLoader.loadCharacterTexture, card.RoleInstanceName, card.RoleTextureName, texture => texture)
				.add<string, Sprite>(AssetLoader.loadCutinSprite, card.RoleTextureName, sprite => sprite);
		}
		AssetLoader.loadEffects(RoleController.requiredEffects, group);
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		// Stepping the inner enumerator by hand and yielding its Current lets this coroutine wait
		// on the group inline.
		while (wait.MoveNext())
			yield return wait.Current;
		Util.trigger(onCompleted);
	}

	public void loadMap(string name, Action<tk2dTileMap> callback)
	{
		AssetLoader.loadPrefab<tk2dTileMap>("Map/" + name, name, callback);
	}

	public void loadMapEvent(string name, Action<TextAsset> callback)
	{
		// Resources.Load returns at once, but the callback is handed to the next frame rather than
		// run inside this call.
		App.runAtNextFrame(() => callback(Resources.Load<TextAsset>("MapEvent/" + name)));
	}

	public TextAsset GetSceneEventData()
	{
		return sceneEventData;
	}

	public GameObject GetMapPrefab()
	{
		return mapPrefab;
	}

	public Sprite getRoleCutinSprite(string textureName)
	{
		return AssetManager.instance.getAsset<Sprite>(AssetLoader.getCardTexturePath(textureName));
	}

	/// <summary>
	/// The built map's blocks give the exits and the start; each enemy spawn gets EnemiesPerBlock of the
	/// stage's enemies in turn, a boss spawn the boss and one enemy, an elite spawn its elite; treasures
	/// and the NPCs' items take the stage's map items in turn.
	/// </summary>
	public void SetupMapData()
	{
		MapData map = StaticDatas.oMapData;
		SceneEventData events = mapRoot.GetComponentInChildren<SceneEventData>();
		foreach (MapBlock block in events.GetBlocks())
		{
			// The block's row and col index oMapBlocks directly, so the array must already cover
			// every block of the map.
			MapBlockData data = map.oMapBlocks[block.row, block.col];
			data.iExits = block.exitData;
			data.TransType = block.transport;
			data.TransMap = block.transMap;
			data.TransEventData = block.eventData;
			data.transBlock = block.trasnToBlock;
			// When several blocks are Start the last one visited wins; with none, playerPosition
			// keeps its earlier value.
			if (block.transport == TransportType.Start)
				StaticDatas.playerPosition = new Vector2(block.row, block.col);
		}
		PlayDataMgr mgr = PlayDataMgr.Instance;
		// The draws from mgr are sequential, so order matters. With 3 enemy spawns, those take
		// enemies 1 to 6; the first boss spawn then takes boss 1 and enemy 7.
		foreach (EnemySpawn spawn in events.enemySpawns)
			for (int i = 0; i < EnemiesPerBlock; i++)
				AddEnemy(Block(spawn.position).enemys, mgr.GetNextEnemyData(), spawn.position, false);
		foreach (EnemySpawn spawn in events.bossSpawns)
		{
			AddEnemy(Block(spawn.position).boss, mgr.GetNextBossData(), spawn.position, true);
			AddEnemy(Block(spawn.position).enemys, mgr.GetNextEnemyData(), spawn.position, false);
		}
		foreach (EnemySpawn spawn in events.eliteEnemySpawns)
			AddEnemy(Block(spawn.position).eliteEnemys, mgr.GetEliteEnemyData(spawn.index), spawn.position, false);
		foreach (TreasureSpawn spawn in events.treasureSpawns)
			AddTreasure(spawn, spawn.Kind == TreasureKind.Rare ? mgr.GetNextRareItem() : mgr.GetNextNormalItem());
		// One counter serves both NPC and trigger events, so their ids never collide. Because it
		// is pre-incremented the first id is 1, leaving 0 as the "no trigger" value on a block.
		int id = 0;
		foreach (NpcSpawn spawn in events.npcSpawns)
		{
			StaticDatas.npcEventDatas[++id] = EventData(spawn);
			foreach (NpcEvent e in spawn.npcEvents)
				if (e.EventKind == NpcEventKind.GetItem)
				{
					// Each GetItem event adds its own treasure entry of kind NpcGet at the NPC's
					// block, carrying the next NPC item.
					TreasureSpawn item = new TreasureSpawn((int)spawn.position.x, (int)spawn.position.y);
					item.Kind = TreasureKind.NpcGet;
					AddTreasure(item, mgr.GetNextNpcItem());
				}
		}
		foreach (NpcSpawn spawn in events.triggerSpawns)
		{
			StaticDatas.triggerEventDatas[++id] = EventData(spawn);
			Block(spawn.position).TriggerEventID = id;
		}
		foreach (StoryTrigger story in events.storyTriggers)
		{
			// With several story triggers on one block, every one is added to storys but
			// StoryIndex keeps only the last StoryID.
			Block(story.block).StoryIndex = story.StoryID;
			Block(story.block).storys.Add(story);
		}
		foreach (RollingBlock rolling in events.rollingBlocks)
			StaticDatas.rollingBlocks.Add(rolling);
		foreach (Vector2 marsh in events.marshs)
			StaticDatas.marshs.Add(marsh);
		// The start block is opened up front so it counts as visited before the first step.
		Block(StaticDatas.playerPosition).IsOpen = true;
	}

	static MapBlockData Block(Vector2 position)
	{
		return StaticDatas.oMapData.oMapBlocks[(int)position.x, (int)position.y];
	}

	static void AddEnemy(IList<EnemyData> list, EnemyDataFromServer data, Vector2 block, bool isBoss)
	{
		// A null from the manager is skipped, so a spawn can end up with fewer enemies than it
		// asked for.
		if (data == null)
			return;
		EnemyData enemy = new EnemyData();
		enemy.dataFromServer = data;
		enemy.isBoss = isBoss;
		enemy.block = block;
		// index is the enemy's place in that block's list when added; for example, a block's
		// second plain enemy gets 1.
		enemy.index = list.Count;
		enemy.lineMode = isBoss ? 0 : 2;
		list.Add(enemy);
	}

	static void AddTreasure(TreasureSpawn spawn, ItemGroup item)
	{
		// The spawn joins StaticDatas.treasureSpawns, where lookups by position only match entries
		// whose ItemID is above 0.
		spawn.ItemID = item.ID;
		spawn.amount = item.Num;
		StaticDatas.treasureSpawns.Add(spawn);
	}

	static NpcEventData EventData(NpcSpawn spawn)
	{
		NpcEventData data = new NpcEventData();
		data.repeat = spawn.repeatEvent;
		data.EventDatas = spawn.npcEvents;
		data.X = (int)spawn.position.x;
		data.Y = (int)spawn.position.y;
		return data;
	}
}
