/*
 * Declares a reward hint view that builds children from reward hint data.
 */
using System.Collections.Generic;

public interface IRewardHint {

	void CreateChild(List<RewardHintData> data);
}
