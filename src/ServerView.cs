/*
 * The server picker shown after account login. Init builds one entry per server in the grid,
 * preselects a server through GetNewServerData and reports its id through the callback Login gives
 * it. ServerBtn opens the list panel Bg, and picking a server closes it. Each choice is saved as
 * Preferences.lastServerIndex, so the next Init preselects it.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ServerView : MonoBehaviour {

	public GameObject ServerBtn;

	public UISprite Bg;
	public ServerChildObj NowServerSelectObj;
	public ServerChildObj NewServerSelectObj;
	public UIGrid ServerListGrid;

	public GameObject ServerChildPrefab;
	private List<GameServerInfo> serverListLink;
	private Action<int> ServerDataSelectAct;
	void Awake()
	{
		NGUITools.SetActive(Bg.cachedGameObject, false);
		UIEventListener.Get(ServerBtn).onClick = OnServerBtnClick;

		// The view starts hidden, and Init shows it once the list is built.
		NGUITools.SetActive(this.gameObject, false);
	}

	public void Init(List<GameServerInfo> serverList, Action<int> setSelectAct)
	{
		ServerDataSelectAct = setSelectAct;
		serverListLink = serverList;

		for (int i = 0; i < serverListLink.Count; i++)
		{
			GameObject tempChildObj = NGUITools.AddChild(ServerListGrid.gameObject, ServerChildPrefab);
			ServerChildObj tempChildScript = tempChildObj.GetComponent<ServerChildObj>();
			tempChildScript.SetServerData(serverListLink[i]);
			tempChildScript.OnBtnAct += OnServerChildObjClick;
			// Entries are named in reverse order: with three servers, the names are "3", "2" and
			// "1".
			tempChildObj.name = (serverListLink.Count - i).ToString();
		}

		ServerListGrid.Reposition();

		GameServerInfo tempData = GetNewServerData();
		if (tempData != null)
		{
			// Reporting the preselected server lets a screen tap enter it without opening the
			// list.
			setSelectAct(tempData.id);
			NowServerSelectObj.SetServerData(tempData);
			NewServerSelectObj.SetServerData(tempData);
			NewServerSelectObj.OnBtnAct += OnServerChildObjClick;
		}

		
		

		NGUITools.SetActive(this.gameObject, true);
	}

	private GameServerInfo GetNewServerData()
	{
		if (serverListLink == null)
		{
			Util.LogError("GetServerListData serverListLink null");
			return null;
		}

		int LastServerIndex = Preferences.lastServerIndex;
		// With no saved index (-1), the last server in the list is chosen. Otherwise the entry is
		// matched by id, and a saved id missing from the list gives null, so nothing is
		// preselected.
		if (LastServerIndex == -1)
		{
			if (serverListLink.Count > 0)
				return serverListLink[serverListLink.Count - 1];
		}
		else
		{
			foreach (GameServerInfo info in serverListLink)
			{
				if (info.id == LastServerIndex)
				{
					return info;
				}
			}
		}

		return null;
	}
		
	private void OnServerBtnClick(GameObject Obj)
	{
		NGUITools.SetActive(Bg.cachedGameObject, true);
	}

	private void OnServerChildObjClick(GameServerInfo data)
	{
		if (data == null)
			return;
		
		// The saved id is a server id, not a list position, and GetNewServerData matches it by id.
		Preferences.lastServerIndex = data.id;
		NewServerSelectObj.SetServerData(data);
		NowServerSelectObj.SetServerData(data);
		NGUITools.SetActive(Bg.cachedGameObject, false);
		if (ServerDataSelectAct != null)
			ServerDataSelectAct(data.id);
	}

	
}
