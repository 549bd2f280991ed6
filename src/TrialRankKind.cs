/// <summary>
/// Values are implicit from 0 for levels A to D.
/// </summary>
public enum TrialRankKind {
    LevelA, //A级试炼
    LevelB, //B级试炼
    LevelC, //C级试炼
    LevelD, //D级试炼
}
