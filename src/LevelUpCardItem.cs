/*
 * Fills one row of a level-up list with a card's portrait and rank frame. It shows paired
 * before/after values for level, HP, MP, STR, INT and AGI, taken from the old and new card info in
 * one change record, and marks a newly learned skill when there is one.
 */
using UnityEngine;

public class LevelUpCardItem : MonoBehaviour {
	public UITexture myIcon;
	public UISprite myIconFrame;
	public UILabel oldLV,newLV;
	public UILabel oldHP,newHP;
	public UILabel oldMP,newMP;
	public UILabel oldSTR,newSTR;
	public UILabel oldINT,newINT;
	public UILabel oldAGI,newAGI;

	public UILabel newSKillLabel;
	public GameObject newSkillSprite;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetData( BattlePlayCommonDefine.LevelUpCardChgInfo data){

		ResourceMgr.SetIconTexture (ResourceMgr.IconKind.IK_CHARACTER, data.newCardInfo.data.RoleTextureName,myIcon);

		CardDataController.SetFrame (eFrameSpKind.card, data.newCardInfo.data.Rank, myIconFrame);

		oldLV.text =data.oldCardInfo.Lv.ToString() ;
		newLV.text =data.newCardInfo.Lv.ToString() ;

		oldHP.text =data.oldCardInfo.TotalValues.iHP.ToString() ;
		newHP.text =data.newCardInfo.TotalValues.iHP.ToString() ;

		oldMP.text =data.oldCardInfo.TotalValues.iMP.ToString() ;
		newMP.text =data.newCardInfo.TotalValues.iMP.ToString() ;

		oldSTR.text =data.oldCardInfo.TotalValues.iStr.ToString() ;
		newSTR.text =data.newCardInfo.TotalValues.iStr.ToString() ;

		oldINT.text =data.oldCardInfo.TotalValues.iInt.ToString() ;
		newINT.text =data.newCardInfo.TotalValues.iInt.ToString() ;

		oldAGI.text =data.oldCardInfo.TotalValues.iAgi.ToString() ;
		newAGI.text =data.newCardInfo.TotalValues.iAgi.ToString() ;

		// The marker appears only when the learned-skill count grew. It names only the most recent
		// skill, at index count − 1. For example, going from 2 to 3 learned skills shows
		// GetLearnedSkill(2).
		if (data.newCardInfo.LearnedSkillCount > data.oldCardInfo.LearnedSkillCount) {
			newSkillSprite.SetActive(true);
			newSKillLabel.gameObject.SetActive(true);
			SkillTableData learnSkill = data.newCardInfo.GetLearnedSkill( data.newCardInfo.LearnedSkillCount - 1);
			newSKillLabel.text = string.Format(GlobalString.Symbol_SquareBrackets,learnSkill.Name);
		}
		else {
			newSkillSprite.SetActive(false);
			newSKillLabel.gameObject.SetActive(false);
		}
	}
}
