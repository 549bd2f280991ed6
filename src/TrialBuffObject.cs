/*
 * Shows one purchasable trial buff as a clickable card. SetData copies the buff's ID and fills the
 * name, rate, cost and two sprite names. A click on the background then raises OnBuyBuff with that
 * stored ID, and TrialBuffView subscribes to this event in AddDatas.
 */
using UnityEngine;
using System;

public class TrialBuffObject : MonoBehaviour
{
    public UILabel NameLabel;
    public UILabel RateLabel;
    public UILabel CrystalLabel;
    public UISprite Background;
    public UISprite BuffSprite;
    public UISprite IconSprite;
    /// <summary>
    /// Set only by SetData, so a click before SetData reports 0.
    /// </summary>
    private int buffID;

    public event Action<int> OnBuyBuff;

    void Awake()
    {
        // The handler is attached to the background sprite's object, so only that area triggers a
        // purchase.
        UIEventListener.Get(Background.gameObject).onClick += OnClickObj;
    }

    void Start()
    {

    }

    void OnClickObj(GameObject g)
    {
        if (null != OnBuyBuff)
        {
            OnBuyBuff(buffID);
        }
    }

    public void SetData(TrialBuffData buffData)
    {
        buffID = buffData.ID;

        NameLabel.text = buffData.Name;
        // For example, an UpPrecentage of 15 shows "+15%".
        RateLabel.text = string.Format("+{0}%", buffData.UpPrecentage);
        CrystalLabel.text = buffData.Cost.ToString();

        Background.spriteName = GetBackground(buffData);
        IconSprite.spriteName = GetIconSrpiteName(buffData.BuffKind);
    }

    /// <summary>
    /// Kinds 1 to 4 each map to one icon name; any other kind yields an empty sprite name.
    /// </summary>
    private string GetIconSrpiteName(int kind)
    {
        switch (kind)
        {
            case 1:
                return "icon_power";
            case 2:
                return "icon_force";
            case 3:
                return "icon_IQ";
            case 4:
                return "icon_speed";
            default: return string.Empty;
        }
    }

    /// <summary>
    /// The prefix comes from BuffKind and the suffix is SpriteKind padded to two digits, so kind 1
    /// with SpriteKind 3 gives "singing_energy_03". Unknown kinds give an empty name.
    /// </summary>
    private string GetBackground(TrialBuffData buffData)
    {
        switch (buffData.BuffKind)
        {
            case 1:
                return string.Format("singing_energy_{0:d2}", buffData.SpriteKind);
            case 2:
                return string.Format("singing_power_{0:d2}", buffData.SpriteKind);
            case 3:
                return string.Format("singing_smart_{0:d2}", buffData.SpriteKind);
            case 4:
                return string.Format("singing_speed_{0:d2}", buffData.SpriteKind);
            default: return string.Empty;
        }
    }


}
