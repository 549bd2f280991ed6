/*
 * Scrolls a material's texture offset over time. Each LateUpdate adds uvAnimationRate scaled by
 * the elapsed time, starting from the offset captured at Start and reset to it on every enable. In
 * the editor, elapsed time is measured with realtimeSinceStartup instead of deltaTime.
 */
using UnityEngine;

public class ScrollingUVs : MonoBehaviour
{
	public int materialIndex = 0;
	public Vector2 uvAnimationRate = new Vector2(1.0f, 0.0f);
	private string textureName = "_MainTex";
	public bool ignoreTimeScale = false;
	
	private Vector2 uvOffset = Vector2.zero;
	private float timeSinceStartup = 0f;
	private Vector2 orgUVOffset = Vector2.zero;
	
	void Start () 
	{
		if (renderer)
			orgUVOffset = renderer.materials[ materialIndex ].GetTextureOffset(textureName);
		
		if (Application.isEditor)
			timeSinceStartup = Time.realtimeSinceStartup; 
	}
	
	[ContextMenu("Init UV offset")]
	public void InitUVOffset()
	{
		if (renderer)
			orgUVOffset = renderer.materials[ materialIndex ].GetTextureOffset(textureName);
	}
	
	void OnEnable()
	{
		uvOffset = orgUVOffset;
		
		if (Application.isEditor)
			timeSinceStartup = Time.realtimeSinceStartup;
	}
	
	void LateUpdate () 
	{
		// When an attached particle system has no particles, the reference time is reset and the
		// offset is left unchanged for that frame.
		if (particleSystem && particleSystem.particleCount == 0)
		{
			timeSinceStartup = Time.realtimeSinceStartup;
			return;
		}
		
		if (Application.isEditor) 
		{
			// For example, a rate of (1,0) with 0.5 s since the last frame adds (0.5,0) to the
			// offset.
			uvOffset += (uvAnimationRate * (Time.realtimeSinceStartup - timeSinceStartup));
			timeSinceStartup = Time.realtimeSinceStartup;        
		} 
		else 
		{            
			if(ignoreTimeScale)
			{
				uvOffset += (uvAnimationRate * Time.deltaTime);
			} 
			else 
			{
				uvOffset += (uvAnimationRate * Time.deltaTime);
			}            
		}

		if( renderer.enabled )
			renderer.materials[ materialIndex ].SetTextureOffset(textureName, uvOffset);
	}
}
