/*
 * Per-item component for a scroll view. While the parent view's vertical scroll momentum is
 * nonzero, it checks each frame whether its background sprite lies inside the panel and enables or
 * disables its collider to match.
 */
using UnityEngine;

public class ScrollViewItem : MonoBehaviour
{
//組建いろいろ
	public UISprite backgroundSprite;
    public UIPanel panel;//scrollview那個Panel
	public BagCommonView parentView;
	private BoxCollider thisCollider;
	public int itemNumber;//假的物件個數
	public int itemDataIndex;//真實的index
	bool isVisible = true;//用在CheckVisibility()內
	
	void Start()
	{
		thisCollider = GetComponent<BoxCollider>();	//取這物件的collider
		transform.localScale = Vector3.one;//scale應該是前面的方法八成改變到了
	}
	
	void Update()
	{
        if (parentView)
        {
            // Taking Abs of the y momentum means scrolling in either direction triggers the check.
            if (Mathf.Abs(parentView.ScrollViewComp.currentMomentum.y) > 0)
            {
                CheckVisibilty();
            }
        }
	}   

	void CheckVisibilty()
	{
		bool _isVisible = panel.IsVisible(backgroundSprite);
		// It acts only when visibility changes, so the parent's ItemIsInvisible coroutine starts
		// once each time the item leaves view, not every frame.
		if(_isVisible != isVisible)
		{
			isVisible = _isVisible;
			thisCollider.enabled = isVisible;

            if (!isVisible)
            {
                StartCoroutine(parentView.ItemIsInvisible(itemNumber));
            }
		} 
	}
	
	public bool verifyVisibility()
	{
		return panel.IsVisible(backgroundSprite);
	}	
	
}
