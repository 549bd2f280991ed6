/*
 * Contract for the story screen. Clicks come out as an int through OnClickView. Methods set the
 * background, character, text and countdown and trigger story events, and text tweens are on by
 * default.
 */
using System;

public interface IStoryView
{
    event Action<int> OnClickView;

    void SetBackground(StoryData storyData);

    void SetStoryText(string s, bool playTween = true);

    void SetCharacter(StoryData storyData);

    void PlayStory(CharacterSide side, string storyText, bool tween = true, Action callback = null);

    void SetCountDownTime(int t);

    void ShowCountDown(bool b);

    void Close();

    void TriggerStoryEvent(IStoryEvent storyEvent, StoryData data);

    void HideCharacter();
}
