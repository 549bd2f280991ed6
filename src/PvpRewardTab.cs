/*
 * A tab button that reports its Kind through OnTab when clicked. It shows selection by colouring
 * its first child label cyan, or white when not selected.
 */
using System;
using UnityEngine;

public class PvpRewardTab : MonoBehaviour
{
    public PvpRewardKind Kind;
    public GameObject Content;
    public Action<PvpRewardKind> OnTab;

    void Awake()
    {
        // Assigning with = replaces any other click handler on this object.
        UIEventListener.Get(gameObject).onClick = (g) =>
        {
            if (OnTab != null)
                OnTab(Kind);
        };
    }

    void Start()
    {
        
    }

    public void SetSelect(bool b)
    {
        UILabel iLabel = this.GetComponentInChildren<UILabel>();

        if (b)
            iLabel.color = Color.cyan;
        else
            iLabel.color = Color.white;
    }
}
