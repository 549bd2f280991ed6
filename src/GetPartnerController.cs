using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// After a won battle, shows the partners gained in it one by one (PlayDataMgr.currentGotPartnerIds).
/// Each is revealed in turn on the clock (a tap's ShowNextPartner moves on sooner);
/// OnShowGetPartnerCompleted is raised when the last one has been revealed.
/// </summary>
public class GetPartnerController : MonoBehaviour
{
	const float RevealTime = 1f;

	public UITexture partnerTexture;
	public UILabel partnerName;
	public event Action OnShowGetPartnerCompleted;
	public bool hadShowTotalPartners;

	int index;

	public void ShowGetPartner()
	{
		index = -1;
		gameObject.SetActive(true);
		App.startCoroutine(Reveal());
	}

	IEnumerator Reveal()
	{
		do {
			ShowNextPartner();
			yield return new WaitForSeconds(RevealTime);
		} while (!hadShowTotalPartners);
		Util.trigger(OnShowGetPartnerCompleted);
	}

	public void ShowNextPartner()
	{
		List<int> ids = PlayDataMgr.Instance.currentGotPartnerIds;
		index = System.Math.Min(index + 1, ids.Count - 1);
		hadShowTotalPartners = index >= ids.Count - 1;
		if (index >= 0)
			Show(DataStore.GetCardData(ids[index]));
	}

	/// <summary>
	/// The tutorial shows the reveal of the current partner once more.
	/// </summary>
	public void ReplayNewbiePartnerAni()
	{
		List<int> ids = PlayDataMgr.Instance.currentGotPartnerIds;
		if (index >= 0 && index < ids.Count)
			Show(DataStore.GetCardData(ids[index]));
	}

	void Show(CardData data)
	{
		partnerName.text = data.Name;
		AssetLoader.loadCardTexture(data.RoleTextureName, texture => {
			if (partnerTexture)
				partnerTexture.mainTexture = texture;
		});
	}
}
