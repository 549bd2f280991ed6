/*
 * Drives the ship crew-position screen. It keeps a team array of card ids per position, lets the
 * view swap positions and sends the arrangement to the server. Init is a coroutine: it waits for a
 * background, reads the team and the current ship, then fills the view. SetData writes each slot
 * from DataStore.player.Team, showing card info for filled slots and the ship's position bonus for
 * empty ones. With ShipJobRepository, mTeam is the same array as DataStore.player.Team, so swaps
 * made in DoSetJob appear when SetData reads it again.
 */
using UnityEngine;
using System.Collections;

public class ShipJobPresenter
{
    /// <summary>
    /// The empty-slot bonus shows the stat name, then the value and a percent sign; the card string
    /// wraps the card's ship value in NGUI color tags.
    /// </summary>
    const string JOB_EMPTY_STR = "{0}+{1}%";
    const string JOB_CARD_STR = "[99DD00]{0}[-]";
    IShipJobUI view;
    IShipJobRepository repository;
    int[] mTeam = null;

    ShipInfo mShipInfo = null;

    public ShipJobPresenter(IShipJobUI view)
        : this(view, new ShipJobRepository())
    {

    }

    public ShipJobPresenter(IShipJobUI view, IShipJobRepository repository)
    {
        this.view = view;
        this.repository = repository;
        // Calling Init here only creates the iterator; its body runs only when something iterates
        // it, such as the View that ShipJobUI hands it to.
        Init();
    }

    public IEnumerator Init()
    {
        bool backgroundLoaded = false;
        AssetLoader.loadUiBackground("BG_for_UI", (texture) =>
            {
                backgroundLoaded = true;
            });

        while (!backgroundLoaded)
        {
            yield return null;
        }

        // DoSetJob indexes mTeam, so it needs this assignment to have run first.
        mTeam = repository.GetTeamFormat();

        mShipInfo = DataStore.player.GetCurrentShip();

        SetData();
    }

    void SetData()
    {
        // A positive id shows that card, and zero or a negative id shows the empty-slot bonus. An
        // id whose card is not found gives a blank, inactive slot.
        for (int i = 0; i < DataStore.player.Team.Length; i++)
        {
            if (DataStore.player.Team[i] > 0)
            {
                CardInfo info = DataStore.player.GetCardInfo(DataStore.player.Team[i]);

                if (info == null)
                {
                    view.SetFormatData(i, string.Empty, string.Empty, 0, string.Empty, string.Empty, false);
                }
                else
                {
                    
                    view.SetFormatData(i, info.data.IconSet, info.data.RoleTextureName, info.data.Rank, string.Format("+{0}", info.RankValue), 
                        string.Format(JOB_CARD_STR, info.GetShipDataTypeValue()), true);
                }
            }
            else
            {
                view.SetFormatData(i, string.Empty, string.Empty, 0,string.Empty, GetJobAddPercent(i), false);
            }
        }
    }

    string GetJobAddPercent(int idx)
    {
        if (mShipInfo == null)
        {
            return string.Empty;
        }
        // Positions past the ship's bonus table, or no current ship, get no text.
        if (idx >= mShipInfo.shipData.posAddAttributes.Length)
        {
            return string.Empty;
        }
        var per = mShipInfo.shipData.posAddAttributes[idx];
        string txt = string.Empty;
        switch (per.addType)
        {
            case eShipAddAttributeType.AABT_HP:
                // The bonus grows linearly with ship level: base 5, AdditionValue 2 and level 4
                // give 5 + 2*3 = 11, shown with a plus and a percent sign. Any other add type
                // leaves the text empty.
                txt = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectHP, per.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;

            case eShipAddAttributeType.AABT_STR:
                txt = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectStr, per.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;

            case eShipAddAttributeType.AABT_INT:
                txt = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectInt, per.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;

            case eShipAddAttributeType.AABT_AGI:
                txt = string.Format(JOB_EMPTY_STR, GlobalString.Text_EffectSP14, per.addValueBase + mShipInfo.shipData.AdditionValue * (mShipInfo.Level - 1));
                break;

        }
        return txt;
    }

    public void OnShow()
    {
        SetData();
    }

    public void DoSetJob(int targetidx, int currentIdx)
    {
        // Dragging from an empty slot does nothing.
        if (mTeam[currentIdx] == 0)
        {
            return;
        }

        // Slot 0 cannot be left empty: moving its card into an empty slot is refused with a
        // message, but swapping it with another card is allowed.
        if (currentIdx == 0 && mTeam[targetidx] == 0)
        {
            CentralMsg.ShowMsg(GlobalString.Msg_LeaderJobIsEmpty);
            return;
        }

        // Swaps the two slots, and a negative target id ends up as 0 in the source slot.
        int val = 0;
        if (mTeam[targetidx] > 0)
        {
            val = mTeam[targetidx];
        }
        mTeam[targetidx] = mTeam[currentIdx];
        mTeam[currentIdx] = val;
        SetData();
    }

    public void SendJob()
    {
        // The result comes back asynchronously. On failure, mTeam keeps the local arrangement.
        repository.Send_ChangeJob(mTeam, (isSuccess) =>
            {
                if (isSuccess)
                {
                    mTeam = repository.GetTeamFormat();
                }
                                   
            });
    }
}
