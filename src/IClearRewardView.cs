/*
 * Shows clear reward items and switches claiming on or off; two events carry the claim actions
 * outward.
 */
using System;
using System.Collections.Generic;

public interface IClearRewardView {

    event Action OnGetReward;
    event Action OnCheckGetReward;

    void SetData(List<UpdatedItemData> items);
    void EnableGetReward(bool b);
}
