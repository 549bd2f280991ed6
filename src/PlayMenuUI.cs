/*
 * Shows the in-map pause menu: volume sliders bound to the app's volume settings, the stage name,
 * and two grids of partner cards and items gained during play. Start fills the sliders and both
 * grids once, and closing, cancelling or exiting destroys the whole object. Exit asks for
 * confirmation first. If the player agrees, it gives up the stage, then finishes it and destroys
 * the menu only when the give-up call completes. The item grid shows net gains: additions are
 * summed per item ID, then removals are subtracted, and any item whose total reaches zero or below
 * is dropped.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PlayMenuUI : MonoBehaviour
{
    public UISlider musicSlider;
    public UISlider soundSlider;
    public AudioClip ExitBtnClip;
    public AudioClip CloseBtnClip;
    public AudioClip QuitWavClip;
    public UILabel stageNameLabel;

    public UIScrollView myCardScrollView;
    public UIGrid myCardGrid;

    public UIScrollView myItemScrollView;
    public UIGrid myItemGrid;

    void Start()
    {         
        musicSlider.value = App.bgmVolume;
        soundSlider.value = App.soundVolume;
        // With no quest stage data set, the stage label keeps its prefab text.
        if (MapPlayCommonDefine.StaticDatas.questStageData != null)
        {
            stageNameLabel.text = MapPlayCommonDefine.StaticDatas.questStageData.Name;
        }        
        LoadGotCards();
        LoadGotItems();

    }

    /// <summary>
    /// 外部からこの関数を用いてPlayMenuUIを表示する
    /// </summary>
    /// <param name="inputRoot">出力する親</param>
    public static void CreateUI(GameObject inputRoot)
    {
        // A null parent falls back to the scene's UI Root.
        GameObject uiDest = inputRoot;
        if (uiDest == null)
        {
            uiDest = GameObject.Find("UI Root");
        }

        GameObject go = Resources.Load<GameObject>("UI/Menu/PlayMenuUI");
        if (go == null)
        {
            Util.LogError("could not load PlayMenuUI prefab");
            return;
        }

        GameObject child = NGUITools.AddChild(uiDest, go);

        if (child == null)
        {
            Util.LogError("could not instantiate PlayMenuUI view");
            return;
        }
    }

    public void OnExitBtnClicked()
    {
        App.playSound(ExitBtnClip);        
        // DoExit and DoCancel both destroy the menu, but only DoExit also leaves the stage.
        SimpleMsgBox.ShowMsg(GlobalString.Text_ExitMapWarning, DoExit, DoCancel);

    }

    private void DoExit()
    {
        App.playSound(QuitWavClip);

        // FinishStage runs inside the GiveUpStage callback, so it waits for that step to report
        // back, and the menu stays on screen until then.
        PlayDataMgr.Instance.GiveUpStage(delegate
        {
            PlayDataMgr.Instance.FinishStage(null);
            UnityEngine.Object.Destroy(gameObject);
        });
    }

    private void DoCancel()
    {
        UnityEngine.Object.Destroy(gameObject);
    }

    public void OnCloseBtnClicked()
    {
        App.playSound(CloseBtnClip);        
        UnityEngine.Object.Destroy(gameObject);
    }

    /// <summary>
    /// 音楽の音量調整
    /// </summary>
    /// <param name="value"></param>
    public void OnMusicVolumeChanged(float value)
    {
        App.bgmVolume = value;
    }

    /// <summary>
    /// 効果音の音量調整
    /// </summary>
    ///  <param name="value"></param>
    public void OnSoundVolumeChanged(float value)
    {
        App.soundVolume = value;
    }

    /// <summary>
    /// 戦闘で入手したカードの表示
    /// </summary>
    public void LoadGotCards()
    {        
        
        List<int> list = PlayDataMgr.Instance.gotPartnerIDs;
        // With no gained cards, the grid and scroll view are left untouched.
        if(list.Count > 0)
        {
            foreach (var item in list)
            {
                CardData data = DataStore.GetCardData(item);
                // IDs that have no card data are skipped.
                if (data != null)
                {
                    GameObject obj = Resources.Load<GameObject>("UI/Common/CharacterItemObj");
                    GameObject itemObj = NGUITools.AddChild(myCardGrid.gameObject, obj);
                    CharacterItemObjController controller = itemObj.GetComponent<CharacterItemObjController>();
                    // Tapping a card row opens its detail hint through ShowCardDetail.
                    controller.OnRoleSelected += ShowCardDetail;
                    controller.SetCardData(data);
                }    
            }
            myCardGrid.repositionNow = true;
	        myCardScrollView.ResetPosition();    
        }
    }

    private void ShowCardDetail(RoleData data, GameObject g)
    {
        CharacterItemObjController controller = g.GetComponent<CharacterItemObjController>();

        if (controller != null)
        {
            // The ID comes from the tapped row's own card data, found through its controller
            // component.
            CardDetailHint.CreateShowDataByID(controller.GetMyCardData().ID);
        }
    }

    /// <summary>
    /// 戦闘で入手したアイテムの表示
    /// </summary>
    public void LoadGotItems()
    {
        Dictionary<int, int> resultGetItems = new Dictionary<int, int>();

        // 取得アイテムのリストを作成
        PlayDataMgr.Instance.addItemsList.ForEach(delegate(UpdatedItemData data) {

            int count = 0;
            // Repeated entries for one item ID are summed; for example, additions of 3 and 2 give
            // 5.
            if (resultGetItems.TryGetValue(data.item, out count))
            {
                count += data.amount;
                resultGetItems.Remove(data.item);
                resultGetItems.Add(data.item, count);
            }

            else
                resultGetItems.Add(data.item, data.amount);
        });
        
        // 消費アイテムの処理
        PlayDataMgr.Instance.delItemsList.ForEach(delegate(UpdatedItemData data)
        {
            int count = 0;
            // Removals only change items that were added during play. For example, 5 added and 2
            // removed leaves 3, while 5 added and 5 removed drops the entry.
            if (resultGetItems.TryGetValue(data.item, out count))
            {
                resultGetItems.Remove(data.item);
                count -= data.amount;

                // A count of zero or below is not put back, so that item gets no row.
                if(count > 0)
                    resultGetItems.Add(data.item, count);
            }
           
        });

        // イベント(戦闘)で取得した最終アイテム情報を表示
        if (resultGetItems.Count > 0)
        {

            foreach (var data in resultGetItems)
            {
                // Creates one row per remaining item ID, showing its net amount.
                ItemObjViewController controller = ItemObjViewController.CreateUI(myItemGrid.gameObject);
                controller.SetItemID(data.Key);
                controller.SetItemNumber(data.Value);
            }

            myItemGrid.repositionNow = true;
            myItemScrollView.ResetPosition();

        }
    }
}
