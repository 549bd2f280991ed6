/*
 * Drives a circular wipe on a UITexture by writing the shader float "_Amount" once per physics
 * step and calling OnCircleFadeInFinished when the sweep ends. Fade-in moves the value from 1 down
 * to 0, and fade-out moves it from 0 up to 1. Nothing animates until ShowFadeIn or ShowFadeOut
 * clears isFinished.
 */
using UnityEngine;
using System;

public class CircleFadeInEffect : MonoBehaviour {

	UITexture	m_Texture;
	public bool IsbFadeIn = false;
	float shaderAmount = 0;
	public float changeAmount = 1;
	public float timeScale = 1;

	public Action OnCircleFadeInFinished;

	/// <summary>
	/// Starts true, so FixedUpdate does nothing until ShowFadeIn or ShowFadeOut is called.
	/// </summary>
	bool isFinished = true;
	// Use this for initialization
	void Start () {
		if( IsbFadeIn)
			shaderAmount = 1;
		else
			shaderAmount = 0;

		// 初始化
		m_Texture.material.SetFloat ("_Amount", shaderAmount);

	}

	/// <summary>
	/// Awake runs before Start, so m_Texture is already set when Start writes the initial
	/// "_Amount".
	/// </summary>
	void Awake()
	{
		m_Texture = GetComponent<UITexture>();
	}

	// 開始淡入效果
	public void ShowFadeIn()
	{
		shaderAmount = 1;
		IsbFadeIn = true;
		isFinished = false;
	}

	// 開始淡出效果
	public void ShowFadeOut()
	{
		shaderAmount = 0;
		IsbFadeIn = false;
		isFinished = false;
	}
	void FixedUpdate () {
		if( isFinished)
			return;

		if( IsbFadeIn)
			FadeIn ();
		else
			FadeOut();
	}

	void FadeIn() {
		if (m_Texture == null)
				return;
		if (m_Texture.panel == null)
						return;
		// The value is written before it is stepped, so the first frame shows the starting value
		// of 1.
		m_Texture.material.SetFloat ("_Amount", shaderAmount);
		m_Texture.panel.RebuildAllDrawCalls ();

		// Each step is changeAmount × fixedDeltaTime × timeScale. For example, 1 × 0.02 × 1 = 0.02
		// per step, so a full sweep takes 50 steps, about one second.
		shaderAmount -= changeAmount * Time.fixedDeltaTime * timeScale;
		if( shaderAmount <= 0)
			Finish();
	}

	void FadeOut() {
		if (m_Texture == null)
				return;
		if (m_Texture.panel == null)
						return;
		m_Texture.material.SetFloat ("_Amount", shaderAmount);
		m_Texture.panel.RebuildAllDrawCalls ();
		
		shaderAmount += changeAmount * Time.fixedDeltaTime * timeScale;
		if( shaderAmount >= 1)
			Finish();
	}

	/// <summary>
	/// Setting isFinished first stops FixedUpdate, so the callback fires once per sweep.
	/// </summary>
	void Finish()
	{
		isFinished = true;
		if (OnCircleFadeInFinished != null)
						OnCircleFadeInFinished ();
	}
}
