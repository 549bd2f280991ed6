using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The ships shown one at a time over a background: the player's own or all of them. The arrows change
/// the ship, a click on the ship opens it (onShipClickedCallBack); a shown ship's model is loaded by its
/// ShipProxy. onChangeShipCallBack hears of the shown ship on the next Update, once it has come to rest, so a
/// list loaded before the owner's Start still reaches it.
/// </summary>
public class ShipRoot : MonoBehaviour
{
	public UITexture background;
	public GameObject prevBtn;
	public GameObject nextBtn;

	public Action<ShipData> onShipClickedCallBack;
	public Action<ShipData> onChangeShipCallBack;

	List<ShipData> datas = new List<ShipData>();
	List<GameObject> ships = new List<GameObject>();
	int current;
	bool changed;

	void Awake()
	{
		UIEventListener.Get(prevBtn).onClick = obj => Show(current - 1);
		UIEventListener.Get(nextBtn).onClick = obj => Show(current + 1);
	}

	void OnClick()
	{
		if (datas.Count > 0)
			Util.trigger(onShipClickedCallBack, datas[current]);
	}

	public int LoadMyShipDatas()
	{
		List<ShipData> list = new List<ShipData>();
		foreach (ShipInfo info in DataStore.player.Ships.Values)
			list.Add(info.shipData);
		Load(list);
		ShowCurrentBoardShip();
		return list.Count;
	}

	/// <summary>
	/// Every ship of the table; with none on board but the dinghy (ship 0), the first one to buy is shown.
	/// </summary>
	public void LoadAllShipDatas()
	{
		Load(new List<ShipData>(DataStore.shipDataTab.Values));
		if (DataStore.player.ActiveShip == 0)
			Show(Math.Max(0, datas.FindIndex(data => !DataStore.player.HasShip(data.ID))));
		else
			ShowCurrentBoardShip();
	}

	void Load(List<ShipData> list)
	{
		foreach (GameObject ship in ships)
			Destroy(ship);
		ships.Clear();
		list.Sort((a, b) => a.ID.CompareTo(b.ID));
		datas = list;
		foreach (ShipData data in datas)
		{
			GameObject ship = new GameObject(data.ID.ToString());
			ship.SetActive(false);
			ship.transform.parent = transform;
			ship.transform.localPosition = Vector3.zero;
			ShipProxy.Get(ship, data);
			ships.Add(ship);
		}
	}

	/// <summary>
	/// Shows the ship the player is on board, or the first one.
	/// </summary>
	public void ShowCurrentBoardShip()
	{
		Show(Math.Max(0, datas.FindIndex(data => data.ID == DataStore.player.ActiveShip)));
	}

	void Show(int index)
	{
		if (datas.Count == 0)
			return;
		current = (index % datas.Count + datas.Count) % datas.Count;
		for (int i = 0; i < ships.Count; i++)
			ships[i].SetActive(i == current);
		changed = true;
	}

	void Update()
	{
		if (!changed)
			return;
		changed = false;
		Util.trigger(onChangeShipCallBack, datas[current]);
	}

	public ShipData GetCurrentShipData()
	{
		return datas.Count > 0 ? datas[current] : null;
	}

	public void PlayCurrentShipStrengthenSuccess()
	{
		ShipController ship = datas.Count > 0 ? ships[current].GetComponentInChildren<ShipController>() : null;
		if (ship)
			ship.StrngthenSuccess();
	}

	public void setBackground(string name)
	{
		background.mainTexture = AssetLoader.getCachedUiBackground(name);
	}
}
