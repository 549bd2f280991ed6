/*
 * Holds only inspector references for an activity list panel: background, title, time, intro and
 * days labels, and a scroll view with a grid and ChildObj.
 */
using UnityEngine;

public class ActivitiesListObj : MonoBehaviour {

	public GameObject BgFilterObj;
    public UIDragScrollView BgFilterDragComp;
	public UITexture BgTexture;

	public UILabel TitleLbl;
    public UILabel TimeLbl;
    public UILabel IntroLbl;
    public UILabel DaysLbl;
	public UIGrid GridComp;		
	public UIScrollView ScrollViewComp;	
	public UIDragScrollView DragScrollViewComp;	
	public GameObject ChildObj;	
}
