/*
 * Ends a battle by disabling commands and showing the result screen that matches the views
 * assigned on this state. With a PvP result view, it reports the outcome to the server and fills
 * the view from the reply. With both trial views, it reports the outcome and then shows either the
 * victory view with the crystal and item won or the end view with the rank. Otherwise it starts
 * the win ranking sequence or creates a ranking board that shows the loss. isWinner must be set
 * before Begin runs.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleEndState : BattleState
{
    public event Action<bool> OnBattleEnd;
    public PvpResultView pvpResultView;
    public TrialVictoryView trialVictoryView;
	public GameObject TrialEndView;
    public RankingBoardUIController myRankingBoardUIController;

    public bool isWinner;
    public override void Init()
    {
        base.Init();
    }

    public override void Begin()
    {
        base.Begin();

        // Restores normal speed, since the battle may have been running at a changed play speed.
        Time.timeScale = 1.0f;
        myBattleController.battleUIController.EnableBattleCommand(false);

        // Unity's implicit bool on objects means this branch is taken only when the view is
        // assigned and not destroyed.
        if (pvpResultView)
        {
            // Reply fields are copied into PvpResultData only for keys that are present, so absent
            // keys leave their defaults.
            ServerProxy.exitPVP(isWinner, (Result result, object data) =>
            {
                    PvpResultData resultData = new PvpResultData();
                    Dictionary<string, object> dict = data as Dictionary<string, object>;
                    object value;
                    if (dict.TryGetValue("earnPrestige", out value))
                        resultData.prestige = Convert.ToInt32(value);
                    if (dict.TryGetValue("oldRank", out value))
                        resultData.rank = Convert.ToInt32(value);
                    if (dict.TryGetValue("newRank", out value))
                        resultData.newRank = Convert.ToInt32(value); 
                    if (dict.TryGetValue("earnScore", out value))
                        resultData.score = Convert.ToInt32(value);
                    if (dict.TryGetValue("earnPirateCoin", out value))
                        resultData.pirateCoin = Convert.ToInt32(value);

                    pvpResultView.SetData(isWinner, resultData);
            });
        }
        else if (trialVictoryView && TrialEndView)
        {
            // Trial battles take this path only when both trial views are assigned; the outcome
            // decides which view appears.
            if (isWinner)
            {
                ServerProxy.exitBattle(true, (Result result, object data) =>
                {
                    if (result == Result.SUCCEEDED)
                    {
                        UpdatedItemData item = null;
                        // The crystal count stays 0 and the item stays null when the reply lacks
                        // the matching key.
                        int cystal = 0;
                        Dictionary<string, object> dict = data as Dictionary<string, object>;
                        object value;
                        if (dict.TryGetValue("gotItem", out value))
                            item = Util.convertObject<UpdatedItemData>(value);
                        if (dict.TryGetValue("gotCrystal", out value))
                            cystal = Convert.ToInt32(value);
                        trialVictoryView.SetData(cystal, item);
                        trialVictoryView.gameObject.SetActive(true);

                    }
                    else if (result != Result.ERR_HANDLED)
                    {
                        // Failures other than ERR_HANDLED are shown in a message box, and
                        // ERR_HANDLED shows nothing here.
                        SimpleMsgBox.ShowMsg(result);
                    }
                });
            }
            else
            {
                ServerProxy.exitBattle(false, (Result result, object data) =>
                {
                    if (result == Result.SUCCEEDED)
                    {
                        Dictionary<string, object> dict = data as Dictionary<string, object>;
                        object value;
                        // The end view is shown only when the reply carries selfRank.
                        if (dict.TryGetValue("selfRank", out value))                            
						{
							TrialEndView.SetActive(true);
							TrialEndView.GetComponent<TrialEndView>().SetData(Convert.ToInt32(value));
						}                        
                    }
                    else if (result != Result.ERR_HANDLED)
                    {
                        SimpleMsgBox.ShowMsg(result);
                    }
                });
            }
        }
        else
        {
            if (isWinner)
            {
                myBattleController.battleUIController.WinRankingBegin();
            }
            else
            {
                // ShowLose runs in the callback that receives the created ranking board
                // controller.
                RankingBoardUIController.CreateUI(myBattleController, controller =>
                {
                    controller.ShowLose();
                });
            }
        }
    }

    public override void Run()
    {
        base.Run();
    }

    public override void End()
    {
        base.End();
    }
}
