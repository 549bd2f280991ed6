// An example that does the level editor's part (the engine's editor hosts SceneEventData and its inspector calls these
// methods): `LevelData MAP ELITE TREASURE STORY STORY_ID OUTFILE` boots the engine stand-in, instantiates the map
// Resources/Map/MAP, loads its event file Resources/MapEvent/MAP, places an elite spawn, a treasure and a story trigger
// (playing story STORY_ID) on the cells given as X,Y (the block's row and column), saves to OUTFILE and prints its path.
using System;
using UnityEngine;

static class Program {
	static int Main(string[] args) {
		if (args.Length != 6) {
			Console.WriteLine("usage: LevelData MAP ELITE TREASURE STORY STORY_ID OUTFILE   (a cell is X,Y; e.g. Harbor 3,2 2,2 0,1 100101 Harbor.json)");
			return 1;
		}
		EngineHost.Boot();
		var map = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Map/" + args[0])).GetComponent<SceneEventData>();
		map.LoadSceneEventData(Resources.Load<TextAsset>("MapEvent/" + args[0]));
		int[] elite = Cell(args[1]), treasure = Cell(args[2]), story = Cell(args[3]);
		map.SetEliteEnemySpawn(elite[0], elite[1]);
		map.SetTreasureSpawn(treasure[0], treasure[1]);
		map.SetStoryTrigger(story[0], story[1]);
		map.storyTriggers.Add(new StoryTrigger((int)map.storyBlock.x, (int)map.storyBlock.y) { StoryID = int.Parse(args[4]) });
		map.fileName = args[5];
		map.SaveSceneEventData();
		Console.WriteLine(map.fileName);
		return 0;
	}

	static int[] Cell(string xy) { return Array.ConvertAll(xy.Split(','), int.Parse); }
}
