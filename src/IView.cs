/*
 * Base screen contract with show and back events, lifecycle and visibility control, and back-title
 * methods that have optional parameters.
 */
using System;

public interface IView
{
    event Action OnShow;
    event Action OnBack;

    void Show();

    void Back();

    void Destroy();

    void Close();

    void Active(bool b);

    void HideBackTitle(Action callback=null);

    void ShowBackTitle(string title="");

    void ShowSmallBtn(bool show);

    string GetTitle();
}
