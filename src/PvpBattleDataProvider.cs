/*
 * Prepares PvP battle data: copies the battle weather and background from one fixed quest stage
 * into the shared stage data, stores the palette, then runs the startLoading coroutine and calls
 * onCompleted, when set, once that coroutine finishes.
 */
using UnityEngine;

public class PvpBattleDataProvider : BattleDataProvider
{
	/// <summary>
	/// Global flag; PvpResultView sets it back to false when returning to the main scene.
	/// </summary>
	public static bool IsInPvP = false;
		
	public override void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted)
	{
		QuestStageData stageData = DataStore.GetQuestStageData(9102001);

		if (stageData != null) {
			MapPlayCommonDefine.StaticDatas.questStageData.BattleWeatherIndex = stageData.BattleWeatherIndex;
			MapPlayCommonDefine.StaticDatas.questStageData.BGImage = stageData.BGImage;
		}

		this.platte = platte;

		App.startCoroutine( startLoading( controller, uiController, () => {
			if( onCompleted != null )
				onCompleted();
		}));
	}

	void Awake()
	{
	}

	void OnDestroy()
	{
	}
}
