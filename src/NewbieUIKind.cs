/// <summary>
/// Tutorial UI targets numbered from MainUI at 1, with no 0 member.
/// </summary>
public enum NewbieUIKind
{
    MainUI = 1,
    HomeUI,
    TeamMenuUI,
    CardDetailUI,
    CardList,
    CardLvUpUI,
    DisassembleUI,
    CardLvUpAniView,
    QuestView,
    QuestDetailView,
    BattlePrepair,
    EquipmentList,
    EquipemntLvUp,
    StoreView,
    GachaResultMsg,
    MercenaryUI,
    CardCombineList,
    BattleScene,
    ShipSystemUI,
    CardRefine,
    /// <summary>
    /// The explicit values keep the sequence unbroken: CardRefine is 20, CardRefineSp 21,
    /// CardRefineAni 22 and CardRefineSpAni 23, and BagCommonUI continues at 24.
    /// </summary>
    CardRefineAni = 22,
    CardRefineSp = 21,
    CardRefineSpAni = 23,
    BagCommonUI,
    GiftListUI,
    SimpleMsgBox,
    ExploreUI,
}
