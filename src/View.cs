/*
 * Wraps a UI GameObject as a view registered with ViewManager, optionally running a preload
 * coroutine before it is shown. The constructor pushes the view and then loads; Show and Back let
 * subscribers to OnShow and OnBack replace the default activate and pop behavior.
 */
using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// 界面类，用于管理界面对象
/// </summary>
public class View : IView
{
    /// <summary>
    /// 界面对象
    /// </summary>
    private GameObject ui;
    private string title;
    private IEnumerator preload;

    public View(GameObject ui, string title = "", System.Action init = null, IEnumerator preload = null)
    {
        this.ui = ui;
        this.title = title;
        this.preload = preload;

        Singleton<ViewManager>.instance.PushView(this);
        // Without preload, init runs synchronously inside the constructor; otherwise it runs after
        // preload finishes.
        Load(init); // wait for preload
    }

    // 给界面注册后退事件
    public event Action OnShow;
    public event Action OnBack;

    private void Load(Action callback)
    {
        if (preload == null)
        {
            Util.trigger(callback);
            return;
        }
        if (!App.ChangingUI)
            LoadingTransition.ShowLoadingIcon(true, false);

        App.startCoroutine(startLoad(callback));
    }

    private IEnumerator startLoad(Action callback)
    {
        ui.SetActive(false);

        // Advances preload one step per frame; whatever it yields is discarded rather than waited
        // on, and the UI stays hidden until it ends.
        while (preload.MoveNext())
            yield return null;
        // The object may be destroyed while loading, hence the check.
        if (ui) ui.SetActive(true);
        Util.trigger(callback);

        if (!App.ChangingUI)
            LoadingTransition.ShowLoadingIcon(false, false);
    }


    /// <summary>
    /// 显示界面
    /// </summary>
    public void Show()
    {
		if (OnShow != null) {
			OnShow ();
		} else if (ui) {
            this.ui.SetActive(true);
        }
    }

    public void Close()
    {
        Singleton<ViewManager>.instance.PopView();
    }


    /// <summary>
    /// 后退函数
    /// </summary>
    public void Back()
    {
        if (OnBack != null)
        {
            OnBack();
        }
        else
        {
            Singleton<ViewManager>.instance.PopView();
        }
    }

    /// <summary>
    /// 销毁界面对象
    /// </summary>
    public void Destroy()
    {
        GameObject.DestroyImmediate(this.ui);
        // Clearing the reference makes the later if (ui) checks skip a destroyed object.
        this.ui = null;
    }

    public string GetTitle()
    {
		return title;
    }

    public void HideBackTitle(Action callback = null)
    {
        MainUI.HideBackTitle(callback);
    }

	// 显示顶部标题信息
	public void ShowBackTitle(string title = "") {
        this.title = title;
        MainUI.ShowBackTitle(title);
	}

	public void ShowSmallBtn(bool show) {
		MainUI.ShowSmallBtn(show);
	}

    public void Active(bool b)
    {
        ui.SetActive(b);
    }
}
