    /// <summary>
    /// Bag function modes, from None at 0 to SellCard at 3.
    /// </summary>
    public enum TBagFuncKind
    {
        None = 0,
        ShowAll,
        Fragment,
        SellCard,
    }
