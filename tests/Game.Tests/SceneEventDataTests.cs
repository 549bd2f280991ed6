/*
 * Round-trips a map's scene events through a saved event file. The test loads the harbor's events
 * into one fresh map instance, adds one event of each kind, and saves them to a uniquely named
 * JSON file. It then loads that file into a second instance and compares field by field. Finally
 * it saves again from the copy and checks that the file text is unchanged. The file is deleted in
 * the finally block, so a failing assertion does not leave it behind.
 */
using System;
using System.IO;
using System.Linq;
using MapPlayCommonDefine;
using UnityEngine;
using Xunit;

public class SceneEventDataTests {
	/// <summary>
	/// Each call instantiates a new copy of the harbor prefab, so the edited map and the reloaded
	/// copy never share a component.
	/// </summary>
	static SceneEventData Map() {
		return UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Map/Harbor")).GetComponent<SceneEventData>();
	}

	/// <summary>
	/// The harbor's events in the map, edited as a level designer does (an elite, a rare treasure, a story trigger, a
	/// rolling block, a marsh, a trigger with a battle, a camera move, a tile change, an exit and a guide), saved as a
	/// stage's event file: a fresh map that loads the file has the same events, and saves the same file.
	/// </summary>
	[Fact]
	public void SavedLevelEventsLoadBackTheSame() {
		using (new Play()) {
			// The "N" format gives 32 hex digits without dashes, so each run writes and loads its
			// own file name.
			var name = "Saved" + Guid.NewGuid().ToString("N");
			var map = Map();
			// Starting from the harbor's own events means the saved file holds these along with
			// the added ones.
			map.LoadSceneEventData(Resources.Load<TextAsset>("MapEvent/Harbor"));
			map.SetEliteEnemySpawn(3, 2);
			map.eliteEnemySpawn.index = 1;
			map.SetTreasureSpawn(2, 2);
			map.treasureSpawn.Kind = TreasureKind.Rare;
			map.treasureSpawn.Weight = 5;
			map.storyTriggers.Add(new StoryTrigger(0, 1) { StoryID = 100101 });
			map.SetRollingBlock(1, 0);
			map.rollingBlock.rollingRoads.Add(new RollingRoad { start = eMAP_DIR_DEFINE.MD_LEFT, end = eMAP_DIR_DEFINE.MD_UP });
			map.SetMarsh(2, 0);
			map.SetTriggerEvent(3, 2);
			var battle = new NpcEvent(NpcEventKind.Battle);
			battle.eventEnemys.Add(new EventEnemy { ID = 2016003, quantity = 2 });
			var camera = new NpcEvent(NpcEventKind.MoveCamera);
			camera.moveCamera.block = new Vector2(3, 2);
			camera.moveCamera.time = 1.5f;
			var tile = new NpcEvent(NpcEventKind.ReplaceTile);
			tile.replaceTiles.Add(new ReplaceTile { type = ReplaceTileType.Remove, tile = new Vector2(2, 1), layer = 1, tileID = 7 });
			var exit = new NpcEvent(NpcEventKind.ExitTrigger);
			exit.exitTriggers.Add(new ExitTrigger { block = new Vector2(3, 2), right = true, down = true });
			var guide = new NpcEvent(NpcEventKind.Guide);
			guide.guideEvent.Kind = GuideEventDataKind.Slide;
			guide.guideEvent.SlideToDir = eMAP_DIR_DEFINE.MD_RIGHT;
			guide.guideEvent.TalkID = 1604;
			map.triggerEvent.npcEvents = new NpcEvent[] { battle, camera, tile, exit, guide }.ToList();
			// The file goes under the output folder's Resources/MapEvent, the same folder and name
			// (without the extension) that the loads below pass to Resources.Load.
			var file = map.fileName = Path.Combine(AppContext.BaseDirectory, "Resources", "MapEvent", name + ".json");
			try {
				map.SaveSceneEventData();
				var copy = Map();
				copy.LoadSceneEventData(Resources.Load<TextAsset>("MapEvent/" + name));

				// Blocks are compared only as tuples of row, column, exit data and transport, so
				// other block fields are not part of this check.
				Assert.Equal(map.GetBlocks().Select(b => (b.row, b.col, b.exitData, b.transport)), copy.GetBlocks().Select(b => (b.row, b.col, b.exitData, b.transport)));
				// Each check reads the last entry of the loaded list, since the harbor file may
				// already supply earlier entries.
				Assert.Equal((new Vector2(3, 2), 1), (copy.eliteEnemySpawns.Last().position, copy.eliteEnemySpawns.Last().index));
				Assert.Equal((new Vector2(2, 2), TreasureKind.Rare, 5), (copy.treasureSpawns.Last().position, copy.treasureSpawns.Last().Kind, copy.treasureSpawns.Last().Weight));
				Assert.Equal((new Vector2(0, 1), 100101), (copy.storyTriggers.Last().block, copy.storyTriggers.Last().StoryID));
				var road = copy.rollingBlocks.Last().rollingRoads.Single();
				Assert.Equal((eMAP_DIR_DEFINE.MD_LEFT, eMAP_DIR_DEFINE.MD_UP), (road.start, road.end));
				Assert.Equal(new Vector2(2, 0), copy.marshs.Last());
				// The events are indexed in the order the npcEvents list was built: battle,
				// camera, tile change, exit, guide.
				var events = copy.triggerSpawns.Last().npcEvents;
				Assert.Equal((2016003, 2), (events[0].eventEnemys[0].ID, events[0].eventEnemys[0].quantity));
				Assert.Equal((new Vector2(3, 2), 1.5f), (events[1].moveCamera.block, events[1].moveCamera.time));
				var t = events[2].replaceTiles[0];
				Assert.Equal((ReplaceTileType.Remove, new Vector2(2, 1), 1, 7), (t.type, t.tile, t.layer, t.tileID));
				var e = events[3].exitTriggers[0];
				// Only right and down were set, so up and left must load as false.
				Assert.Equal((false, true, true, false), (e.up, e.right, e.down, e.left));
				Assert.Equal((GuideEventDataKind.Slide, eMAP_DIR_DEFINE.MD_RIGHT, 1604), (events[4].guideEvent.Kind, events[4].guideEvent.SlideToDir, events[4].guideEvent.TalkID));

				// Saving the loaded copy over the same path must give identical text, showing that
				// loading keeps everything that saving writes.
				var saved = File.ReadAllText(file);
				copy.fileName = file;
				copy.SaveSceneEventData();
				Assert.Equal(saved, File.ReadAllText(file));
				// Reloading after Clear must give exactly one elite spawn.
				copy.Clear();
				copy.LoadSceneEventData(Resources.Load<TextAsset>("MapEvent/" + name));
				Assert.Single(copy.eliteEnemySpawns);
				// Any error logged through the engine host during the whole round trip fails the
				// test.
				Assert.Empty(EngineHost.Errors);
			} finally {
				File.Delete(file);
			}
		}
	}
}
