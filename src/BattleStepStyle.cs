/// <summary>
/// Integer codes for battle step targets; the values do not follow declaration order, and no member
/// uses 9.
/// </summary>
public enum BattleStepStyle : int {
    FirstSubIcon = 1,
    SceneRole = 2,
    FunctionBtn1 = 3,
    FunctionBtn2 = 4,
    FunctionBtn3 = 16,
    FunctionBtn4 = 5,
    FunctionBtn5 = 6,
    MercenaryRole = 7,
    ThirdSubIcon = 14,
    ForthSubIcon = 15,
    FifthSubIcon = 8,
    MercenarySkill = 10,
    MercenaryOk = 11,
    HPItem = 12,
    FirstSkill = 13,
    ForthSkill = 17,
    SecondSubIcon = 18,
}
