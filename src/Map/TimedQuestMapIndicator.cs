using com.calnero.core.objective;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Marker over a map item whose timed task is running.</summary>
public class TimedQuestMapIndicator : MonoBehaviour
{
    public Text Label;
    public ActiveTask Task { get; private set; }

    public void SetTask(ActiveTask activeTask)
    {
        Task = activeTask;
        if (Label != null) Label.text = "Task " + activeTask.TaskId;
    }
}
