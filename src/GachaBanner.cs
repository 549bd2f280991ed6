/*
 * Loads up to five numbered banner textures, adds one banner child under the wrap content for each
 * texture that loaded, and then auto-scrolls the scroll view when idle. InitTexture must run as a
 * coroutine; it ends in CreateBannerChild, which sets isInitFinish, and Update does nothing before
 * that. Dragging pauses auto-scroll, and releasing restarts the timer, resuming only when more
 * than one texture loaded.
 */
using 
UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GachaBanner : MonoBehaviour {
	
	public UIScrollView 	scrollViewComp;
	public UICenterOnChild	centerOnChildComp;
	public UIWrapContent	wrapContentComp;
	public GameObject 		bannerChildObj;
	
	public float EndTimer = 10.0f;
	public float pos = 550f;
	public float movingInterval = 110;
	
	bool isInitFinish = false;
	float CurTimer = 0;
	float movingPos = 0;
	
	BetterList<Texture> textureData = new BetterList<Texture>();
	
	const int MAX_BANNER_NUM = 5;
	
	const string BANNER_NAME = "banner/gacha_banner{0}.png";
	
	bool isAutoDrag = true;

	void Update()
	{
		if (!isInitFinish) return;
		if (!isAutoDrag) return;
		
		// With the defaults, after 10 idle seconds the view moves 110 units per frame: 110, 220,
		// 330, 440, 550. On the sixth frame movingPos has reached 550, so both counters reset;
		// CurTimer does not grow while moving.
		if (CurTimer >= EndTimer)
		{
			if (movingPos >= pos)
			{
				CurTimer = 0;
				movingPos = 0;
				return;
			}

			movingPos += movingInterval;
			scrollViewComp.MoveRelative(new Vector3(movingInterval, 0, 0));
		}
		else
		{
			CurTimer += Time.deltaTime;
		}
		
	}
	
	void Start () {
		scrollViewComp.onDragStarted += () => {
			isAutoDrag = false;
		};
		scrollViewComp.onDragFinished += () => {
			CurTimer = 0;
			movingPos = 0;
			if (textureData.size > 1)
			{
				isAutoDrag = true;
			}
		};
	}
	
	public IEnumerator InitTexture()
	{
		CallbackGroup group = new CallbackGroup();
		for (int i = 0; i < MAX_BANNER_NUM; i++)
		{
			group.add(AssetLoader.loadBanner, string.Format(BANNER_NAME, i + 1), 
				(Texture2D pic)=>{
					if (pic != null)
					{
						textureData.Add(pic);
					}
					return true;
			});
		}
		
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
		{
			yield return wait.Current;
		}

		yield return null;
		// With zero or one texture there is nothing to cycle, so auto-scroll and wrapping are
		// turned off.
		if (textureData.size <= 1)
		{
			isAutoDrag = false;
			if (wrapContentComp)
				wrapContentComp.enabled = false;
		}
		
		CreateBannerChild();
	}
	
	void CreateBannerChild()
	{
		if (textureData.size == 0) return;
		if (wrapContentComp == null || bannerChildObj == null) return;
		
		for (int i = 0; i < textureData.size; i++)
		{
			GameObject childPrefab = NGUITools.AddChild(wrapContentComp.gameObject, bannerChildObj);
			childPrefab.name = i.ToString();
			
			UITexture uitexture = childPrefab.GetComponent<UITexture>();
			uitexture.mainTexture = textureData[i];
		}
		
		scrollViewComp.ResetPosition();
		wrapContentComp.SortBasedOnScrollMovement();
		wrapContentComp.WrapContent();
		
		isInitFinish = true;
	}

}
