/*
 * Holds one quest tag's page kind, names, images, first-clear and perfect-clear reward lists, and
 * stage level.
 */
using System.Collections.Generic;
using UnityEngine;

	public class QuestStageTag {
		public int ID;
		public QuestPageType Kind;
		public string Name;
		public string BGImage;
		public string TownImage;
		public string TownName;
		public List<UpdatedItemData> FirstRewards;
		public List<UpdatedItemData> PerfectRewards;
		public int StageLevel;
	}
