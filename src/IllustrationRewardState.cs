/// <summary>
/// Reward claim states for an illustration entry. IllustrationRewardData bundles one of them with
/// tab and item data.
/// </summary>
public enum IllustrationRewardState
{
    HadGot = 0, //已領獎
    Enough = 1, //素材足夠
    NotEnough = 2, //素材不足
}

public struct IllustrationRewardData
{
    public IllustrationsTabData tabData;
    public ItemData itemData;
    public IllustrationRewardState state;
}
