/*
 * Holds the event layout of one map scene for editing: spawn, trigger, rolling-block and marsh
 * lists keyed by grid cell, plus one selected item per kind that the Set methods pick and the
 * Delete methods remove. LoadSceneEventData parses a JSON TextAsset into those lists and into the
 * child MapBlock components, and SaveSceneEventData writes the same keys back to fileName, so the
 * two must change together. The Set methods either toggle a cell (remove if present, add if
 * absent) or select the entry at that cell, creating one when none exists. Clear empties the lists
 * and resets the child blocks.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using MiniJSON;


/// <summary>
/// Sits on the map's root object; the MapBlock components under it are the blocks that the file's
/// Blocks section describes.
/// </summary>
public class SceneEventData : MonoBehaviour {

	// ---------------------------------------------------------------------
	// Data
	// ---------------------------------------------------------------------
	public TextAsset textAsset;
	public string fileName;
	public EditMode editMode;
	public int select;
	public int npcFunc;
	public int triggerEventFunc;
	/// <summary>
	/// Selected elite spawn from SetEliteEnemySpawn; DeletEliteEnemySpawn removes the list entry at
	/// its cell and nulls it.
	/// </summary>
	public EnemySpawn eliteEnemySpawn;
	/// <summary>
	/// Selected treasure from SetTreasureSpawn, removed by DeleteTreasureSpawn.
	/// </summary>
	public TreasureSpawn treasureSpawn;
	/// <summary>
	/// Selected entry of triggerSpawns, set by SetTriggerEvent and removed by DeleteTriggerEvent().
	/// </summary>
	public NpcSpawn triggerEvent;
	/// <summary>
	/// Selected rolling block from SetRollingBlock; DeleteRollingRoad edits its roads.
	/// </summary>
	public RollingBlock rollingBlock;
	/// <summary>
	/// Selected NPC from SetNpc; DeleteNPC, EventUp and EventDown act on it.
	/// </summary>
	public NpcSpawn npcSpawn;
	public IList<EnemySpawn> enemySpawns = new List<EnemySpawn>();
	public IList<EnemySpawn> bossSpawns = new List<EnemySpawn>();
	public IList<NpcSpawn> npcSpawns = new List<NpcSpawn>();
	public IList<EnemySpawn> eliteEnemySpawns = new List<EnemySpawn>();
	public IList<TreasureSpawn> treasureSpawns = new List<TreasureSpawn>();
	public IList<StoryTrigger> storyTriggers = new List<StoryTrigger>();
	public IList<NpcSpawn> triggerSpawns = new List<NpcSpawn>();
	public IList<RollingBlock> rollingBlocks = new List<RollingBlock>();
	public IList<Vector2> marshs = new List<Vector2>();
	

	/// <summary>
	/// Cell last picked by SetStoryTrigger; it is only stored here, not added to storyTriggers and
	/// not saved.
	/// </summary>
	public Vector2 storyBlock = Vector2.zero;
	
	/// <summary>
	/// Last marsh cell added by SetMarsh, set back to zero when a cell is toggled off or on Clear.
	/// </summary>
	public Vector2 marsh = Vector2.zero;

    public SceneEventData()
    {

    }
 
    /// <summary>
    /// Toggles an enemy spawn at (x, y): a spawn on that cell is removed and the method returns,
    /// otherwise a new one is appended. Calling it twice on (3, 4) leaves the same set of cells.
    /// </summary>
    public void SetEnemySpawn ( int x, int y ) {
		for ( int i = 0; i < enemySpawns.Count; i++ ) {
			if ( x == enemySpawns[i].position.x && y == enemySpawns[i].position.y){
				enemySpawns.RemoveAt(i);
				return;
			}
		}
		enemySpawns.Add( new EnemySpawn(x, y) );
    }

	/// <summary>
	/// Same toggle as SetEnemySpawn, applied to the boss list.
	/// </summary>
	public void SetBossSpawn ( int x, int y ) {
		for ( int i = 0; i < bossSpawns.Count; i++ ) {
			if ( x == bossSpawns[i].position.x &&  y == bossSpawns[i].position.y)
			{
				bossSpawns.RemoveAt(i);
				return;
			}
		}
		bossSpawns.Add( new EnemySpawn(x, y) );
    }

    /// <summary>
    /// Selects instead of toggling: a spawn already on the cell becomes eliteEnemySpawn, otherwise
    /// a new one is created, appended and selected, so this method never adds a second entry for a
    /// cell.
    /// </summary>
    public void SetEliteEnemySpawn ( int x, int y ) {
		for ( int i = 0; i < eliteEnemySpawns.Count; i++ ) {
			if ( x == eliteEnemySpawns[i].position.x &&  y == eliteEnemySpawns[i].position.y) {
				eliteEnemySpawn = eliteEnemySpawns[i];
				return;
			}
		}
		eliteEnemySpawn = new EnemySpawn(x, y);
		eliteEnemySpawns.Add( eliteEnemySpawn );
    }

	public void DeletEliteEnemySpawn (){

	    if(eliteEnemySpawn == null)
	        return;

		// Matches by cell, not by reference, so the first entry on the selected cell is removed;
		// if none matches, the selection stays set.
		for ( int i = 0; i < eliteEnemySpawns.Count; i++ ) {
			if (eliteEnemySpawns[i].position.x == eliteEnemySpawn.position.x &&  eliteEnemySpawns[i].position.y ==eliteEnemySpawn.position.y) {
				eliteEnemySpawns.RemoveAt(i);
				eliteEnemySpawn = null;
				return;
			}
		}
    }

    /// <summary>
    /// Select-or-create, like SetEliteEnemySpawn, for treasures.
    /// </summary>
    public void SetTreasureSpawn ( int x, int y ) {
		for ( int i = 0; i < treasureSpawns.Count; i++ ) {
			if ( x == treasureSpawns[i].position.x && y == treasureSpawns[i].position.y) {
				treasureSpawn = treasureSpawns[i];
				return;
			}
		}
		treasureSpawn = new TreasureSpawn(x, y);
		treasureSpawns.Add( treasureSpawn );
    }
	
	public void DeleteTreasureSpawn(){
		if(treasureSpawn != null){
			for ( int i = 0; i < treasureSpawns.Count; i++ ) {
				// Matched by cell; the selection is cleared only when an entry was found and
				// removed.
				if (treasureSpawns[i].position.x == treasureSpawn.position.x && treasureSpawns[i].position.y == treasureSpawn.position.y) {
					treasureSpawns.RemoveAt(i);
					treasureSpawn = null;
					return;
				}
			}
		}
	}

    public void SetStoryTrigger ( int x, int y ) {
		storyBlock = new Vector2(x, y);
    }

	/// <summary>
	/// Indexes outside 0..Count-1 are ignored instead of throwing; with an empty list every index
	/// is ignored.
	/// </summary>
	public void DeleteStoryTrigger(int index){
		if(storyTriggers.Count > 0 && index >= 0 && index < storyTriggers.Count){
			storyTriggers.RemoveAt(index);
		}
	}
	
    /// <summary>
    /// Select-or-create on triggerSpawns, matching by position; a new NpcSpawn gets the cell as its
    /// position.
    /// </summary>
    public void SetTriggerEvent ( int x, int y ) {
		foreach (NpcSpawn ns in triggerSpawns) {
			if (x == ns.position.x && y == ns.position.y) {
				triggerEvent = ns;
				return;
			}
		}
		triggerEvent = new NpcSpawn();
		triggerEvent.position = new Vector2(x, y);
		triggerSpawns.Add(triggerEvent);
    }
	

	
	/// <summary>
	/// First drops every rolling block that has no roads, so blocks made by earlier calls but never
	/// given a road do not remain, then selects the block on (x, y) or creates one.
	/// </summary>
	public void SetRollingBlock(int x, int y){
		for(int i = 0; i < rollingBlocks.Count; i ++){
			if(rollingBlocks[i].rollingRoads.Count == 0){
				rollingBlocks.RemoveAt(i);
				// Steps back after RemoveAt so the element shifted into slot i is checked: with
				// two empty blocks, i goes 0, -1, then 0 again and the second one is removed too.
				i--;
			}
		}
		foreach(RollingBlock rb in rollingBlocks){
			if(rb.block.x == x && rb.block.y == y){
				rollingBlock = rb;
				return;
			}
		}
		rollingBlock = new RollingBlock();
		rollingBlock.block = new Vector2(x, y);
		rollingBlocks.Add(rollingBlock);
	}
	
	/// <summary>
	/// Toggles a marsh cell using exact float equality, so only a cell with the same x and y is
	/// removed.
	/// </summary>
	public void SetMarsh(float x, float y){
		for(int i = 0; i < marshs.Count; i ++){
			if(marshs[i].x == x && marshs[i].y == y){
				marshs.RemoveAt(i);
				// A removed cell leaves no marsh selected, shown as zero.
				marsh= Vector2.zero;
				return;
			}
		}
		marsh = new Vector2(x, y);
		marshs.Add(marsh);
	}
	
	/// <summary>
	/// Needs rollingBlock set and index within 0..Count-1; only emptiness of the road list is
	/// checked here.
	/// </summary>
	public void DeleteRollingRoad(int index){
		if(rollingBlock.rollingRoads.Count > 0)
			rollingBlock.rollingRoads.RemoveAt(index);
	}
	
    /// <summary>
    /// Select-or-create on npcSpawns by position.
    /// </summary>
    public void SetNpc ( int x, int y ) {
		foreach (NpcSpawn ns in npcSpawns) {
			if (x == ns.position.x && y == ns.position.y) {
				npcSpawn = ns;
				return;
			}
		}
		npcSpawn = new NpcSpawn();
		npcSpawn.position = new Vector2(x, y);
		npcSpawns.Add(npcSpawn);
    }

    public void ChangeNpcPosition ( int x, int y ) {

    }
    public void ChangeTriggerEventPosition ( int x, int y ) {

    }

	/// <summary>
	/// Removes the selected NPC by reference; if it is not in the list nothing is removed, and the
	/// selection is cleared either way.
	/// </summary>
	public void DeleteNPC () {
		if (npcSpawns != null) {
			npcSpawns.Remove(npcSpawn);
			npcSpawn = null;
		}
    }

	public void DeleteTriggerEvent() {
		if (triggerSpawns != null && triggerEvent != null) {
			for (int i = 0; i < triggerSpawns.Count; i++) {
				// Matched by cell, so the first trigger on the selected cell is removed.
				if (triggerEvent.position.x == triggerSpawns[i].position.x &&  triggerEvent.position.y == triggerSpawns[i].position.y) {
					triggerSpawns.RemoveAt(i);
					triggerEvent = null;
					return;
				}
			}
		}
    }

    /// <summary>
    /// Each section below appends to the lists' current contents.
    /// </summary>
    public void LoadSceneEventData(TextAsset t) {
        IDictionary p = null;
		IList elements = null;

        // Unity's bool conversion treats a null or destroyed asset as false, which skips the whole
        // load.
        if (t) {
            //Read file to string 
            string _txtString = Util.toUtf8String(t.bytes);
            
            //Read Root and deserialize
            p = Json.Deserialize(_txtString) as IDictionary;
            elements = p["Blocks"] as IList;
			
			MapBlock[] blocks = this.gameObject.GetComponentsInChildren<MapBlock>();
			
			foreach(var block in blocks){
				if(block){
					int row = block.row;
					int col = block.col;
					
					// For each child block, scans all entries; the break keeps the first entry
					// whose Row and Col match, and blocks with no entry are left untouched.
					foreach (IDictionary element in elements) {
						int r = Convert.ToInt32(element["Row"]);
						int c = Convert.ToInt32(element["Col"]);
						
						if(row == r && col == c){
							block.exitData = Convert.ToInt32(element["Exit"]);
							// The transport kind decides which extra keys are read: TransX and
							// TransY for Transport, TransMap and TransEventData for TransToMap,
							// none otherwise.
							block.transport = (TransportType)Convert.ToInt32(element["Transport"]);
							
							if(block.transport == TransportType.Transport){
								block.trasnToBlock = new Vector2(Convert.ToInt32(element["TransX"]), Convert.ToInt32(element["TransY"]));
							}else if(block.transport == TransportType.TransToMap){
								block.transMap = Convert.ToString(element["TransMap"]);
								block.eventData = Convert.ToString(element["TransEventData"]);
							}
							
							break;
						}
					}
				}
			}
			
			//Load Enemy Spawns
			elements = p["EnemySpawns"] as IList;
			// Each section is optional: a missing key or non-list value gives null and the section
			// is skipped.
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);
					
					enemySpawns.Add(new EnemySpawn(x, y));
				}
			}

			//Load Boss Spawns
			elements = p["BossSpawns"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);

					bossSpawns.Add(new EnemySpawn(x, y));
				}
			}

			//Load Elite Enemy Spawns
			elements = p["EliteEnemySpawns"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);
					// Index is kept only for elite spawns; plain and boss spawns store just the
					// cell.
					int index = Convert.ToInt32(element["Index"]);

					EnemySpawn enemySpawn = new EnemySpawn(x, y);
					enemySpawn.index = index;
					eliteEnemySpawns.Add(enemySpawn);
				}
			}

			//Load TreasureSpawns
			elements = p["TreasureSpawns"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);

					TreasureSpawn treasureSpawn = new TreasureSpawn(x, y);
					
					// Kind and Weight are set only when the entry carries a non-null Rare;
					// otherwise they keep TreasureSpawn's own values.
					if(element["Rare"] != null){
						treasureSpawn.Kind = (TreasureKind)Convert.ToInt32(element["Rare"]);
						treasureSpawn.Weight = Convert.ToInt32(element["Weight"]);
					}
					
					treasureSpawns.Add(treasureSpawn);
				}
			}
			
			//Load NpcEventSpawns
			elements = p["NpcEventSpawns"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);
					NpcSpawn npcSpawn = new NpcSpawn();
					npcSpawn.position.x = x;
					npcSpawn.position.y = y;
					// Added before its events are parsed; the events below go into the same
					// object.
					npcSpawns.Add(npcSpawn);
					IList events = element["NpcEvents"] as IList;
					
					if(events != null){
						// Repeat is read only when an NpcEvents list is present.
						npcSpawn.repeatEvent = Convert.ToBoolean(element["Repeat"]);
						
						for(int j = 0; j < events.Count ; j ++){
							var events_ = events[j] as IDictionary;
							if(events_ != null){
								var kind = (NpcEventKind)Convert.ToInt32(events_["EventType"]);
								var e = new NpcEvent(kind);
								// Kinds without a case here keep the values NpcEvent's constructor
								// gives them.
								switch(e.EventKind){
								case NpcEventKind.Talk:
									e.talkID = Convert.ToInt32(events_["TalkID"]);
									break;
								case NpcEventKind.ExitTrigger:
									var triggers = events_["ExitTriggers"] as IList;
									for(int k = 0; k < triggers.Count; k ++){
										var trigger = triggers[k] as IDictionary;
											
										if(trigger != null){
											var exitTrigger = new ExitTrigger();
											exitTrigger.block.x = Convert.ToInt32(trigger["X"]);
											exitTrigger.block.y = Convert.ToInt32(trigger["Y"]);
											
											var exit = Convert.ToInt32(trigger["Exit"]);
											// Exit is a bit set, 1 up, 2 right, 4 down, 8 left;
											// Exit 5 sets up and down only.
											exitTrigger.up = (exit & 1) == 1;
											exitTrigger.down = (exit & 4) == 4;
											exitTrigger.left = (exit & 8) == 8;
											exitTrigger.right = (exit & 2) == 2;
											
											e.exitTriggers.Add(exitTrigger);
										}
									}
									break;
								case NpcEventKind.GetItem:
									// Uses the spawn's own cell, not a value stored with the
									// event.
									e.getItem.x = x;
									e.getItem.y = y;
									break;
								case NpcEventKind.Battle:
									var enemys = events_["EventEnemys"] as IList;
									for(int k = 0; k < enemys.Count; k ++){
										var e_ = enemys[k] as IDictionary;
										if(e_ != null){
											var enemy = new EventEnemy();
											enemy.ID = Convert.ToInt32(e_["ID"]);
											enemy.quantity = Convert.ToInt32(e_["Quantity"]);
											e.eventEnemys.Add(enemy);
										}
									}
									break;
								case NpcEventKind.MoveCamera:
									var mc = events_["MoveCamera"] as IDictionary;
									if(mc != null){
										e.moveCamera.block.x = Convert.ToInt32(mc["X"]);
										e.moveCamera.block.y = Convert.ToInt32(mc["Y"]);
										// The sound name is read only if this new event's
										// moveCamera already holds a sound; an empty name then
										// sets it to null, otherwise the cached sound of that name
										// is used.
										if(e.moveCamera.sound){
											var soundName = mc["Sound"].ToString();
											e.moveCamera.sound = string.IsNullOrEmpty(soundName) ? null : AssetLoader.getCachedSound(soundName);
										}
										// Time is parsed from its text form into a float.
										e.moveCamera.time = float.Parse(mc["Time"].ToString());
									}
									break;
								case NpcEventKind.ReplaceTile:
									var tiles = events_["ReplaceTiles"] as IList;
									for(int k = 0; k < tiles.Count; k ++){
										var tile_ = tiles[k] as IDictionary;
										if(tile_ != null){
											var tile = new ReplaceTile();
											tile.type = (ReplaceTileType)Convert.ToInt32(tile_["ReplaceTileType"]);
											tile.tile.x = Convert.ToInt32(tile_["X"]);
											tile.tile.y = Convert.ToInt32(tile_["Y"]);
											tile.layer = Convert.ToInt32(tile_["Layer"]);
											tile.tileID = Convert.ToInt32(tile_["TileID"]);
											e.replaceTiles.Add(tile);
										}
									}
									break;
								}
								
								npcSpawn.npcEvents.Add(e);
							}
						}
					}
				}
			}
				
			// 剧情触发点
			elements = p["StoryTriggers"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);
					// Each story trigger keeps its cell and the StoryID that SaveSceneEventData
					// writes back.
					var storyTrigger = new StoryTrigger(x, y);
					storyTrigger.StoryID = Convert.ToInt32(element["StoryID"]);
					storyTriggers.Add(storyTrigger);
				}
			}
				
			//Load TriggerEvents
			elements = p["TriggerEvents"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					int x = Convert.ToInt32(element["X"]);
					int y = Convert.ToInt32(element["Y"]);
					// Trigger events share the NPC entry shape; this switch adds a Guide case and
					// has no GetItem case.
					NpcSpawn npcSpawn = new NpcSpawn();
					npcSpawn.position.x = x;
					npcSpawn.position.y = y;
					triggerSpawns.Add(npcSpawn);
					IList events = element["NpcEvents"] as IList;

					if(events != null){
						npcSpawn.repeatEvent = Convert.ToBoolean(element["Repeat"]);

						for(int j = 0; j < events.Count ; j ++){
							var events_ = events[j] as IDictionary;
							if(events_ != null){
								var kind = (NpcEventKind)Convert.ToInt32(events_["EventType"]);
								var e = new NpcEvent(kind);
								switch(e.EventKind){
								case NpcEventKind.Talk:
									e.talkID = Convert.ToInt32(events_["TalkID"]);
									break;
								case NpcEventKind.ExitTrigger:
									var triggers = events_["ExitTriggers"] as IList;
									for(int k = 0; k < triggers.Count; k ++){
										var trigger = triggers[k] as IDictionary;
											
										if(trigger != null){
											var exitTrigger = new ExitTrigger();
											exitTrigger.block.x = Convert.ToInt32(trigger["X"]);
											exitTrigger.block.y = Convert.ToInt32(trigger["Y"]);
											
											var exit = Convert.ToInt32(trigger["Exit"]);
											exitTrigger.up = (exit & 1) == 1;
											exitTrigger.down = (exit & 4) == 4;
											exitTrigger.left = (exit & 8) == 8;
											exitTrigger.right = (exit & 2) == 2;
											
											e.exitTriggers.Add(exitTrigger);
										}
									}
									break;
								case NpcEventKind.Battle:
									var enemys = events_["EventEnemys"] as IList;
									for(int k = 0; k < enemys.Count; k ++){
										var e_ = enemys[k] as IDictionary;
										if(e_ != null){
											var enemy = new EventEnemy();
											enemy.ID = Convert.ToInt32(e_["ID"]);
											enemy.quantity = Convert.ToInt32(e_["Quantity"]);
											e.eventEnemys.Add(enemy);
										}
									}
									break;
								case NpcEventKind.MoveCamera:
									var mc = events_["MoveCamera"] as IDictionary;
									if(mc != null){
										e.moveCamera.block.x = Convert.ToInt32(mc["X"]);
										e.moveCamera.block.y = Convert.ToInt32(mc["Y"]);
										if(e.moveCamera.sound){
											var soundName = mc["Sound"].ToString();
											e.moveCamera.sound = string.IsNullOrEmpty(soundName) ? null : AssetLoader.getCachedSound(soundName);
										}
										e.moveCamera.time = float.Parse(mc["Time"].ToString());
									}
									break;
								case NpcEventKind.ReplaceTile:
									var tiles = events_["ReplaceTiles"] as IList;
									for(int k = 0; k < tiles.Count; k ++){
										var tile_ = tiles[k] as IDictionary;
										if(tile_ != null){
											var tile = new ReplaceTile();
											tile.type = (ReplaceTileType)Convert.ToInt32(tile_["ReplaceTileType"]);
											tile.tile.x = Convert.ToInt32(tile_["X"]);
											tile.tile.y = Convert.ToInt32(tile_["Y"]);
											tile.layer = Convert.ToInt32(tile_["Layer"]);
											tile.tileID = Convert.ToInt32(tile_["TileID"]);
											e.replaceTiles.Add(tile);
										}
									}
									break;
								case NpcEventKind.Guide:
									// AfterBattle is stored in Battle, which EventData writes back
									// under the same AfterBattle key.
									e.guideEvent.Battle = Convert.ToBoolean(events_["AfterBattle"]);
									e.guideEvent.Icon = Convert.ToInt32(events_["Icon"]);
									e.guideEvent.TalkID = Convert.ToInt32(events_["TalkID"]);
									e.guideEvent.Kind = (GuideEventDataKind)Convert.ToInt32(events_["Kind"]);
									// 如果是点击游戏画面，需要设置类型和位置信息
									switch(e.guideEvent.Kind)
									{
									// Click points are read as doubles then narrowed to float, so
									// fractional positions survive, unlike cells read with
									// ToInt32.
									case GuideEventDataKind.ClickTarget:
										e.guideEvent.ClickKind = (GuideClickKind)Convert.ToInt32(events_["ClickKind"]);
										e.guideEvent.Point.x = (float)Convert.ToDouble(events_["X"]);
										e.guideEvent.Point.y = (float)Convert.ToDouble(events_["Y"]);
										break;
									case GuideEventDataKind.Slide:
										// A slide only needs its direction.
										e.guideEvent.SlideToDir = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(events_["SlideToDir"]);
										break;
									}
									break;
								}
								
								npcSpawn.npcEvents.Add(e);
							}
						}
					}
				}
			}

			//滚动砖
			elements = p["RollingBlocks"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					if(element != null){
						var r = new RollingBlock();
						r.block.x = Convert.ToInt32(element["X"]);
						r.block.y = Convert.ToInt32(element["Y"]);
						rollingBlocks.Add(r);
						var rs = element["RollingRoad"] as IList;
						if(rs != null){
							for(int j = 0; j < rs.Count; j ++){
								var _r = rs[j] as IDictionary;
								var road = new RollingRoad();
								// Start and End are direction values from eMAP_DIR_DEFINE, stored
								// as ints in the file.
								road.start = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(_r["Start"]);
								road.end = (MapPlayCommonDefine.eMAP_DIR_DEFINE)Convert.ToInt32(_r["End"]);
								r.rollingRoads.Add(road);
							}
						}
					}
				}
			}
			
			//Load Marsh
			elements = p["Marsh"] as IList;
			if (elements != null && elements.Count > 0) {
				for (int i = 0; i < elements.Count; ++i) {
					IDictionary element = elements[i] as IDictionary;
					if(element != null){
						Vector2 r = Vector2.zero;
						// Marsh cells are read as doubles, though SaveSceneEventData writes them
						// as ints.
						r.x = (float)Convert.ToDouble(element["X"]);
						r.y = (float)Convert.ToDouble(element["Y"]);
						marshs.Add(r);
					}
				}
			}
		}
    }

    /// <summary>
    /// Writes to fileName the JSON that LoadSceneEventData reads: the blocks' exits and transports, then every spawn,
    /// trigger, rolling block and marsh cell with its events.
    /// </summary>
    public void SaveSceneEventData() {
		var blocks = new List<object>();
		foreach (MapBlock block in GetBlocks()) {
			// Row, Col, Exit and Transport are always written; the transport extras follow the
			// same split as the load path.
			var b = new Dictionary<string, object> { { "Row", block.row }, { "Col", block.col }, { "Exit", block.exitData }, { "Transport", (int)block.transport } };
			if (block.transport == TransportType.Transport) {
				b["TransX"] = (int)block.trasnToBlock.x;
				b["TransY"] = (int)block.trasnToBlock.y;
			} else if (block.transport == TransportType.TransToMap) {
				b["TransMap"] = block.transMap;
				b["TransEventData"] = block.eventData;
			}
			blocks.Add(b);
		}
		var elites = new List<object>();
		foreach (EnemySpawn spawn in eliteEnemySpawns) {
			// Cell truncates the position to ints.
			var e = Cell(spawn.position);
			e["Index"] = spawn.index;
			elites.Add(e);
		}
		var treasures = new List<object>();
		foreach (TreasureSpawn spawn in treasureSpawns) {
			var t = Cell(spawn.position);
			// Rare and Weight are always written, so reloading always takes the branch that sets
			// Kind and Weight.
			t["Rare"] = (int)spawn.Kind;
			t["Weight"] = spawn.Weight;
			treasures.Add(t);
		}
		var stories = new List<object>();
		foreach (StoryTrigger trigger in storyTriggers) {
			var t = Cell(trigger.block);
			t["StoryID"] = trigger.StoryID;
			stories.Add(t);
		}
		var rollings = new List<object>();
		foreach (RollingBlock rb in rollingBlocks) {
			var roads = new List<object>();
			foreach (RollingRoad road in rb.rollingRoads)
				roads.Add(new Dictionary<string, object> { { "Start", (int)road.start }, { "End", (int)road.end } });
			var r = Cell(rb.block);
			r["RollingRoad"] = roads;
			rollings.Add(r);
		}
		var marshCells = new List<object>();
		// Cell truncates, so a marsh at (2.7, 1.2) is saved as (2, 1) and reloads as (2, 1).
		foreach (Vector2 m in marshs)
			marshCells.Add(Cell(m));
		// Key names must match the ones LoadSceneEventData reads or that section is skipped on
		// load.
		var data = new Dictionary<string, object> {
			{ "Blocks", blocks }, { "EnemySpawns", Cells(enemySpawns) }, { "BossSpawns", Cells(bossSpawns) }, { "EliteEnemySpawns", elites },
			{ "TreasureSpawns", treasures }, { "NpcEventSpawns", Spawns(npcSpawns) }, { "StoryTriggers", stories },
			{ "TriggerEvents", Spawns(triggerSpawns) }, { "RollingBlocks", rollings }, { "Marsh", marshCells },
		};
		// Replaces any existing file; a relative fileName resolves against the process working
		// directory.
		System.IO.File.WriteAllText(fileName, Json.Serialize(data));
    }

	/// <summary>
	/// The int casts truncate toward zero: 3.9 gives 3 and -1.5 gives -1.
	/// </summary>
	static Dictionary<string, object> Cell(Vector2 cell) {
		return new Dictionary<string, object> { { "X", (int)cell.x }, { "Y", (int)cell.y } };
	}

	/// <summary>
	/// Writes only the cell, so an index on these spawns is not saved.
	/// </summary>
	static List<object> Cells(IList<EnemySpawn> spawns) {
		var list = new List<object>();
		foreach (EnemySpawn spawn in spawns)
			list.Add(Cell(spawn.position));
		return list;
	}

	/// <summary>
	/// NPC and trigger spawns share this shape: cell, Repeat and the NpcEvents list.
	/// </summary>
	static List<object> Spawns(IList<NpcSpawn> spawns) {
		var list = new List<object>();
		foreach (NpcSpawn spawn in spawns) {
			var events = new List<object>();
			foreach (NpcEvent e in spawn.npcEvents)
				events.Add(EventData(e));
			var s = Cell(spawn.position);
			s["Repeat"] = spawn.repeatEvent;
			s["NpcEvents"] = events;
			list.Add(s);
		}
		return list;
	}

	/// <summary>
	/// Mirrors the load switch; kinds with no case, such as GetItem, write only EventType, and the
	/// load rebuilds GetItem from the spawn's cell.
	/// </summary>
	static Dictionary<string, object> EventData(NpcEvent e) {
		var d = new Dictionary<string, object> { { "EventType", (int)e.EventKind } };
		switch (e.EventKind) {
		case NpcEventKind.Talk:
			d["TalkID"] = e.talkID;
			break;
		case NpcEventKind.ExitTrigger:
			var triggers = new List<object>();
			foreach (ExitTrigger trigger in e.exitTriggers) {
				var t = Cell(trigger.block);
				// Up and left give 1 + 8 = 9, which the load masks split back into the same four
				// flags.
				t["Exit"] = (trigger.up ? 1 : 0) + (trigger.right ? 2 : 0) + (trigger.down ? 4 : 0) + (trigger.left ? 8 : 0);
				triggers.Add(t);
			}
			d["ExitTriggers"] = triggers;
			break;
		case NpcEventKind.Battle:
			var enemys = new List<object>();
			foreach (EventEnemy enemy in e.eventEnemys)
				enemys.Add(new Dictionary<string, object> { { "ID", enemy.ID }, { "Quantity", enemy.quantity } });
			d["EventEnemys"] = enemys;
			break;
		case NpcEventKind.MoveCamera:
			var camera = Cell(e.moveCamera.block);
			// An absent sound is written as an empty name, which the load turns back into null.
			camera["Sound"] = e.moveCamera.sound ? e.moveCamera.sound.name : string.Empty;
			camera["Time"] = e.moveCamera.time;
			d["MoveCamera"] = camera;
			break;
		case NpcEventKind.ReplaceTile:
			var tiles = new List<object>();
			foreach (ReplaceTile tile in e.replaceTiles) {
				var t = Cell(tile.tile);
				t["ReplaceTileType"] = (int)tile.type;
				t["Layer"] = tile.layer;
				t["TileID"] = tile.tileID;
				tiles.Add(t);
			}
			d["ReplaceTiles"] = tiles;
			break;
		case NpcEventKind.Guide:
			GuideEventData guide = e.guideEvent;
			d["AfterBattle"] = guide.Battle;
			d["Icon"] = guide.Icon;
			d["TalkID"] = guide.TalkID;
			d["Kind"] = (int)guide.Kind;
			if (guide.Kind == GuideEventDataKind.ClickTarget) {
				d["ClickKind"] = (int)guide.ClickKind;
				// Click points are written as floats, not truncated like Cell coordinates.
				d["X"] = guide.Point.x;
				d["Y"] = guide.Point.y;
			} else if (guide.Kind == GuideEventDataKind.Slide) {
				d["SlideToDir"] = (int)guide.SlideToDir;
			}
			break;
		}
		return d;
	}

    /// <summary>
    /// Resets the editor state and the child map blocks. The story-trigger selection and the
    /// blocks' exitData and eventData are left unchanged.
    /// </summary>
    public void Clear() {
        textAsset = null;
        fileName = string.Empty;

        enemySpawns.Clear();
		bossSpawns.Clear();
        npcSpawns.Clear();
		treasureSpawns.Clear();
		eliteEnemySpawns.Clear();
		eliteEnemySpawn = null;
		storyTriggers.Clear();
		triggerSpawns.Clear();
		npcSpawn = null;
		triggerEvent = null;
		rollingBlocks.Clear();
		treasureSpawn = null;
		marsh = Vector2.zero;
		marshs.Clear();

		// Transport links and the four exit flags are reset on every child block found.
		var blocks = this.gameObject.GetComponentsInChildren<MapBlock>();
		foreach(var b in blocks){
			if(b){
				b.transport = TransportType.None;
				b.transMap = string.Empty;
				b.trasnToBlock = Vector2.zero;
				b.up = false;
				b.down = false;
				b.left = false;
				b.right = false;
			}
		}
    }
	
	/// <summary>
	/// Compares by reference and removes the event only when spawn is one of npcSpawns.
	/// </summary>
	public void DeleteEvent(NpcSpawn spawn,  NpcEvent npcEvent){
		foreach(var npc in npcSpawns){
			if(spawn == npc){
				for(int i = 0; i < spawn.npcEvents.Count; i ++){
					if(spawn.npcEvents[i] == npcEvent){
						spawn.npcEvents.RemoveAt(i);
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Same as DeleteEvent, for spawns in triggerSpawns.
	/// </summary>
	public void DeleteTriggerEvent(NpcSpawn spawn,  NpcEvent npcEvent){
		foreach(var npc in triggerSpawns){
			if(spawn == npc){
				for(int i = 0; i < spawn.npcEvents.Count; i ++){
					if(spawn.npcEvents[i] == npcEvent){
						spawn.npcEvents.RemoveAt(i);
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Moves the event at index one place earlier in the selected npcSpawn; index 0 or out of range
	/// is ignored. With [A, B, C] and index 2 the list becomes [A, C, B].
	/// </summary>
	public void EventUp(NpcEvent npcEvent,  int index){
		if(index > 0 && index < npcSpawn.npcEvents.Count){
			var e = npcSpawn.npcEvents[index];
			npcSpawn.npcEvents.RemoveAt(index);
			npcSpawn.npcEvents.Insert(index-1, e);
		}
	}

	/// <summary>
	/// Moves the event at index one place later; the last index is ignored. With [A, B, C] and
	/// index 0 the list becomes [B, A, C].
	/// </summary>
	public void EventDown(NpcEvent npcEvent, int index){
		if(index >= 0 && index < npcSpawn.npcEvents.Count - 1){
			var e = npcSpawn.npcEvents[index];
			npcSpawn.npcEvents.RemoveAt(index);
			npcSpawn.npcEvents.Insert(index+1, e);
		}
	}
	
	/// <summary>
	/// Everything is matched by reference; returning right after Remove leaves the foreach before
	/// it advances over the changed list.
	/// </summary>
	public void DeleteTrigger(NpcSpawn spawn , NpcEvent npcEvent, ExitTrigger bExit){
		foreach(var npc in npcSpawns){
			if(npc == spawn){
				foreach(var e in spawn.npcEvents){
					if(e == npcEvent){
						foreach(var exit in e.exitTriggers){
							if(exit == bExit){
								e.exitTriggers.Remove(exit);
								return;
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Resets the event's item cell to zero when the spawn and event are found.
	/// </summary>
	public void DeleteItem(NpcSpawn spawn, NpcEvent npcEvent){
		foreach(var npc in npcSpawns){
			if(npc == spawn){
				foreach(var e in spawn.npcEvents){
					if(e == npcEvent){
						e.getItem = Vector2.zero;
						return;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// The inner loop reaches i == index only for 0 &lt;= index &lt; Count, so other indexes remove
	/// nothing.
	/// </summary>
	public void DeleteTile(NpcSpawn spawn, NpcEvent npcEvent, int index){
		foreach(var npc in npcSpawns){
			if(npc == spawn){
				foreach(var e in spawn.npcEvents){
					if(e == npcEvent){
						for(int i = 0; i < e.replaceTiles.Count; i ++){
							if(i == index){
								e.replaceTiles.RemoveAt(index);
								return;
							}
						}
					}
				}
			}
		}
	}
	
	/// <summary>
	/// 获取所有子节点的地图块
	/// </summary>
	/// <returns>All map blocks under this object.</returns>
	public MapBlock[] GetBlocks(){
		// Unity's default search includes this GameObject itself and skips inactive objects.
		return GetComponentsInChildren<MapBlock>();
	}
}
