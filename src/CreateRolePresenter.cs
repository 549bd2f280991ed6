/*
 * Drives the role-creation screen through the ICreateRoleView interface. Init preloads the
 * background, the voice clips and the role card textures as one group, then fills in names and
 * textures and centres the view on the current choice. DoSelectData reports the centred role's
 * index, which is kept in mSelectIdx. DoChangeRole toggles between the two entries, and
 * DoFinishSelect turns the index into a gender value for the server request.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CreateRolePresenter
{
	enum eGender
	{
		Male = 1,
		Female = 2,
	}
	ICreateRoleView view;
	/// <summary>
	/// RoleID and AudioName line up by index. In DoFinishSelect, index 0 becomes Male and index 1
	/// becomes Female.
	/// </summary>
	int[] RoleID = { 1014003, 1014004 };
	string[] AudioName = { "CreateRole_Role01", "CreateRole_Role02" };
	int mSelectIdx = 0;

	public CreateRolePresenter(ICreateRoleView view)
	{
		this.view = view;
	}
	public IEnumerator Init()
	{
		CallbackGroup group = new CallbackGroup().add<string, Texture2D>(AssetLoader.loadUiBackground, "BG_for_UI", (Texture2D texture) =>
		{
			return texture;
		});

		for (int i = 0; i < AudioName.Length; i++)
		{
			group.add<string, AudioClip>(AssetLoader.loadSound, AudioName[i], (clip) =>
			{
				return clip;
			});
		}

		// Roles whose card data is missing are skipped, so their textures are not preloaded.
		for (int i = 0; i < RoleID.Length; ++i)
		{
			CardData card = DataStore.GetCardData(RoleID[i]);
			if (card == null)
				continue;
			group.add<string, Texture2D>(AssetLoader.loadCardTexture, card.RoleTextureName, (Texture2D texture) =>
			{
				return texture;
			});
		}

		// Passes on the group wait's steps, so the caller's coroutine waits until every load has
		// finished.
		IEnumerator wait = AssetLoader.waitGroupComplete(group);
		while (wait.MoveNext())
		{
			yield return wait.Current;
		}
		view.ChangeBackground("BG_for_UI");
		view.CenterOnIndex(mSelectIdx);

		for (int i = 0; i < RoleID.Length; ++i)
		{
			CardData card = DataStore.GetCardData(RoleID[i]);
			if (card == null)
				continue;
			view.SetRoleName(i, card.Name);
			AssetLoader.loadCardTexture(card.RoleTextureName, delegate(Texture2D texture)
			{
				view.SetRoleTexture(i, texture);
			});
		}

		yield break;
	}

	public void DoChangeRole()
	{
		if (mSelectIdx == 0)
			view.CenterOnIndex(1);
		else
			view.CenterOnIndex(0);
	}

	public void DoSelectData(int idx)
	{
		// Wraps any index into range; for example, -3 becomes 3 % 2 = 1.
		mSelectIdx = Math.Abs(idx) % AudioName.Length;
		if (mSelectIdx >= AudioName.Length)
		{
			Util.Log("Create Role Idx is out of range Idx = {0}", mSelectIdx);
			return;
		}
		AudioClip clip = AssetLoader.getCachedSound(AudioName[mSelectIdx]);
		if (clip != null)
			App.playSound(clip);
		else
			Util.Log("CreateRole PlayTalkSound Not Found Audio");
	}

	public void DoFinishSelect(Action act)
	{
		// Index 0 sends Male (1), and any other index sends Female (2).
		int gender = (mSelectIdx == 0) ? (int)eGender.Male : (int)eGender.Female;
		// The callback acts only on success, so a failed request leaves the screen as it is.
		ServerProxy.chooseRole(gender, (result) =>
		{
			if (result == Result.SUCCESS)
			{
				Partytrack.sendEvent(27891);
				if (act != null)
				{
					act();
				}
			}
		});
	}
}
