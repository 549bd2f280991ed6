using System.Collections.Generic;

/// <summary>
/// Stages being explored: stage id to the end time of the exploration.
/// </summary>
public class ExploreStage
{
	public Dictionary<int, long> Stage = new Dictionary<int, long>();
}
