// Stand-in for the maker's quest framework: quest and task definitions from Resources, the player's quest states in PlayerPrefs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.managers;
using com.calnero.requirements;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using UnityEngine;

namespace com.calnero.requirements
{
    public enum RequirementType { QUEST }

    [Serializable]
    public class Requirement
    {
        public RequirementType Type;
        public int Value;
    }
}

namespace com.calnero.core.objective
{
    public enum TaskState { LOCKED, CAN_ACTIVE, DONE, COUNTDOWN, COUNTDOWNDONE }

    [Serializable]
    public class TaskParameter
    {
        public string Key;
        public string Value;
    }

    [Serializable]
    public class Task
    {
        public int Id;
        public int Order;
        public int Type;
        public string Description;
        public List<TaskParameter> TaskParameters = new List<TaskParameter>();
    }

    /// <summary>Base of the game's task kinds; PrepareParameters reads the task's parameters.</summary>
    public class TaskBase
    {
        public Task TaskInfo;
        public Dictionary<string, string> parameters = new Dictionary<string, string>();

        public virtual void PrepareParameters()
        {
            if (TaskInfo != null)
                foreach (TaskParameter p in TaskInfo.TaskParameters)
                    parameters[p.Key] = p.Value;
        }
    }

    public class ActiveObjective
    {
        public int Id;
        public List<ActiveTask> ActiveTaskList = new List<ActiveTask>();
    }

    public class ActiveTask
    {
        public int TaskId;
        public TaskState State;
        public Task TaskInfo;
        public ActiveObjective activeObjective;
        public TaskBase taskBase;

        public bool IsCompleted() => State == TaskState.DONE;

        public override string ToString() => "Task " + TaskId + " (" + State + ")";
    }
}

namespace com.calnero.quest
{
    public interface IItemVisualBase
    {
        List<Collider> GetVisualColliders3D();
    }
}

namespace com.calnero.quests
{
    /// <summary>States in order; the Pascal names are the tasks tab's names for them.</summary>
    public enum QuestStateType
    {
        OPEN, AVAILABLE, ACCEPTED, REQSTARTED, DONE, TASK_SAYS_QUEST_SHOULD_BE_CLOSED, TASK_SAYS_QUEST_SHOULD_BE_FINISHED, CLOSED, FINISHED,
        Inactive = AVAILABLE, Active = ACCEPTED, Activated = ACCEPTED, Finished = DONE
    }

    [Serializable]
    public class Quest
    {
        public int Id;
        public List<Task> Tasks = new List<Task>();
        public List<Requirement> Requirements = new List<Requirement>();

        /// <summary>The quest is in the player's quest list.</summary>
        [JsonIgnore]
        public bool isAccepted => Active != null;

        [JsonIgnore]
        public bool isCompleted => Active != null && Active.QuestState >= QuestStateType.DONE;

        private ActiveQuest Active => QuestManager.IsManagerActive() ? QuestManager.Instance.activeQuestCollection.FindQuestById(Id) : null;
    }

    [Serializable]
    public class QuestCollection
    {
        public List<Quest> Quests = new List<Quest>();

        public Quest FindQuestById(int id) => Quests.Find(q => q.Id == id);
    }

    public class ActiveQuest : ActiveObjective
    {
        public QuestStateType QuestState;
        public Quest questInfo;

        public void ChangeState(QuestStateType state)
        {
            QuestState = state;
            if (QuestManager.IsManagerActive())
                QuestManager.Instance.QuestChanged(this);
        }

        public override string ToString() => "Quest " + Id + " (" + QuestState + ")";
    }

    public class ActiveQuestCollection
    {
        public List<ActiveQuest> ActiveQuestList = new List<ActiveQuest>();

        public ActiveQuest FindQuestById(int id) => ActiveQuestList.Find(q => q.Id == id);
    }

    public interface IQuestSubscriber : ISubscriber
    {
        void QuestRefreshed(ActiveQuest quest);
    }

    public interface ITaskSubscriber : ISubscriber
    {
        void TaskRefreshed(ActiveTask task);
    }

    public class QuestManager : BaseManager<QuestManager>
    {
        public const string ProgressKey = "QuestManager.Progress";
        private const int TimedTaskType = 2;

        public QuestCollection questCollection;
        public ActiveQuestCollection activeQuestCollection;
        public event Action<ActiveTask> TaskRefreshed;

        private readonly List<ISubscriber> _subscribers = new List<ISubscriber>();
        private readonly List<ActiveQuest> _startingQuests = new List<ActiveQuest>();

        private class SavedTask { public int Id; [JsonConverter(typeof(StringEnumConverter))] public TaskState State; }
        private class SavedQuest { public int Id; [JsonConverter(typeof(StringEnumConverter))] public QuestStateType State; public List<SavedTask> Tasks = new List<SavedTask>(); }
        private class StartingQuests { public List<int> QuestIds = new List<int>(); }

        public static bool IsManagerActive() => HasInstance;

        private void Awake()
        {
            questCollection = ReadJson<QuestCollection>("Quests/QuestCollection") ?? new QuestCollection();
            foreach (Quest q in questCollection.Quests)
            {
                q.Tasks = q.Tasks ?? new List<Task>();
                q.Requirements = q.Requirements ?? new List<Requirement>();
                q.Tasks.ForEach(t => t.TaskParameters = t.TaskParameters ?? new List<TaskParameter>());
            }
            activeQuestCollection = new ActiveQuestCollection();
            string saved = PlayerPrefs.GetString(ProgressKey, "");
            if (!string.IsNullOrEmpty(saved))
            {
                foreach (SavedQuest s in JsonConvert.DeserializeObject<List<SavedQuest>>(saved))
                {
                    Quest quest = questCollection.FindQuestById(s.Id);
                    if (quest == null)
                        continue;
                    ActiveQuest active = Activate(quest, false);
                    active.QuestState = s.State;
                    foreach (SavedTask st in s.Tasks)
                    {
                        ActiveTask task = active.ActiveTaskList.Find(t => t.TaskId == st.Id);
                        if (task != null)
                            task.State = st.State;
                    }
                }
                return;
            }
            // A new player: the starting quests are available at once, their events come once the scene is ready.
            StartingQuests start = ReadJson<StartingQuests>("Quests/StartingQuests");
            if (start != null)
                foreach (int id in start.QuestIds)
                {
                    Quest quest = questCollection.FindQuestById(id);
                    if (quest != null && activeQuestCollection.FindQuestById(id) == null)
                        _startingQuests.Add(Activate(quest, false));
                }
            else
                _startingQuests.AddRange(ActivateAvailable(false));
            Save();
        }

        protected override IEnumerator InitializeManager()
        {
            yield return WaitForActivation();
            yield return new WaitUntil(OtherManagersReady);
            SetManagerReady();
            foreach (ActiveQuest quest in _startingQuests.ToArray())
                RaiseQuest(quest);
            _startingQuests.Clear();
        }

        public override void AddDelegate(ISubscriber subscriber)
        {
            if (!_subscribers.Contains(subscriber))
                _subscribers.Add(subscriber);
        }

        public override void RemoveDelegate(ISubscriber subscriber)
        {
            _subscribers.Remove(subscriber);
        }

        public void ActivateQuest(Quest quest)
        {
            if (quest == null)
            {
                Debug.LogWarning("[QuestManager] ActivateQuest: no such quest");
                return;
            }
            if (activeQuestCollection.FindQuestById(quest.Id) != null)
                return;
            ActiveQuest active = Activate(quest, true);
            Save();
            RaiseQuest(active);
        }

        /// <summary>Activates every quest whose required quests are DONE or later; true when any was.</summary>
        public bool CheckForNewAvailableQuests()
        {
            List<ActiveQuest> activated = ActivateAvailable(true);
            if (activated.Count == 0)
                return false;
            Save();
            foreach (ActiveQuest quest in activated)
                RaiseQuest(quest);
            return true;
        }

        public void FinishTask(ActiveTask task)
        {
            if (task == null || task.State == TaskState.DONE)
                return;
            task.State = TaskState.DONE;
            ActiveQuest quest = task.activeObjective as ActiveQuest;
            ActiveTask next = null;
            bool questDone = false;
            if (quest != null)
            {
                next = quest.ActiveTaskList.Where(t => t.State == TaskState.LOCKED && t.TaskInfo.Order > task.TaskInfo.Order)
                    .OrderBy(t => t.TaskInfo.Order).FirstOrDefault();
                if (next != null)
                    next.State = TaskState.CAN_ACTIVE;
                if (quest.QuestState < QuestStateType.DONE && quest.ActiveTaskList.All(t => t.IsCompleted()))
                {
                    quest.QuestState = QuestStateType.DONE;
                    questDone = true;
                }
            }
            Save();
            RaiseTask(task);
            if (next != null)
                RaiseTask(next);
            if (questDone)
                RaiseQuest(quest);
        }

        public void SetTaskState(ActiveTask task, TaskState state)
        {
            if (state == TaskState.DONE)
            {
                FinishTask(task);
                return;
            }
            task.State = state;
            Save();
            RaiseTask(task);
        }

        public List<int> GetNewQuestIds()
        {
            return activeQuestCollection.ActiveQuestList.Where(q => q.QuestState == QuestStateType.AVAILABLE).Select(q => q.Id).ToList();
        }

        public void Save()
        {
            List<SavedQuest> saved = activeQuestCollection.ActiveQuestList.Select(q => new SavedQuest
            {
                Id = q.Id, State = q.QuestState,
                Tasks = q.ActiveTaskList.Select(t => new SavedTask { Id = t.TaskId, State = t.State }).ToList()
            }).ToList();
            PlayerPrefs.SetString(ProgressKey, JsonConvert.SerializeObject(saved));
            PlayerPrefs.Save();
        }

        internal void QuestChanged(ActiveQuest quest)
        {
            Save();
            RaiseQuest(quest);
        }

        private List<ActiveQuest> ActivateAvailable(bool log)
        {
            List<ActiveQuest> activated = new List<ActiveQuest>();
            foreach (Quest quest in questCollection.Quests)
            {
                if (activeQuestCollection.FindQuestById(quest.Id) != null)
                    continue;
                bool met = quest.Requirements.Where(r => r.Type == RequirementType.QUEST).All(r =>
                {
                    ActiveQuest required = activeQuestCollection.FindQuestById(r.Value);
                    return required != null && required.QuestState >= QuestStateType.DONE;
                });
                if (met)
                    activated.Add(Activate(quest, log));
            }
            return activated;
        }

        private ActiveQuest Activate(Quest quest, bool log)
        {
            ActiveQuest active = new ActiveQuest { Id = quest.Id, questInfo = quest, QuestState = QuestStateType.AVAILABLE };
            int firstOrder = quest.Tasks.Count == 0 ? 0 : quest.Tasks.Min(t => t.Order);
            foreach (Task task in quest.Tasks)
                active.ActiveTaskList.Add(new ActiveTask
                {
                    TaskId = task.Id, TaskInfo = task, activeObjective = active, taskBase = CreateTaskBase(task),
                    State = task.Order == firstOrder ? TaskState.CAN_ACTIVE : TaskState.LOCKED
                });
            activeQuestCollection.ActiveQuestList.Add(active);
            if (log)
                Debug.Log("[QuestManager] quest " + quest.Id + " available");
            return active;
        }

        /// <summary>The game's task kinds live in its own assembly, so they are found by name.</summary>
        private static TaskBase CreateTaskBase(Task task)
        {
            string name = task.Type == TimedTaskType ? "PayXStarWaitYMinute" : "PayXStar";
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null) ?? typeof(TaskBase);
            TaskBase taskBase = (TaskBase)Activator.CreateInstance(type);
            taskBase.TaskInfo = task;
            try
            {
                taskBase.PrepareParameters();
            }
            catch (Exception e)
            {
                Debug.LogError("[QuestManager] task " + task.Id + " parameters: " + e.Message);
            }
            return taskBase;
        }

        private void RaiseQuest(ActiveQuest quest)
        {
            foreach (ISubscriber subscriber in _subscribers.ToArray())
                if (subscriber is IQuestSubscriber s && !(subscriber is UnityEngine.Object o && o == null))
                    s.QuestRefreshed(quest);
        }

        private void RaiseTask(ActiveTask task)
        {
            TaskRefreshed?.Invoke(task);
            foreach (ISubscriber subscriber in _subscribers.ToArray())
                if (subscriber is ITaskSubscriber s && !(subscriber is UnityEngine.Object o && o == null))
                    s.TaskRefreshed(task);
        }

        private static T ReadJson<T>(string path) where T : class
        {
            TextAsset asset = Resources.Load<TextAsset>(path);
            return asset == null ? null : JsonConvert.DeserializeObject<T>(asset.text);
        }
    }
}
