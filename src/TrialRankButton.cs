/*
 * Acts as one ranking tab. A click reports this button's RankKind through OnClick, and SetSelect
 * colors the label cyan when selected and white otherwise.
 */
using UnityEngine;
using System;

public class TrialRankButton : MonoBehaviour 
{
    public UILabel RankLabel;
    public TrialRankKind RankKind;
    public Action<TrialRankKind> OnClick;
    
    void Awake()
    {
        // Assigned with =, so this replaces any other click handler on the same object.
        UIEventListener.Get(gameObject).onClick = delegate(GameObject g)
        {
            if (null != OnClick)
            {
                OnClick(RankKind);
            }
        };
    }

    void Start()
    {
    
    }

    public void SetSelect(bool b)
    {
        if (b)
        {
            RankLabel.color = Color.cyan; 
        }
        else
        {
            RankLabel.color = Color.white; 
        }
    }
}
