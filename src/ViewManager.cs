using System;
using System.Collections.Generic;

/// <summary>
/// The stack of open views. A pushed view stays until it is popped or cleared, which destroys it; MainUI
/// follows pushes and pops to show titles and the view below.
/// </summary>
public class ViewManager : Singleton<ViewManager>
{
	public Action<IView> OnPushView;
	public Action OnPopView;

	Stack<IView> views = new Stack<IView>();

	/// <summary>
	/// Starts an empty stack; views of an earlier scene are dropped.
	/// </summary>
	public static void createInstance() {
		instance = new ViewManager();
	}

	public int Count {
		get { return views.Count; }
	}

	public IView GetTopView() {
		return views.Count > 0 ? views.Peek() : null;
	}

	public void PushView(IView view) {
		views.Push(view);
		if (OnPushView != null) OnPushView(view);
	}

	public void PopView() {
		if (views.Count == 0) return;
		views.Pop().Destroy();
		if (OnPopView != null) OnPopView();
	}

	public void Clear() {
		while (views.Count > 0) views.Pop().Destroy();
	}
}
