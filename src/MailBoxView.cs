/*
 * A lazily created, single-instance mail box screen. CreateMailBox gets or builds the instance
 * under "UI Root", attaches a new MailBoxPresenter, wires the Claim All event to it and hands it
 * the mails. The presenter then calls back here to add, remove and label rows. mChildObj pairs
 * each row object with its mail so a row can be found by mail id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MailBoxView : MonoBehaviour, IMailBoxView
{
	private MailBoxPresenter presenter;
	private IView view;

	private static MailBoxView mInstance;
	private static MailBoxView Instance { 
		get {
			// OnDestroy clears mInstance, so the next access builds a new screen from the prefab.
			if (mInstance == null) {
				GameObject uiRoot = GameObject.Find("UI Root");
				GameObject prefab = Resources.Load("UI/MailBox/MailBoxView") as GameObject;
				if (prefab == null) {
					Util.LogError("could not load MailBoxView prefab");
					return null;
				}
				
				GameObject obj = NGUITools.AddChild(uiRoot, prefab);
				if (obj == null) {
					Util.LogError("could not instantiate MailBoxView view");
					return null;
				}

				mInstance = obj.GetComponent<MailBoxView>();
			}
			return mInstance;
		} 
	}

	public UITexture BgTexture;
	public UIButton ClaimAllBtnComp;

	public event Action OnClaimAllClick;

	public GameObject MailChildObj;

	public UIGrid GridComp;
	public UIScrollView ScrollViewComp;

	private struct MailChildData
	{
		public int Idx;
		public MailInfo info;
		public GameObject obj;
	}
	private List<MailChildData> mChildObj = new List<MailChildData>();

	private void OnDestroy()
	{
		mInstance = null;
	}

	void Start()
	{
		// Unity runs Start after the creating call returns, so the presenter set by CreateMailBox
		// is in place. The View runs the presenter's Init coroutine.
		view = new View(gameObject, string.Empty, null, presenter.Init());
		view.ShowSmallBtn(false);
	}

	public void ChangeBackground(string filename)
	{
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	public void SetTitle(string title)
	{
		// The current title is hidden first, and the new one is shown in the hide completion
		// callback.
		view.HideBackTitle(() => {
			view.ShowBackTitle(title);
		});
	}

	public static void CreateMailBox(List<MailInfo> mails)
	{
		MailBoxView view = Instance;

		view.presenter = new MailBoxPresenter(view);
		view.OnClaimAllClick += view.presenter.OnClaimAllClick;

		view.presenter.SetMailList(mails);
	}

	public void DelTargetChild(string id)
	{
		// The first row whose mail id matches is removed. An unknown id changes nothing.
		int index = mChildObj.FindIndex((MailChildData data) => { return data.info._id == id; });
		if (index == -1)
		{
			return;
		}

		Destroy(mChildObj[index].obj);
		mChildObj.RemoveAt(index);

		// Repositioning the grid lets the remaining rows close the gap.
		GridComp.repositionNow = true;
	}

	public void DelAllChild()
	{
		for(int MailIdx = mChildObj.Count - 1; MailIdx >= 0; MailIdx--)
		{
			Destroy(mChildObj[MailIdx].obj);
		}
		mChildObj.Clear();

		GridComp.repositionNow = true;
	}

	public void CreateMailChild(int idx, MailInfo info, Action<MailBoxChild, MailInfo> act)
	{
		GameObject child = NGUITools.AddChild(GridComp.gameObject, MailChildObj);
		// Each row object is named after its mail id.
		child.name = info._id;
		MailChildData data = new MailChildData();
		data.info = info;
		data.Idx = idx;
		data.obj = child;
		mChildObj.Add(data);

		MailBoxChild mailBoxChild = child.GetComponent<MailBoxChild>();
		if (act != null)
		{
			// The presenter passes SetChildData here to fill in the labels and button actions of
			// the new row.
			act(mailBoxChild, info);
		}
	}

	public void SetClaimAllBtnEnable(bool isEnable)
	{
		Util.enableButton(ClaimAllBtnComp.gameObject, isEnable);
	}

	public void DoClaimAllClick()
	{
		App.playSound(AudioBox.instance.Take01Sound);
		if (OnClaimAllClick != null)
		{
			OnClaimAllClick.Invoke();
		}
	}

}
