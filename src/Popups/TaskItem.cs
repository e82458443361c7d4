using System.Linq;
using com.calnero.core.objective;
using com.calnero.localization.ui;
using com.calnero.quests;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>One quest in the tasks tab, showing its current task; a click does that task.</summary>
public class TaskItem : MonoBehaviour
{
    [SerializeField] private LocalizedLabelUI DescriptionLabel;
    [SerializeField] private Text StateText;
    [SerializeField] private Button Button;
    [SerializeField] private float EnterTime = .5f;
    [SerializeField] private float ExitTime = .35f;

    private TasksPopup _tasksPopup;

    public ActiveQuest ActiveQuest { get; private set; }

    /// <summary>The first task not completed, by order; the last one when all are.</summary>
    public ActiveTask CurrentTask
    {
        get
        {
            var tasks = ActiveQuest.ActiveTaskList.OrderBy(t => t.TaskInfo.Order).ToList();
            return tasks.FirstOrDefault(t => !t.IsCompleted()) ?? tasks.LastOrDefault();
        }
    }

    public void Init(ActiveQuest activeQuest, TasksPopup tasksPopup)
    {
        ActiveQuest = activeQuest;
        _tasksPopup = tasksPopup;
        name = "TaskItem" + activeQuest.Id;
        var task = CurrentTask;
        if (task != null)
        {
            DescriptionLabel.SetLocalizationTextKey(task.TaskInfo.Description);
            StateText.text = task.State.ToString();
        }
        Button.onClick.AddListener(OnClick);
    }

    /// <summary>Does the current task: a timed task starts its timer, a counting-down one opens the timed task popup, any other is completed.</summary>
    private void OnClick()
    {
        var task = CurrentTask;
        if (task == null || task.IsCompleted()) return;
        var questManager = FluxCore.SingletonComponent<ExtendedQuestManager>.Instance;
        questManager.RefreshTimedTaskStatus(task);
        var popupManager = _tasksPopup.PopupManager;
        _tasksPopup.Close();
        if (task.State == TaskState.COUNTDOWN)
            popupManager.Show<TimedTaskPopup>().Init(task, true);
        else if (task.taskBase is PayXStarWaitYMinute && task.State != TaskState.COUNTDOWNDONE)
            questManager.StartQuestTimer(task, () => popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "TasksTab")));
        else
            questManager.CompleteTask(task);
    }

    public void PlayEnterAnimation()
    {
        transform.DOScale(Vector3.one, EnterTime).SetEase(Ease.OutBack);
    }

    /// <summary>Shrinks away and is destroyed.</summary>
    public void PlayExitAnimation()
    {
        Button.interactable = false;
        transform.DOScale(Vector3.zero, ExitTime).OnComplete(() => Destroy(gameObject));
    }

    public void SetInteraction(bool value)
    {
        Button.interactable = value;
    }
}
