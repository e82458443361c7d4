/*
 * Rebuilds a lookup by task id from the serialized StoryTasks list after each deserialize. A later
 * duplicate id replaces an earlier one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

using FluxCore;

public class StoryTaskCollection : ScriptableObject, ISerializationCallbackReceiver
{
    public List<StoryTask> StoryTasks;

    Dictionary<int, StoryTask> TaskToStoryTask = new Dictionary<int, StoryTask>();

    public void OnAfterDeserialize()
    {
        TaskToStoryTask.Clear();
        foreach (StoryTask st in StoryTasks)
        {
            TaskToStoryTask[st.TaskId] = st;
        }
    }

    /// <summary>
    /// An unknown taskId throws KeyNotFoundException.
    /// </summary>
    public StoryTask getStoryTaskByTaskId(int taskId)
    {
        return TaskToStoryTask[taskId];
    }

    public void OnBeforeSerialize()
    {
        
    }
}
