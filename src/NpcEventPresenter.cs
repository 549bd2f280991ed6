/*
 * Runs map events for the exploration scene: scripted NPC event chains, tile-triggered chains,
 * stories, transports, rolling roads, treasures and encounters. The constructor subscribes to view
 * and guide events, builds triggers, treasures and marshes from the repository, and starts an
 * effect preload. A chain is loaded into npcEventData with one INpcEventType per entry.
 * ExecuteEvent advances EventIndex and runs that step, and the step's OnEnd calls ExecuteEvent
 * again until the index passes the end. CheckSceneEvent is the per-tile entry point: an optional
 * story, then transport, rolling road, the tile's trigger chain and an enemy check, in that order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NpcEventPresenter
{
    /// <summary>
    /// The index before the first step. ExecuteEvent increments before running, so a chain set to
    /// this value starts at step 0.
    /// </summary>
    private const int NoEvent = -1;

    /// <summary>
    /// Callbacks for the map owner: a transport on a block, an encounter at a row and column, and
    /// the exit direction of a rolling road.
    /// </summary>
    public System.Action<MapPlayCommonDefine.MapBlockData> OnTransport;
    public System.Action<int, int, MapPlayCommonDefine.MapBlockData> OnEnemy;
    public System.Action<MapPlayCommonDefine.eMAP_DIR_DEFINE> OnRollingRoad;

    INpcEventView mView;
    IGuideView guideView;
    INpcEventRepository repository;

    int npcEventID;
    NpcEventData npcEventData;
    IList<INpcEventType> npcEventTypes = new List<INpcEventType>();

    GameObject trigger;

    int mapRow;
    int mapCol;
    MapPlayCommonDefine.MapBlockData mapBlock;

    bool isBattle;
    /// <summary>
    /// Becomes false once the quest stage is cleared, so tile stories are skipped on replays.
    /// </summary>
    bool playStory = true;
	public bool canPlaySound = false;
	
    public NpcEventPresenter(INpcEventView view, IGuideView guideView, INpcEventRepository repository)
    {
        this.mView = view;
        this.mView.OnSceneEvent += ExecuteEvent;
        this.mView.OnNpcEventTrigger += triggerEvent;
		this.mView.OnOpenTreasure += OpenTreasure;
        this.guideView = guideView;
        this.guideView.OnSceneEvent += ExecuteEvent;
        this.repository = repository;

        isBattle = false;
        InitNpcEvent();
        InitTreasure();
        InitMarsh();
        playStory = !DataStore.player.HadClearedStage(MapPlayCommonDefine.StaticDatas.questStageData.ID);

        App.startCoroutine(loadEffect());
    }

    /// <summary>
    /// Preloads two map effects through a CallbackGroup. It steps the group's wait enumerator and
    /// yields each value, so this coroutine waits on the same steps. The loaded objects are not
    /// kept.
    /// </summary>
    static IEnumerator loadEffect()
    {
        CallbackGroup group = new CallbackGroup();
        group.add<string, GameObject>(AssetLoader.loadEffect, EffectManager.fX_Overstar_map_01Name, (GameObject obj) => obj);
        group.add<string, GameObject>(AssetLoader.loadEffect, EffectManager.fX_Overstar_map_02Name, (GameObject obj) => obj);
        IEnumerator wait = AssetLoader.waitGroupComplete(group);
        while (wait.MoveNext())
        {
            yield return wait.Current;
        }
    }

    /// <summary>
    /// A chain counts as finished when there is no data, no npcEvents, or the index has reached the
    /// number of built steps. For example, with 3 steps an index of 3 means ended.
    /// </summary>
    bool IsEventEnd()
    {
        if (npcEventData == null || npcEventData.npcEvents == null)
        {
            return true;
        }
        return npcEventData.EventIndex >= npcEventTypes.Count;
    }

    /// <summary>
    /// A stored chain that is non-repeating and whose index has reached its step count runs every
    /// step at once, without chaining through ExecuteEvent. Any other chain gets a trigger in the
    /// view, keyed by its ID.
    /// </summary>
    void InitNpcEvent()
    {
        IDictionary<int, NpcEventData> eventDatas = repository.GetNpcEventDatas();
        if (eventDatas != null)
        {
            foreach (var data in eventDatas)
            {
                if (!data.Value.repeat && data.Value.EventIndex >= data.Value.EventDatas.Count)
                {
                    for (int i = 0; i < data.Value.EventDatas.Count; i++)
                    {
                        INpcEventType npcEventType = NpcEventCreator.Create(data.Value.EventDatas[i]);
                        if (npcEventType != null)
                        {
                            npcEventType.Execute(mView, guideView, repository, this);
                        }
                    }
                }
                else
                {
                    mView.CreateNpcEventTrigger(data.Key, data.Value);
                }
            }
            mView.SetMessage(string.Empty, true);
        }
    }

    void InitTreasure()
    {
        mView.CreateTreasures(repository.GetTreasures());
    }

    void InitMarsh()
    {
        IList<Vector2> marshs = repository.GetMarshs();
        if (marshs.Count > 0)
        {
            for (int i = 0; i < marshs.Count; i++)
            {
                mView.CreateMarsh(marshs[i]);
            }
        }
    }

    /// <summary>
    /// onEnd runs only when there is no chain or the chain has just finished, not while steps
    /// remain. During a battle the method returns without calling onEnd.
    /// </summary>
    void ExecuteEvent(System.Action onEnd = null)
    {
        if (isBattle)
        {
            return;
        }

        if (npcEventData == null)
        {
            if (onEnd != null)
            {
                onEnd();
            }
            return;
        }

        // For example, an index of -1 becomes 0 and runs the first step.
        npcEventData.EventIndex++;

        if (IsEventEnd())
        {
            if (npcEventData != null)
            {
                if (npcEventData.repeat)
                {
                    // A repeating chain resets to NoEvent and turns its trigger's collider back
                    // on, so touching the NPC again restarts the chain.
                    npcEventData.EventIndex = NoEvent;
                    if (trigger != null)
                    {
                        trigger.collider.enabled = true;
                    }
                }
                else
                {
                    // A one-shot chain is removed from the repository and an NPC's trigger object
                    // is destroyed.
                    repository.RemoveEvent(npcEventID);
                    if (trigger != null)
                    {
                        GameObject.Destroy(trigger);
                    }
                }
            }

            // Hands control back to free movement: the camera tracks the player, event colliders
            // are off, map colliders are on and the guide is hidden.
            mView.TrackPlayer(true);
            mView.SetMessage(string.Empty, true);
            mView.SetColliderEnabled(false);
            mView.SetMapColliderEnabled(true);
            guideView.Show(false,null);

            if (onEnd != null)
            {
                onEnd();
            }
        }
        else
        {
            if (npcEventData.EventIndex >= 0 && npcEventData.EventIndex < npcEventTypes.Count)
            {
				canPlaySound=true;
                npcEventTypes[npcEventData.EventIndex].OnEnd += delegate () {
                    ExecuteEvent();
                };
                npcEventTypes[npcEventData.EventIndex].Execute(mView, guideView, repository, this);
            }
        }
    }

    /// <summary>
    /// Repeating chains restart from NoEvent. Non-repeating chains keep their stored EventIndex, so
    /// a partly played chain resumes where it stopped. While a chain runs, event colliders are on
    /// and map colliders are off.
    /// </summary>
    void InitNpcEventData(int id)
    {
        npcEventID = id;
        npcEventData = repository.GetNpcEventData(npcEventID);
        if (npcEventData != null)
        {
            if (npcEventData.repeat)
            {
                npcEventData.EventIndex = NoEvent;
            }
            npcEventTypes.Clear();
            for (int i = 0; i < npcEventData.EventDatas.Count; i++)
            {
                npcEventTypes.Add(NpcEventCreator.Create(npcEventData.EventDatas[i]));
            }
            mView.SetColliderEnabled(true);
            mView.SetMapColliderEnabled(false);
        }
    }

    /// <summary>
    /// Works like InitNpcEventData for tile triggers, but clears trigger so the end of the chain
    /// touches no NPC object. It also leaves EventIndex as stored.
    /// </summary>
    void InitTriggerEventData(int id)
    {
        npcEventID = id;
        trigger = null;
        npcEventData = repository.GetTriggerEventData(npcEventID);
        if (npcEventData != null)
        {
            npcEventTypes.Clear();
            for (int i = 0; i < npcEventData.EventDatas.Count; i++)
            {
                npcEventTypes.Add(NpcEventCreator.Create(npcEventData.EventDatas[i]));
            }
            mView.SetColliderEnabled(true);
            mView.SetMapColliderEnabled(false);
        }
    }

    /// <summary>
    /// NPC collision entry: remembers the touched object, loads the chain by its NpcEventTrigger
    /// ID, then runs the first step.
    /// </summary>
    void triggerEvent(GameObject g)
    {
        trigger = g;
        InitNpcEventData(trigger.GetComponent<NpcEventTrigger>().ID);
        ExecuteEvent();
    }

    /// <summary>
    /// Stores row and column for StartBattle, then clears the message and guide. When the tile has
    /// a story ID above 0 and playStory is set, the story plays first and the rest runs in its
    /// callback. Otherwise the rest runs at once.
    /// </summary>
    public void CheckSceneEvent(int row, int col, MapPlayCommonDefine.eMAP_DIR_DEFINE dir)
    {
        mapRow = row;
        mapCol = col;
        mView.SetMessage(string.Empty, true);
        mView.SetColliderEnabled(false);
        guideView.Show(false,null);

        System.Action executeEvent = delegate()
        {
            mView.SetMapColliderEnabled(true);

            mapBlock = repository.GetMapBlockData(row, col);

            // The two named transport kinds ask for confirmation, and Cancel does nothing because
            // its callback is null. Any other kind transports immediately.
            if (mapBlock != null && mapBlock.TransType != TransportType.TransNone)
            {
                System.Action onOK = delegate()
                {
                    if (OnTransport != null)
                    {
                        OnTransport(mapBlock);
                    }
                };

                switch (mapBlock.TransType)
                {
                    case TransportType.TransToMap:
                        SimpleMsgBox.ShowMsg(GlobalString.ToNextDungeon, onOK, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
                        break;
                    case TransportType.Transport:
                        SimpleMsgBox.ShowMsg(GlobalString.DungeonWay, onOK, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL);
                        break;
                    default:
                        onOK();
                        break;
                }
            }

            // The rolling-road check runs whether or not a transport was offered.
            TriggerRollingRoad(row, col, dir);

            int triggerEventIndex = repository.GetTriggerEvent(row, col);
            InitTriggerEventData(triggerEventIndex);
			
            // The enemy check waits until the tile's chain ends, or runs at once when there is no
            // chain, so an encounter always follows the event.
            ExecuteEvent(delegate() {
				if(repository.HaveEnemy(row,col) && OnEnemy!=null)
                    OnEnemy(row,col,mapBlock);
			});
        };

        int storyID = repository.GetStoryID(row, col);
        if (storyID > 0 && playStory)
        {
            mView.SetMapColliderEnabled(false);
            mView.SetWeatherPanel(WeatherUIKind.MapStoryUI);
            StoryView.PlayStory(storyID, delegate() {
                mView.SetWeatherPanel(WeatherUIKind.MapUI);
                executeEvent();
            }, false);
        }
        else
        {
            executeEvent();
        }
    }

    /// <summary>
    /// The item is added only when the ID is above 0 and RemoveTreasure succeeds, so a chest opened
    /// twice pays once. Rare below 3 shows a small pickup and a message; 3 or higher shows the full
    /// effect view. The item is still added when its ItemData is missing, but nothing is shown.
    /// </summary>
    public void OpenTreasure(TreasureKind kind, int row, int col)
    {
        ItemGroup itemGroup = repository.GetTreasure(row, col);
        int itemID = itemGroup.ID;
        int itemNum = itemGroup.Num;
        if (itemID > 0)
        {
            if (repository.RemoveTreasure(row, col))
            {
                repository.AddItem(itemID, itemNum);
                
                ItemData itemData = DataStore.GetItemData(itemID);
                if (itemData != null)
                {
                    if (itemData.Rare < 3)
                    {
						mView.ShowGetTreasureItem(kind,itemID,row,col);
						mView.SetMessage(string.Format(GlobalString.GetItem, itemData.Name, itemNum),false);
                    }
                    else
                    {
						OpenTreasureView.ShowEffect(kind,itemData.ID, itemNum);
                    }
                }
            }
        }
    }

    /// <summary>
    /// The movement direction is reversed to find the side the player entered from; for example,
    /// moving MD_LEFT gives MD_RIGHT. The first rolling road on this block starting from that side
    /// reports its end, and the search stops there. block.x is compared with the row and block.y
    /// with the column.
    /// </summary>
    void TriggerRollingRoad(int row, int col, MapPlayCommonDefine.eMAP_DIR_DEFINE mapDir)
    {
        MapPlayCommonDefine.eMAP_DIR_DEFINE needStartDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN;
        switch (mapDir)
        {
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN:
                needStartDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_UP:
                needStartDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_DOWN;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT:
                needStartDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT;
                break;
            case MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_RIGHT:
                needStartDir = MapPlayCommonDefine.eMAP_DIR_DEFINE.MD_LEFT;
                break;
        }
        if (MapPlayCommonDefine.StaticDatas.rollingBlocks.Count > 0)
        {
            for (int i = 0; i < MapPlayCommonDefine.StaticDatas.rollingBlocks.Count; i++)
            {
                RollingBlock rollingBlock = MapPlayCommonDefine.StaticDatas.rollingBlocks[i];
                if (rollingBlock.block.x == row && rollingBlock.block.y == col)
                {
                    for (int j = 0; j < rollingBlock.rollingRoads.Count; j++)
                    {
                        RollingRoad rollingRoad = rollingBlock.rollingRoads[j];
                        if (rollingRoad.start == needStartDir)
                        {
                            if (OnRollingRoad != null)
                            {
                                OnRollingRoad(rollingRoad.end);
                            }
                            return;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the tile last passed to CheckSceneEvent. Setting isBattle makes later ExecuteEvent
    /// calls return at once.
    /// </summary>
    public void StartBattle()
    {
        if (repository.HaveEnemy(mapRow, mapCol))
        {
            isBattle = true;
            if (OnEnemy != null)
            {
                OnEnemy(mapRow, mapCol, mapBlock);
            }
        }
    }
}
