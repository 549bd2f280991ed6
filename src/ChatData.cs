/*
 * Plain record pairing an index with an array of story indexes.
 */
using UnityEngine;

public class ChatData
{
    public int Idx;
    public int[] StoryIdx;
}
