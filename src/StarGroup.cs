/*
 * Shows up to seven star sprites for a rank. The Sprites property creates seven copies of
 * BaseStarSp under this object the first time it is read, and lays out the grid. SetRankSp then
 * shows the first maxRank stars and lights the first rank of those. The card and equipment
 * wrappers pass their rank and limit, and a null value hides every star.
 */
using UnityEngine;

public class StarGroup : MonoBehaviour {

    const string STAR_OFF = "icon_stars_off";
    const string STAR_ON = "icon_stars_on";

    public int StarUpperDepth = 20;
    public int StarWidth = 33;
    public bool UseCurPos;
    public int IconWidth;
    public int StarRange;

    /// <summary>
    /// 必须是居家啊里面有UIGrid的空GameObject，原点位于左上角
    /// </summary>
    public UIGrid GridComp;
    /// <summary>
    /// 必须要是带有UISprite组件的GameObject
    /// </summary>
    public GameObject BaseStarSp;

    private UISprite[] mSprites;
    public UISprite[] Sprites {
        get {
            // mSprites stays null when BaseStarSp is missing, so the next read tries again.
            if (mSprites == null) {
                mSprites = GetSpriteChild();
            }
            return mSprites;
        }
    }

    UISprite[]  GetSpriteChild()
    {
        if (BaseStarSp == null)
        {
            return null;
        }
        if (!UseCurPos)
        {
            // The offset uses integer subtraction, then division by 2f. For IconWidth 100 and
            // StarWidth 33, the position is (-33.5, 43.5, 0) and cellWidth is 100/7, about 14.29.
            this.gameObject.transform.localPosition = new Vector3(-(IconWidth - StarWidth) / 2f, (IconWidth - StarWidth) / 2f + 10f, 0);
            GridComp.cellWidth = IconWidth / 7f;
        }
        else
        {
            // The current position is kept, and cells are half a star wide (16.5 for width 33), so
            // neighbouring stars overlap.
            GridComp.cellWidth = StarWidth / 2f;
        }
        GridComp.pivot = UIWidget.Pivot.TopLeft;
        mSprites = new UISprite[7];
        for (int i = 0; i < 7; ++i)
        {

            GameObject newObj = NGUITools.AddChild(this.gameObject, BaseStarSp);
            newObj.name = string.Format("StarSp{0}", (i + 1));
            mSprites[i] = newObj.GetComponent<UISprite>();
            mSprites[i].SetDimensions(StarWidth, StarWidth);
            // Depth goes down per star. With the default of 20, the stars get 20 to 14, so each
            // one draws above the next.
            mSprites[i].depth = StarUpperDepth - i;
        }
        GridComp.Reposition();
        return mSprites;
        
    }

    public void SetRankSp(byte rank, byte maxRank)
    {
        for (int i = 0; i < Sprites.Length; ++i)
        {
            // For example, rank 3 with maxRank 5 lights stars 0 to 2, shows stars 3 and 4 unlit,
            // and hides stars 5 and 6. A maxRank above 7 just shows all seven.
            if (i >= maxRank)
            {
                Sprites[i].gameObject.SetActive(false);
                continue;
            }
            else
            {
                Sprites[i].gameObject.SetActive(true);
            }
            if (i < rank)
            {
                Sprites[i].spriteName = STAR_ON;
            }
            else
            {
                Sprites[i].spriteName = STAR_OFF;
            }
        }
        GridComp.repositionNow = true;

    }

    public void SetEquipRankSp(EquipmentData equipmentData)
    {
        if (equipmentData == null)
        {
            // A null value hides all the stars through maxRank 0.
            SetRankSp(0, 0);
            return;
        }
        SetRankSp(equipmentData.BaseRank, equipmentData.LimitRank);
    }
    public void SetCardRankSp(CardData cardData)
    {
        if (cardData == null)
        {
            SetRankSp(0, 0);
            return;
        }
        SetRankSp(cardData.Rank, cardData.RankLimit);
    }
}
