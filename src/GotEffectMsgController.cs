/*
 * Floats a pickup message label upward and fades it out, then destroys its own object. ShowMsg
 * starts both tweens after the same delay; the 3.5 s fade outlasts the 3 s move, and its
 * completion callback destroys the object.
 */
using System;using System.Collections.Generic;using System.Linq;using System.Threading;using UnityEngine;using System.Collections;using System.Threading.Tasks;using Holoville.HOTween;using Holoville.HOTween.Core;

public class GotEffectMsgController : MonoBehaviour {

	public UILabel msgLabel;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	//动态显示获得道具提示信息
	public void ShowMsg(string msg, float delay){
		msgLabel.text = msg;
		Vector3 targetPos = msgLabel.transform.localPosition;
		targetPos.y += 100;

		TweenParms tpMove = new TweenParms().Prop("localPosition", targetPos).Delay(delay);
		TweenParms tpHide = new TweenParms().Prop("alpha", 0f).Delay(delay).OnComplete(delegate() {
			Destroy(gameObject);
		});

		HOTween.To(msgLabel.transform, 3.0f, tpMove);
		HOTween.To(msgLabel, 3.5f, tpHide);
	}
}
