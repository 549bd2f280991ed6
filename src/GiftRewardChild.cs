using System;
using UnityEngine;

/// <summary>
/// プレゼントボックスのリスト子オブジェクトのコンポーネント．
/// NGUI設定用．
/// </summary>

public class GiftRewardChild : MonoBehaviour
{
    public int ID;

    public Action<int, GiftRewardChild> Act;

    public Action<int> HintAct;

    void Start()
    {
        // Uses IconFrame's length to index IconObj, so both arrays need the same number of
        // entries.
        for (int i = 0; i < IconFrame.Length; ++i)
        {
            UIEventListener.Get(IconObj[i]).onClick = DoHint;
        }
    }
    
    private void DoHint(GameObject obj)
    {
        if (HintAct != null)
        {
            int id = 0;

            // Reads the single character after a five-character prefix, so names must follow the
            // ICON_n pattern with a one-digit n.
            if (!int.TryParse(obj.name.Substring(5, 1), out id)) //ICON_{n}
            {
                return;
            }
            
            // Icon names count from 1, while item indices count from 0.
            HintAct(id - 1);
        }
    }

    public UILabel Title;

    public UISprite BgFrameSp;

    public UITexture[] IconSp;

    public UISprite[] IconFrame;

    public UILabel[] IconName;

    public UILabel[] IconNum;

    public GameObject[] IconObj;

    public UIButton BtnComp;
    
    public UILabel BtnLbl;

    public UILabel NumInfo;
    
    public void DoBtn()
    {
        if (Act != null)
        {
            Act(ID, this);
        }
    }
}
