/*
 * Prepares a trial battle. When stage 9102001 exists, its battle weather is copied into the shared
 * quest stage data. The palette is kept, then the inherited startLoading coroutine runs and calls
 * onCompleted if one is given.
 */
using UnityEngine;

public class TrialBattleDataProvider : BattleDataProvider
{
    public override void LoadData(BattleController controller, BattleUIController uiController, PlayAssetPlatte platte, System.Action onCompleted)
    {
        QuestStageData questStageData = DataStore.GetQuestStageData(9102001);
        if (questStageData != null)
        {
            MapPlayCommonDefine.StaticDatas.questStageData.BattleWeatherIndex = questStageData.BattleWeatherIndex;
        }

        this.platte = platte;

        App.startCoroutine(startLoading(controller, uiController, () =>
        {
            if (onCompleted != null)
            {
                onCompleted();
            }
        }));
    }
}
