/*
 * Shows one card's picture in the lower strip and passes that card, or null, to OnHint when the
 * picture is clicked.
 */
using System;
using UnityEngine;

public class CardDetailChild : MonoBehaviour
{
    public UITexture TexturePic;
    public Action<CardInfo> OnHint;
    public GameObject InfoObj;
    private CardInfo mCardinfo;
    private int mCardSerial = -1;
    
    // Use this for initialization
    void Awake()
    {
        UIEventListener.Get(TexturePic.gameObject).onClick = ShowHint;
    }    
    

    /// <summary>
    /// A null card clears the picture and shows InfoObj. Otherwise InfoObj is hidden and the
    /// texture loads asynchronously, and the callback checks that TexturePic still exists before
    /// using it.
    /// </summary>
    public void SetData(CardInfo info)
    {
        mCardinfo = info;
        if (info == null)
        {
            mCardSerial = -1;
            TexturePic.mainTexture = null;
            InfoObj.SetActive(true);
        }
        else
        {
            mCardSerial = info.Serial;            
            InfoObj.SetActive(false);
            AssetLoader.loadCardTexture(info.data.RoleTextureName, delegate(Texture2D texture)
            {
                if (TexturePic)
                {
                    TexturePic.mainTexture = texture;                    
                }
            });
        }
    }

    void ShowHint(GameObject obj)
    {
        if (OnHint!=null)
        {
            OnHint(mCardinfo);
        }
    }

}
