namespace BattlePlayCommonDefine
{
    /// <summary>
    /// A card before and after a level-up, for the level-up screens.
    /// </summary>
    public class LevelUpCardChgInfo
    {
        public CardInfo oldCardInfo;
        public CardInfo newCardInfo;
    }
}
