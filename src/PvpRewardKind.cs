public enum PvpRewardKind
{
    Score, //分數
    Prestige, //聲望
    Rank, //排名
}
