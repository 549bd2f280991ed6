/// <summary>
/// Value struct of three ushort fields: BefLv, AddLv and AfLv.
/// </summary>
public struct EffectLvUpParam {
    public ushort BefLv;
    public ushort AddLv;
    public ushort AfLv;
}
