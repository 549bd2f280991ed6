using UnityEngine;

/// <summary>
/// Binds the fast-login account to the Facebook account the player signs in with (each bind asks), so it can be
/// signed in from another device; a bound account keeps the bind button disabled.
/// </summary>
public class AccountBindingView : MonoBehaviour
{
	public GameObject facebookBtn;
	public GameObject closeBtn;

	IView view;

	public static AccountBindingView Create()
	{
		return Util.createUI<AccountBindingView>("UI/Menu/AccountBindingView");
	}

	void Awake()
	{
		view = new View(gameObject);
		UIEventListener.Get(facebookBtn).onClick = obj => BindFacebook();
		UIEventListener.Get(closeBtn).onClick = obj => view.Close();
		Util.enableButton(facebookBtn, Preferences.loginType <= 0);
	}

	void BindFacebook()
	{
		App.playSound(AudioBox.instance.Btn04Sound);
		if (!FB.IsInitialized)
			FB.Init(() => {
				if (FB.IsInitialized)
					BindFacebook();
				else
					SimpleMsgBox.ShowMsg(StaticString.LoginFailed);
			});
		else
			FB.Login(string.Empty, result => {
				if (string.IsNullOrEmpty(result.Error))
					Bind(FB.UserId);
				else
					SimpleMsgBox.ShowMsg(StaticString.LoginFailed);
			});
	}

	void Bind(string id)
	{
		ServerProxy.accountBinding(LoginType.Facebook, Login.hashAccountId(id), id, result => {
			if (result == Result.OK)
			{
				Preferences.loginType = (int)LoginType.Facebook;
				view.Close();
			}
			else if (result != Result.ERR_HANDLED)
				SimpleMsgBox.ShowMsg(StaticString.LoginFailed);
		});
	}
}
