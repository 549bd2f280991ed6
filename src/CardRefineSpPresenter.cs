/*
 * Drives the card upgrade screen through the IRefineSp view. Init runs as a coroutine: it waits
 * for the background texture, fills the view's title, frame and button, then loads the card chosen
 * by its serial and starts the newbie guide on later frames. OnRefineSpAct passes that serial back
 * to the callback given to the constructor.
 */
using System;
using System.Collections;
using UnityEngine;

public class CardRefineSpPresenter
{
    private IRefineSp view;
    private int mSerial;
    private Action<int> mRefineSpAct;

    public CardRefineSpPresenter(IRefineSp view, int serial, Action<int> refinespact)
    {
        this.view = view;
        this.mSerial = serial;
        this.mRefineSpAct = refinespact;
    }

    public IEnumerator Init()
    {
        bool backgroundLoaded = false;

        AssetLoader.loadUiBackground("BG_for_UI", delegate(Texture2D texture)
        {
            backgroundLoaded = true;
        });

        // The loader reports only through its callback, so the coroutine polls the flag once per
        // frame until that callback has run.
        while (!backgroundLoaded)
        {
            yield return null;
        }

        yield return null;

        view.SetTitle(GlobalString.CardUpgrade);
        view.ChangeBackground("BG_for_UI");
        view.SetIconBg("player_frame");
        view.SetIconBtnPic(false);
        view.SetRefineSpBtnLbl(GlobalString.CardUpgrade);

        App.runAtNextFrame(() =>
        {
            this.SetData();
            // This call is nested so the newbie guide is set one frame after the card data, not in
            // the same frame.
            App.runAtNextFrame(() => {
                view.SetNewbie(NewbieUIKind.CardRefineSp);
            });
        });       
    }

    private void SetData()
    {
        CardInfo cardInfo = DataStore.player.GetCardInfo(mSerial);
        if (null != cardInfo)
        {
            view.SetCardData(cardInfo);
        }
    }
    public void OnRefineSpAct()
    {
        if (null != mRefineSpAct)
            mRefineSpAct(mSerial);
    }
}
