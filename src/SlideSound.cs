using UnityEngine;

/// <summary>
/// Plays the slide sound once per press, when a scroll view that can move starts being dragged.
/// </summary>
public class SlideSound : MonoBehaviour {
	
	public AudioClip PressAudio;
	public AudioClip SlideAudio;
	public UIScrollView ScrollView;
	
	bool bSlidePlay = false;

	public void Init(UIScrollView setScroll, AudioClip setPressAudio, AudioClip setSlideAudio){
		ScrollView = setScroll;
		PressAudio = setPressAudio;
		SlideAudio = setSlideAudio;
	}
	
    void OnClick()
	{
		if( PressAudio != null )
		{
			App.playSound( PressAudio );	
		}
	}
	
	/// <summary>
	/// Releasing the press re-arms the slide sound for the next drag.
	/// </summary>
	void OnPress(bool bDown)
	{
		if(!bDown)
		{
			bSlidePlay = false;
		}
	}
	
	void OnDrag(Vector2 v2)
	{
		if( ScrollView == null ) return;

		if( bSlidePlay == false )
		{
			if (ScrollView.isDragging) // ScrollView is dragging in this frame
			{
				// ScrollView can move horizontally and respond to drag input at the same time.
				if (ScrollView.canMoveHorizontally)
				{
					App.playSound( SlideAudio );
					bSlidePlay = true;
				}
				// ScrollView can move vertically and respond to drag input at the same time.
				else if (ScrollView.canMoveVertically)
				{
					App.playSound( SlideAudio );
					bSlidePlay = true;
				}
			}
		}
	}
}
