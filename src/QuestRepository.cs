/*
 * Answers quest-page queries from the static tables and the player record in DataStore. The
 * constructor sorts Story-kind stages into storyQuestStages (tag ID, then sort index, then stage
 * ID). It also starts the newest reached position from the player's last cleared tag and index.
 * GetQuestStageTags and GetQuestStageDatas move that position as a side effect: the first can step
 * to the next tag once the current one is finished, and the second records newStageID. Call the
 * tag list before the stage list so that the stage list compares against the updated tag.
 */
using System;
using System.Collections.Generic;

	public class QuestRepository : IQuestRepository {

		public QuestRepository () {
			foreach (var v in DataStore.questStageData) {
				var tag = GetQuestStageTag(v.Value.TagID);
				if (tag != null && tag.Kind == QuestPageType.Story) {
					Dictionary<int, int> lst;
					if (storyQuestStages.TryGetValue(v.Value.TagID, out lst) == false) {
						lst = new Dictionary<int, int>();
						storyQuestStages.Add(v.Value.TagID, lst);
					}

					// Dictionary.Add throws if two stages in one tag share a SortIndex.
					lst.Add(v.Value.SortIndex, v.Value.ID);
				}
			}
			
			// These two values mark how far the player has got and are changed later by the page
			// queries.
			newStageTagID = DataStore.player.LastClearTagIdx;
			newStageSortIndex = DataStore.player.LastClearTagNum;
		}
	
		public IList<QuestStageTag> GetQuestStageTags(QuestPageType pageType) {
			IList<QuestStageTag> tag = new List<QuestStageTag>();
			
			switch (pageType) {
			case QuestPageType.Story:
				// With nothing cleared yet, only the first story tag in the dictionary's
				// enumeration order is listed, and it becomes the current tag.
				if (newStageTagID == 0) {
					foreach (var v in storyQuestStages) {
						newStageTagID = v.Key;
						tag.Add(GetQuestStageTag(newStageTagID));
						break;
					}
				} else {
					foreach (var v in storyQuestStages) {
						// Lists every story tag whose ID is at or below the current one, so tag
						// IDs are expected to grow with progress.
						if (v.Key <= newStageTagID) { 
							tag.Add (GetQuestStageTag(v.Key));
						}
					}
					
					Dictionary<int, int> lst;
					if (storyQuestStages.TryGetValue(newStageTagID, out lst)) {
						// When the cleared index equals the tag's stage count, for example index 5
						// in a tag of 5 stages, the tag is done. The first higher tag in
						// enumeration order is then unlocked, listed, and its sort index reset to
						// 0.
						if (newStageSortIndex == lst.Count) {
							foreach (var v in storyQuestStages) {
								if (v.Key > newStageTagID) {
									newStageSortIndex = 0;
									newStageTagID = v.Key;
									tag.Add (GetQuestStageTag(newStageTagID));
									break;
								}
							}
						}
					}
				}
				break;
			case QuestPageType.Special:
				// One tag per entry in the player's special stage list, in that list's order.
				for (int i = 0; i < DataStore.player.SpecialStage.Count; ++i) {
					tag.Add(GetQuestStageTag(DataStore.player.SpecialStage[i].stage));
				}
				break;
			default:
				break;
			}

			return tag;
		}
		
		public IList<QuestStageData> GetQuestStageDatas(QuestPageType pageType, int tagID) {
			IList<QuestStageData> datas = new List<QuestStageData>();
			
			var tag = GetQuestStageTag(tagID);
			if (tag != null) {
				if (pageType == QuestPageType.Story) {
					Dictionary<int, int> lst;
					if (storyQuestStages.TryGetValue(tagID, out lst) && tag.Kind == QuestPageType.Story) {
						foreach (var v in lst) {
							datas.Add(GetQuestStageData(v.Value));
							// Stages are listed up to and including the first one past the cleared
							// index, and that stage becomes newStageID. With index 2 and sort
							// indexes 1 to 5, this gives stages 1, 2 and 3, and newStageID is
							// stage 3.
							if ((tagID == newStageTagID) && (v.Key > newStageSortIndex)) {
								newStageID = v.Value;
								break;
							}
						}
					}
				} else if (pageType == QuestPageType.Special) {
					var index = DataStore.player.SpecialStage.FindIndex(s => s.stage == tagID);
					if (index > -1) {
						var playerSpecialStage = DataStore.player.SpecialStage[index];
						// A curr of 0 means no stage has been reached, so only the stage with sort
						// index 1 is offered.
						if (playerSpecialStage.curr == 0) {
							foreach (var v in DataStore.questStageData) {
								if (v.Value.TagID == tagID && v.Value.SortIndex == 1) {
									datas.Add(v.Value);
									return datas;
								}
							}
						} else {
							foreach (var v in DataStore.questStageData) {
								if (v.Value.TagID == tagID) {
									datas.Add (v.Value);
									// Adds matching stages in table order and stops after the
									// first whose SortIndex exceeds curr.
									if (v.Value.SortIndex > playerSpecialStage.curr)
										break;
								}
							}
						}
					}
				} else {
					// Other page kinds list every stage carrying the tag.
					foreach (var v in DataStore.questStageData) {
						if (tagID == v.Value.TagID) {
							datas.Add (GetQuestStageData(v.Value.ID));
						}
					}
				}
			}

			return datas;
		}

		public QuestStageTag GetQuestStageTag(int tagID) {
			return DataStore.GetQuestStageTag(tagID);
		}
		
		public QuestStageData GetQuestStageData(int stageID) {
			return DataStore.GetQuestStageData(stageID);
		}
		
		public int GetNewStageTagID() {
			return newStageTagID;
		}
		
		public int GetNewStageID() {
			QuestInfo questInfo = null;
			// Returns 0 once the player has any history entry for the stage, even one that is only
			// played.
			if (!DataStore.player.questHistory.TryGetValue(newStageID, out questInfo)) {
				return newStageID;
			}
			
			return 0;
		}
	
		bool IsPerfectClear(int stageTagID) {
			Dictionary<int, int> lst;
			if (storyQuestStages.TryGetValue(stageTagID, out lst)) {
				foreach (var v in lst) {
					int id = v.Value;
					QuestInfo questInfo = DataStore.player.GetQuestInfo(id);
					// A missing record, a state other than CLEARED, or a rank other than 3 on any
					// stage fails the tag; a tag with no story stages is never perfect.
					if (questInfo == null || questInfo.state != eQUEST_STATE.CLEARED || questInfo.rank != 3) {
						return false;
					}
				}
				
				return true;
			}
			
			return false;
		}
		
		public IList<int> GetPerfectStageTag() {
			IList<int> perfectStageTags = new List<int>();
			foreach (var v in storyQuestStages) {
				// Only tags strictly before the current tag are checked.
				if (v.Key < newStageTagID) {
					if (IsPerfectClear(v.Key)) {
						perfectStageTags.Add(v.Key);
					}
				}
			}
			
			return perfectStageTags;
		}

		bool IsClearStageTag(int stageTagID) {
			Dictionary<int, int> lst;
			if (storyQuestStages.TryGetValue(stageTagID, out lst)) {
				foreach (var v in lst) {
					int id = v.Value;
					QuestInfo questInfo = DataStore.player.GetQuestInfo(id);
					// Same walk as IsPerfectClear, but any rank is accepted.
					if (questInfo == null || questInfo.state != eQUEST_STATE.CLEARED) {
						return false;
					}
				}
				
				return true;
			}
			
			return false;
		}

		public IList<int> GetClearStageTag() {
			IList<int> clearStageTags = new List<int>();
			foreach (var v in storyQuestStages) {
				if (v.Key < newStageTagID) {
					if (IsClearStageTag(v.Key)) {
						clearStageTags.Add(v.Key);
					}
				}
			}
			
			return clearStageTags;
		}
		
		public bool CanGetPerfectClearReward(int stageTagID) {
			// Claimable when the tag is perfectly cleared and its ID is not yet in the player's
			// collected perfect-present list.
			return IsPerfectClear(stageTagID) && !IsGetPerfectReward(stageTagID);
		}
		
		public bool CanGetClearReward(int stageTagID) {
			return IsClearStageTag(stageTagID) && !IsGetClearReward(stageTagID);
		}
		
		public bool IsGetPerfectReward(int stageTagID) {
			return DataStore.player.GotPerfectQuestClearClearPresents.FindIndex(id => id == stageTagID) > -1;
		}
		
		public bool IsGetClearReward(int stageTagID) {
			return DataStore.player.GotQuestClearClearPresents.FindIndex(id => id == stageTagID) > -1;
		}
		
		public int GetChallengeCount(int stageID) {
			return DataStore.player.GetStageChallengeCount(stageID);
		}

		public IList<ActivityStageTagData> GetActivityStageTags() {
			IList<ActivityStageTagData> stageTags = new List<ActivityStageTagData>();
			// Returns an empty list when the activity tables are not loaded.
			if (DataStore.activityTabs != null && DataStore.activityTabs.ActivityStageTagTab != null) {
				foreach (var v in DataStore.activityTabs.ActivityStageTagTab) {
					if (DataStore.IsActivityStageOpen(v.Value)) {
						stageTags.Add(v.Value);
					}
				}
			}

			return stageTags;
		}

		public ActivityStageTagData GetActivityStageTag(int stageTagID) {
			ActivityStageTagData stageTag = null;
			if (DataStore.activityTabs != null && DataStore.activityTabs.ActivityStageTagTab != null) {
				DataStore.activityTabs.ActivityStageTagTab.TryGetValue(stageTagID, out stageTag);
			}

			return stageTag;
		}

		/// <summary>
		/// Story tag ID to a map of sort index to stage ID, filled only by the constructor.
		/// </summary>
		Dictionary<int, Dictionary<int, int>> storyQuestStages = new Dictionary<int, Dictionary<int, int>>();
		int newStageTagID;
		int newStageSortIndex;
		int newStageID;
	}
