/// <summary>
/// Drives the level-up screen for a single equipment item, identified by the serial given at
/// construction. It reads the item from DataStore.player and pushes it to the IEquipLvUp view.
/// DoLvUp and DoAutoLvUp each check the item through CheckCanLvUp and send a request through the
/// repository. The reply callback stops any effect still running and starts a new one, built from
/// the level steps returned by the server. When the effect finishes or is skipped, SetData
/// refreshes the view from the player's data.
/// </summary>
public class EquipLvUpPresenter
{
    /// <summary>
    /// Sends level-up requests. It is injected through the second constructor or created by the
    /// first one.
    /// </summary>
    IPropsRepository repository;
    IEquipLvUp view;
    /// <summary>
    /// Serial of the item being levelled. Every lookup goes through DataStore.player.GetItemInfo
    /// with this value, so nothing is cached between calls.
    /// </summary>
    int mSerial = -1;

    public EquipLvUpPresenter(IEquipLvUp view, int serial)
        : this(view, new PropsRepository(), serial)
    {
    }

    /// <summary>
    /// Lets a caller supply its own IPropsRepository. The first constructor passes a new
    /// PropsRepository to this one.
    /// </summary>
    public EquipLvUpPresenter(IEquipLvUp view, IPropsRepository repository, int serial)
    {
        this.view = view;
        this.repository = repository;
        this.mSerial = serial;
    }

    public void OnShow()
    {
        SetData();
    }

    public void SetData()
    {
        ItemInfo curInfo= DataStore.player.GetItemInfo(mSerial);
        // An unknown serial leaves the view as it was instead of clearing it.
        if (curInfo == null)
        {
            return;
        }

        view.SetData(curInfo);    
    }

    public void DoHint()
    {
        ItemHintView.CreateShowData(mSerial);
    }

    public void DoLvUp()
    {
        ItemInfo curInfo = DataStore.player.GetItemInfo(mSerial);
        // The cost depends on the item's current level and base rank. It is computed before the
        // check so the coin comparison in CheckCanLvUp uses the same figure.
        int costValue = DataStore.GetEquipLvUpCost(curInfo.SubData.Level, curInfo.equipmentData.BaseRank);

        // Passing true for isFirst means a coin shortage opens the box that links to the exchange
        // page, not the short central message.
        if (!ShowMsgCanLvUp(curInfo, costValue, true))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        else
        {
            App.playSound(AudioBox.instance.Magic01Sound);
        }
        // Only the single level-up calls SetNewbieLockBtn. DoAutoLvUp skips it.
        view.SetNewbieLockBtn();
        // The level is captured before the request goes out. The callback therefore builds the
        // effect from the level as it was when the button was pressed, whatever the item holds
        // once the reply arrives.
        ushort befLv = curInfo.SubData.Level;
        //上傳
        repository.SetEquipmentLvUp(mSerial, false, (int cost, ushort[] step) =>
            {
                // If the previous effect is still running, DoSkipLvUp ends it and refreshes the
                // view before the new effect starts.
                if (view.GetIsPlayingEffect())
                {
                    DoSkipLvUp();
                }

                view.StartEquipmentLvUpEffect(GetParamArrayData(befLv, curInfo.SubData.RankValue, step));               
            });
    }
    /// <summary>
    ///  裝備強化封包解析
    /// </summary>
    /// <param name="befLv"></param>
    /// <param name="rankValue"></param>
    /// <param name="step"></param>
    /// <returns></returns>
    private EffectLvUpParam GetParamArrayData(ushort befLv, byte rankValue, ushort[] step)
    {
        // A null or empty step array returns a default EffectLvUpParam with no levels added.
        if (step == null || step.Length == 0)
        {
            return new EffectLvUpParam();
        }
        ItemInfo curInfo = DataStore.player.GetItemInfo(mSerial);

        EffectLvUpParam paramData = new EffectLvUpParam();
        paramData.BefLv = befLv;
        // Each entry is a level gain, and AddLv is their total. For example, befLv 10 with steps
        // {1, 2, 1} gives AddLv 4, so AfLv is 14.
        for (int i = 0; i < step.Length; i++)
        {
            paramData.AddLv += step[i];
        }
        paramData.AfLv = (ushort)(befLv + paramData.AddLv);
        return paramData;
    }

    /// <summary>
    /// Same flow as DoLvUp, with two differences: it passes true instead of false as the
    /// repository's second argument, and it does not lock the newbie button.
    /// </summary>
    public void DoAutoLvUp()
    {
        ItemInfo curInfo = DataStore.player.GetItemInfo(mSerial);
        int costValue = DataStore.GetEquipLvUpCost(curInfo.SubData.Level, curInfo.equipmentData.BaseRank);

        if (!ShowMsgCanLvUp(curInfo, costValue, true))
        {
            App.playSound(AudioBox.instance.Error01Sound);
            return;
        }
        else
        {
            App.playSound(AudioBox.instance.Magic01Sound);
        }
        ushort befLv = curInfo.SubData.Level;
       
        //上傳
        repository.SetEquipmentLvUp(mSerial, true,(int cost, ushort[] step) =>
        {
            if (view.GetIsPlayingEffect())
            {
                DoSkipLvUp();
            }
            view.StartEquipmentLvUpEffect(GetParamArrayData(befLv, curInfo.SubData.RankValue, step));
        }
        );
    }

    /// <summary>
    /// Called on its own or from a reply callback while an effect is still playing. It stops and
    /// hides the effect, then redraws from current data so the next effect starts from a clean
    /// view.
    /// </summary>
    public void DoSkipLvUp()
    {
        App.playSound(AudioBox.instance.Btn04Sound);
        view.StopEquipmentLvUpEffect();
        view.SetEffectInvisible();
        SetData();
    }

    public void DoEffectEndAct()
    {
        // The playing flag is cleared first, so a later reply is not treated as an overlapping
        // effect.
        view.SetIsPlayingEffect(false);
        SetData();
        view.SetNewbie();
    }


    /// <summary>
    /// Runs once per level step during the effect. If the item or its SubData is missing, the view
    /// is left untouched.
    /// </summary>
    public void DoEffectPerLvUpAct(EffectLvUpParam paramData)
    {
        ItemInfo curInfo = DataStore.player.GetItemInfo(mSerial);
        if (curInfo == null || curInfo.SubData == null)
        {
            return;
        }
        view.SetEffectDetailData(curInfo, paramData);
        view.SetEffectInvisible();
    }

    /// <summary>
    /// 判斷是否可強化
    /// </summary>
    /// <param name="info"></param>
    /// <param name="cost"></param>
    /// <param name="isFirst"></param>
    public bool ShowMsgCanLvUp(ItemInfo info, int cost, bool isFirst = false)
    {
        // Turns the CheckCanLvUp code into the matching message. Only code 1 returns true, and
        // codes 2 to 5 show a message and return false.
        int reCode = CheckCanLvUp(info, cost, isFirst);
        switch (reCode)
        {
            case 1:
                return true;
            case 2:
                CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit12);
                break;
            case 3:
                CentralMsg.ShowMsg(GlobalString.Text_EquipmentLevelLimit1);
                break;
            case 4:
                string jumpTo = GlobalString.Button_JumpTo;
                // GoToExchangeMoney is the confirm action, so choosing the jump button opens the
                // game-coin exchange activity.
                SimpleMsgBox.ShowMsg(GlobalString.Text_NoMoney, GoToExchangeMoney, null, SimpleMsgBox.eMsgStyle.MS_OK_CANCEL, string.Empty, jumpTo);
                break;
            case 5:
                // Both callers in this class pass true for isFirst, so this message is reached
                // only from other callers.
                CentralMsg.ShowMsg(GlobalString.GameCoinNotEnough);
                break;
        }
        return false;
    }

    private void GoToExchangeMoney()
    {
        MainUI.ChangePage(MainFuncKind.Activity, ActivitiesKind.GameCoinExchange);
    }
    /// <summary>
    /// Checks run in a fixed order and the first failure wins. For example, an item at level 30
    /// with a player at level 30 returns 2 even if the item is also at its LimitLv.
    /// </summary>
    public int CheckCanLvUp(ItemInfo info, int cost, bool isFirst = false)
    {
        // An item may not reach the player's own level.
        if (info.SubData.Level >= DataStore.player.Level)
        {
            return 2;
        }

        
        // LimitLv is the equipment's own level cap.
        if (info.SubData.Level >= info.equipmentData.LimitLv)
        {
            return 3;
        }

        if (DataStore.player.GameCoin < cost)
        {
            // With isFirst the shortage gives 4, which ShowMsgCanLvUp turns into the exchange
            // prompt. Otherwise it gives 5, a plain central message.
            if (isFirst)
            {
                return 4;//背包遊戲币不足
            }
            else
            {
                return 5;
            }
        }
        return 1;
    }
}
