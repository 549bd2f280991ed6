/*
 * One server entry. SetServerData shows the server's id and name, and a click raises OnBtnAct with
 * that data, which stays null until SetServerData runs.
 */
using System;
using UnityEngine;

public class ServerChildObj : MonoBehaviour 
{
	public event Action<GameServerInfo> OnBtnAct;

	public UILabel IndexLbl;
	public UILabel NameLbl;
	private GameServerInfo ServerData;
	void Awake()
	{
		UIEventListener.Get(this.gameObject).onClick = OnBtnClick;
	}

	private void OnBtnClick(GameObject obj)
	{
		if (OnBtnAct != null)
		{
			OnBtnAct(ServerData);
		}
	}

	public void SetServerData(GameServerInfo data)
	{
		ServerData = data;
		IndexLbl.text = ServerData.id.ToString();
		NameLbl.text = ServerData.name.ToString();
	}
}
