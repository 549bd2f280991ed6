/*
 * A list row that reports its idx to BtnAct whenever DoBtn is invoked.
 */
using UnityEngine;
using System;
public class SoundInfoChild : MonoBehaviour
{
    public int idx;
    public UILabel NameLbl;
    public UISprite BtnSp;
    public Action<int> BtnAct;

    public void DoBtn()
    {
        if (BtnAct != null)
        {
            BtnAct(idx);
        }
    }
}
