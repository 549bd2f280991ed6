/*
 * Loads the list background and waits in a coroutine until the loader's callback fires. It then
 * has the view apply that background and build its rows from the stored card list.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class CardListPresenter
{
	ICardList view;
	Func<int, bool> func;
	string disabletext;
	string enabletext;
	List<CardInfo> datalist = new List<CardInfo>();
	
	public CardListPresenter(ICardList view, List<CardInfo> datalist)
	{
		this.view = view;
		this.datalist = datalist;
	}
	
	public IEnumerator preload()
	{
		bool backgroundLoaded = false;
		AssetLoader.loadUiBackground("UI_bg_player", delegate(Texture2D texture) {
			backgroundLoaded = true;
		});
		while (backgroundLoaded == false) {
			yield return null;
		}
		view.ChangeBackground("UI_bg_player");
		view.CreateChild(datalist);
    }
}
