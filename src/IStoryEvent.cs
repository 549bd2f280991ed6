/*
 * Contract for a story effect played on a given GameObject.
 */
using UnityEngine;

public interface IStoryEvent
{
    void Play(UnityEngine.GameObject g);
}
