/*
 * Pops a combat number or Miss label over a unit, shakes it, grows it and destroys its object 0.4
 * s later. Each public Show method sets text and color, toggles the critical sprite through
 * ShowCritical, then calls Shake and ScaleTo in that order. ScaleTo schedules the destroy, so each
 * instance shows one message.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Threading;using UnityEngine;using System.Collections;using System.Threading.Tasks;using Holoville.HOTween;using Holoville.HOTween.Core;

public class HitMsgController : MonoBehaviour {

	public UILabel myMsgLabel;
	public SpriteRenderer mySpriteRenderer;

	//随机缩放倍数
	private static float[] scaleTargets = new float[6];

	/// <summary>
	/// The constructor writes the same six values into the shared static array each time an
	/// instance is built.
	/// </summary>
	HitMsgController(){
		scaleTargets [0] = 1.2f;
		scaleTargets [1] = 1.5f;
		scaleTargets [2] = 1.8f;
		scaleTargets [3] = 2.1f;
		scaleTargets [4] = 2.3f;
		scaleTargets [5] = 2.5f;
	}

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//是否显示暴击图标
	private void ShowCritical(bool isCritical){
		myMsgLabel.gameObject.SetActive (true);
		if (isCritical) {
			mySpriteRenderer.gameObject.SetActive(true);
		} else {
			mySpriteRenderer.gameObject.SetActive(false);
		}
	}

	//晃动显示数字信息
	private void Shake(){

		Vector3 endValue = transform.localPosition;
		endValue.y += 50;

		TweenParms pt = new TweenParms().Prop("localPosition", endValue);
		HOTween.Shake(transform, 0.3f, pt, 0.1f, 0.12f);
	}

	//缩放显示信息
	private void ScaleTo(float scaleVal){

		// Scale restarts at 1 so the 0.3 s tween grows the label from normal size to scaleVal; the
		// Destroy delay of 0.4 s lets the tween finish first.
		myMsgLabel.transform.localScale = Vector3.one;

		TweenParms tp = new TweenParms ().Prop ("localScale", new Vector3 (scaleVal, scaleVal, 1.0f));
		HOTween.To (myMsgLabel.transform, 0.3f, tp);
		
		Destroy(gameObject, 0.4f);
	}

	//闪避显示
	public void ShowMiss(){

		myMsgLabel.text = "Miss";
		ShowCritical (false);

		Shake ();

		ScaleTo (1.5f);
	}

	//显示角色受击
	public void ShowHurt(int hitValue){

		myMsgLabel.color = Color.white;
		// Damage is shown negated, e.g. hitValue 30 displays -30; the recovery methods below show
		// the value unsigned.
		myMsgLabel.text = (-hitValue).ToString();
		ShowCritical (false);

		Shake ();

		//随机缩放倍数
		int scaleIndex = UnityEngine.Random.Range (0, 6);

		// Random.Range with int arguments excludes 6, so scaleIndex is 0..5 and the final scale is
		// one of the table's values from 1.2 to 2.5.
		ScaleTo (scaleTargets [scaleIndex]);
	}

	//显示角色受到爆破技能攻击
	public void ShowExplosiveHurt(int hitValue){
		
		myMsgLabel.color = Color.red;
		myMsgLabel.text = (-hitValue).ToString();

		myMsgLabel.transform.localScale.Set (1.5f, 1.5f, 1f);

		ShowCritical (true);

		Shake ();

		ScaleTo (1.5f);
	}

	//显示角色中毒掉血
	public void ShowPosionHurt(int hitValue){

		myMsgLabel.color = new Color(141/255f, 56/255f, 178/255f);
		myMsgLabel.text = (-hitValue).ToString();

		ShowCritical (false);

		Shake ();

		ScaleTo (1.5f);
	}

	//显示角色掉血恢复
	public void ShowRecoverHP(int hitValue){
	
		myMsgLabel.color = Color.green;
		myMsgLabel.text = hitValue.ToString();

		ShowCritical (false);

		Shake ();
				
		ScaleTo (1.5f);
	}

	//显示角色掉蓝恢复
	public void ShowRecoverMP(int hitValue){
	
		myMsgLabel.color = new Color(0.33f, 0.75f, 0.9f);
		myMsgLabel.text = hitValue.ToString();
		ShowCritical (false);

		Shake ();

		ScaleTo (1.5f);
	}
}
