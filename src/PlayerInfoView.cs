/*
 * A popup that shows the player's name, level, experience, coins, SP and explore points, made from
 * a Resources prefab under the "UI Root" object. CreatePlayerInfoView logs and returns null if
 * loading, adding or the component lookup fails, and otherwise fills the labels through Init. The
 * SP and explore labels are rebuilt every LateUpdate so their refill countdowns keep running. The
 * exit button plays a sound, runs the optional callback and then destroys the popup.
 */
using UnityEngine;
using System;

using Holoville.HOTween;
using Holoville.HOTween.Core;


public class PlayerInfoView : MonoBehaviour
{
	public UILabel PlayerNameLbl;
	public UILabel LvLbl;
	public UILabel ExpLbl;
	public UILabel PerstigeCoinLbl;
	public UILabel GameCoinLbl;
	public UILabel StoreCoinLbl;
	public UILabel SpLbl;
	public UILabel ExploreApLbl;

	public GameObject ExitBtn;

	event Action ExitAct;

	/// <summary>
	/// setExitAct may be null; it is stored in Init and called on exit just before the object is
	/// destroyed.
	/// </summary>
	public static PlayerInfoView CreatePlayerInfoView(Action setExitAct = null)
	{
		GameObject UICanvas = GameObject.Find("UI Root");
		GameObject prefabRes = Resources.Load ("UI/Main/PlayerInfoView") as GameObject;
		
		if(prefabRes == null)
		{
			Util.LogError("could not load PlayerInfoView prefab");
			return null;
		}
		
		GameObject obj = NGUITools.AddChild(UICanvas, prefabRes);
		if(obj == null)
		{
			Util.LogError("could not instantiate PlayerInfoView");
			return null;
		}
		
		PlayerInfoView link = obj.GetComponent<PlayerInfoView>();
		if(link == null)
		{
			Util.LogError("could not get PlayerInfoView from object");
			return null;
		}

		link.Init(setExitAct);
		
		return link;
	}

	void Init(Action setExitAct)
	{
		PlayerNameLbl.text = DataStore.player.Name;
		LvLbl.text = DataStore.player.Level.ToString();
		ExpLbl.text = string.Format("{0}/{1}", DataStore.player.GetCurTotalExp(), DataStore.player.GetCurNextTotalExp());
		PerstigeCoinLbl.text = DataStore.player.PirateCoin.ToString();
		GameCoinLbl.text = DataStore.player.GameCoin.ToString();
		StoreCoinLbl.text = DataStore.player.StoreCoin.ToString();
		ResetTime();
		ExitAct = setExitAct;
	}

	/// <summary>
	/// The countdown suffix is added only while refill seconds are positive: 130 seconds with a
	/// recover time of 300 shows 2:10. At zero the suffix is empty, giving for example "SP 10/10 ".
	/// Explore points follow the same rule with their own recover time.
	/// </summary>
	void ResetTime()
	{
		string mSp = string.Empty;
		if( DataStore.player.apRefillSeconds > 0)
		{
			long m = DataStore.player.apRefillSeconds % DataStore.serverConfig.ApRecoverTime;
			mSp = string.Format( "{0} {1}:{2}", GlobalString.Text_RestoreTime, m / 60, m % 60 );
		}
		SpLbl.text = string.Format( "{0} {1}/{2} {3}", "SP", DataStore.player.SP, DataStore.player.MaxSP, mSp );

		string explMp = string.Empty;
		if( DataStore.player.epRefillSeconds > 0)
		{
			long m = DataStore.player.epRefillSeconds % DataStore.serverConfig.ExploreApRecoverTime;
			explMp = string.Format( "{0} {1}:{2}", GlobalString.Text_RestoreTime, m / 60, m % 60 );
		}
		ExploreApLbl.text = string.Format( "{0} {1}/{2} {3}", GlobalString.Explore, DataStore.player.ExploreAP, DataStore.player.MaxEP, explMp );
	}

	void Awake()
	{

	}

	void Start()
	{
		UIEventListener.Get(ExitBtn).onClick = DoExit;
	}

	void LateUpdate()
	{
		ResetTime();
	}

	/// <summary>
	/// The callback runs before Destroy, so it still sees this popup alive.
	/// </summary>
	void DoExit(GameObject obj)
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		if(ExitAct != null)
		{
			ExitAct();
		}
		UnityEngine.GameObject.Destroy(gameObject);
	}
}
