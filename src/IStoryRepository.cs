/*
 * Looks up a list of StoryData entries for one story ID.
 */
using System.Collections;
using System.Collections.Generic;

public interface IStoryRepository {
    IList<StoryData> GetStoryData(int storyID);
}
