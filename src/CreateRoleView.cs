/*
 * Presents the role-creation screen as one instance under UI Root, and Create wires its events to
 * a new CreateRolePresenter. Arrow clicks raise DoChageRole. When centring finishes, DoSelectRole
 * is raised with the index parsed from the centred object's name. The confirm button raises
 * DoFinishSelect with a closure that hides the panel and runs the caller's finish action. The
 * confirm button is disabled while the scroll view is dragged or a centring animation runs, and
 * the presenter's Init coroutine is handed to a View as its preload.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateRoleView : MonoBehaviour, ICreateRoleView
{
	public event Action DoChageRole;
	public event Action<int> DoSelectRole;
	public event Action<Action> DoFinishSelect;

	public UITexture BgTexture;
	public UIButton BtnComp;
	public UIWrapContent wrapContentComp;
	public UICenterOnChild centerOnChildComp;
	public UIScrollView scrollViewComp;
	public GameObject LeftObj;
	public GameObject RightObj;
	public GameObject[] RoleObj;
	public UILabel[] NameLbl;
	public UITexture[] RoleTexture;

	private Action DoFinishAct;
	private bool bSlide;
	void Awake()
	{
		UIEventListener.Get(LeftObj).onClick += ChangeRole;
		UIEventListener.Get(RightObj).onClick += ChangeRole;
		scrollViewComp.onDragStarted += () =>
		{
			Util.enableButton(BtnComp.gameObject, false);
		};

		scrollViewComp.onDragFinished += () =>
		{
			Util.enableButton(BtnComp.gameObject, true);
		};

		// bSlide makes the slide sound play once per press: the first drag sets it and releasing
		// the press clears it.
		for (int i = 0;i < RoleObj.Length; i++)
		{
			UIEventListener.Get(RoleObj[i]).onPress = (GameObject g, bool bDown) =>
			{
				if (bDown == false)
				{
					bSlide = false;
				}
			};

			UIEventListener.Get(RoleObj[i]).onDrag = (GameObject g, Vector2 v2) =>
			{
				if (bSlide == false)
				{
					bSlide = true;
					App.playSound(AudioBox.instance.Slide02Sound);
				}
			};
		}
	}

	static CreateRoleView mInstance;
	static CreateRoleView Instance
	{
		get
		{
			if (mInstance == null)
			{
				GameObject uiRoot = GameObject.Find("UI Root");
				if (uiRoot == null)
				{
					Util.LogError(uiRoot + " not found.");
					return null;
				}

				GameObject go = Resources.Load("UI/CreateRole/CreateRoleView") as GameObject;
				if (go == null)
				{
					Util.LogError("could not load CreateRoleView prefab");
					return null;
				}

				GameObject guiObj = NGUITools.AddChild(uiRoot, go);
				if (guiObj == null)
				{
					Util.LogError("could not instantiate CreateRoleView");
					return null;
				}
				mInstance = guiObj.GetComponent<CreateRoleView>();
			}

			return mInstance;
		}
	}
	/// <summary>
	/// Instance builds the panel when needed, so every event is subscribed before the Init iterator
	/// is handed to the view. Returns the panel's game object.
	/// </summary>
	public static GameObject Create(Action onFinishAct)
	{
		CreateRoleView cv = CreateRoleView.Instance;
		CreateRolePresenter cp = new CreateRolePresenter(cv);
		cv.DoSelectRole += cp.DoSelectData;
		cv.DoChageRole += cp.DoChangeRole;
		cv.DoFinishSelect += cp.DoFinishSelect;
		cv.DoFinishAct += onFinishAct;
		cv.initView(cp.Init());
		return cv.gameObject;
	}

	void OnDestroy()
	{
		mInstance = null;
	}

	void initView(IEnumerator preload)
	{
		CreateRoleView cv = CreateRoleView.Instance;
		new View(this.gameObject, string.Empty, null, preload);
	}

	public void SetRoleName(int idx, string name)
	{
		if (idx >= NameLbl.Length)
			return;
		NameLbl[idx].text = name;
	}

	public void SetRoleTexture(int idx, Texture2D texture)
	{
		if (idx >= RoleTexture.Length)
			return;
		if (RoleTexture != null && RoleTexture[idx] != null)
		{
			RoleTexture[idx].mainTexture = texture;
		}
	}

	public void ChangeBackground(string filename)
	{
		// Reads from the cache, so the background must already be loaded, as Init does before it
		// calls this.
		BgTexture.mainTexture = AssetLoader.getCachedUiBackground(filename);
	}

	void SelectCurIdx()
	{
		GameObject target = centerOnChildComp.centeredObject;
		if (target == null)
			return;

		int idx = 0;
		// Role objects must be named with their index, such as "1". A name that does not parse
		// selects nothing.
		if (!int.TryParse(target.name, out idx))
			return;

		if (DoSelectRole != null)
			DoSelectRole(idx);
	}
	void ChangeRole(GameObject obj)
	{
		if (DoChageRole != null)
			DoChageRole();
	}
	/// <summary>
	/// Out-of-range indexes are ignored. The confirm button stays disabled until centring finishes;
	/// then the centred object's index is reported and the button is enabled again.
	/// </summary>
	public void CenterOnIndex(int idx)
	{
		if (idx < 0 || idx >= RoleObj.Length)
			return;
		Util.enableButton(BtnComp.gameObject, false);
		if ((bool)centerOnChildComp && (bool)RoleObj[idx])
		{
			centerOnChildComp.onFinished = () =>
			{
				SelectCurIdx();
				Util.enableButton(BtnComp.gameObject, true);
			};

			centerOnChildComp.CenterOn(RoleObj[idx].transform);
		}
	}
	/// <summary>
	/// The presenter calls the closure only after the server accepts the choice. The closure then
	/// hides this panel and invokes the action given to Create.
	/// </summary>
	public void DoBtn()
	{
		App.playSound(AudioBox.instance.Sure01Sound);
		if (DoFinishSelect != null)
			DoFinishSelect(() =>
			{
				gameObject.SetActive(false);
				DoFinishAct();
			});
	}
}
