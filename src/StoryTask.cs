/*
 * A serializable record linking a task id to its scene ids; Percentage defaults to 10.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

[Serializable]
public class StoryTask
{
    public string PreSceneId;
    public string PostSceneId;
    public string TimeStartSceneId;
    public string TimeUpSceneId;
    public int TaskId;
    public int Percentage = 10;
}
