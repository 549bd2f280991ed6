/*
 * Copies DataStore's lines into a new list, so the presenter's removals leave DataStore's own list
 * intact.
 */
using System.Collections.Generic;

public class StoryRepository : IStoryRepository
{
	public IList<StoryData> GetStoryData(int storyID)
	{
		return new List<StoryData>(DataStore.getStoryData(storyID));
	}
}
