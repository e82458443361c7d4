/*
 * Builds per-area and per-episode dependency graphs of story quests from two loaded collections,
 * then combines them with the quest manager's active quest list to work out which areas and
 * episodes are complete, which area and episode are active, and how much of the active episode is
 * done. After initialization it reacts to quest and task refresh callbacks: a quest turning
 * AVAILABLE plays its first task's pre-scene, and a finished task leads to the next task, an
 * episode or area completion callback, or follower quest activation. Timed tasks are time manager
 * entries keyed by a prefix plus the task id, and their expiry plays a time-up cutscene. A list of
 * already reached cutscenes is built lazily and cached until the next refresh. Nearly every method
 * reads StoryTasks, StoryQuests or the graphs, which are only set during InitializeManager.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using com.calnero.core.assetloader;
using com.calnero.core.assetloader.AssetLoaderService;
using com.calnero.core.localization;
using com.calnero.core.objective;
using com.calnero.core.quest;
using com.calnero.managers;
using com.calnero.managers.exchangeManager;
using com.calnero.quests;
using com.calnero.requirements;
using FluxCore;
using RSG;
using UnityEngine;
using Zenject;
using Debug = UnityEngine.Debug;

/// <summary>
/// Registered as a delegate with both the quest manager and the time manager in Subscribe, and
/// removed from both in CancelSubscription.
/// </summary>
public class ExtendedQuestManager : BaseManager<ExtendedQuestManager>, IQuestSubscriber, ITimeRegister
{
    /// <summary>
    /// These fields are filled by Zenject field injection and must be set before Subscribe,
    /// StartQuestTimer or any cutscene playback runs.
    /// </summary>
    [Inject]
    private CutsceneManager cutsceneManager;

    [Inject]
    private TimeManager timeManager;

    [Inject]
    private PopupManager popupManager;

    [Inject]
    private EpisodeDataManager episodeDataManager;
    
    /// <summary>
    /// Resource paths passed to AssetLoader.ReadCollection in Load.
    /// </summary>
    private const string TaskCollectionPath = "StoryTasks";
    private const string QuestCollectionPath = "StoryQuests";
    /// <summary>
    /// Both collections stay null until the loader callbacks in Load assign them; InitializeManager
    /// waits for all pending assets before ComposeGraphs reads them.
    /// </summary>
    private StoryTaskCollection StoryTasks;
    private StoryQuestCollection StoryQuests;
    
    /// <summary>
    /// Timer keys are this prefix followed by the task id, so task 42 uses "TimedTasks_42";
    /// onTimeFinish strips the prefix and parses the rest back into the id.
    /// </summary>
    private const string TimedTaskPrefix = "TimedTasks_";
    
    /// <summary>
    /// ActivateNextQuest without explicit ids refuses to look for new quests once 5 or more quests
    /// are AVAILABLE.
    /// </summary>
    private int ActiveQuestLimit = 5;

    /// <summary>
    /// One graph per area id whose nodes are quest ids, with an edge from each prerequisite quest
    /// to the quest that requires it when both are in the same area.
    /// </summary>
    private Dictionary<int, Graph<int>> AreaQuestGraphs = new Dictionary<int, Graph<int>>();
    /// <summary>
    /// Maps an area id to the quest whose ListToRoot list plus the quest itself accounts for every
    /// node in that area's graph.
    /// </summary>
    public Dictionary<int, int> AreaLastQuest = new Dictionary<int, int>();

    /// <summary>
    /// A value of 0 is treated as unset: ComposeGraphs skips the percentage and image step unless
    /// both this and ActiveEpisodeId are non-zero.
    /// </summary>
    public int ActiveAreaId;

    private Dictionary<int, Graph<int>> EpisodeQuestGraphs = new Dictionary<int, Graph<int>>();
    public Dictionary<int, int> EpisodeLastQuest = new Dictionary<int, int>();
    public int ActiveEpisodeId;
    /// <summary>
    /// Sum of StoryTask percentages for tasks of finished quests; TaskRefreshed treats a value of
    /// 100 or more as the episode being complete.
    /// </summary>
    public int EpisodeCompletePercentage;

    /// <summary>
    /// Starts true so the first GetCompletedCutSceneList call builds the list; both refresh
    /// callbacks set it back to true.
    /// </summary>
    private bool isQuestlistDirty = true;
    private List<string> _completeCutsceneList;

    public List<int> CompletedAreas = new List<int>();
    public List<int> CompletedEpisodes = new List<int>();

    /// <summary>
    /// Each callback is invoked only when non-null; CompleteEpisode skips its own ActivateNextQuest
    /// call whenever it invokes one of the completion callbacks.
    /// </summary>
    public Action<int, ActiveQuest> OnEpisodeComplete;
    public Action<int, ActiveQuest> OnAreaComplete;
    public Action<int, ActiveQuest> OnActiveAreaChanged;
    public Action<int> OnTimedTaskComplete;

    public Sprite ActiveEpisodeImage;
    
    //inherited methods
    public override void AddDelegate(ISubscriber subscriber)
    {

    }

    public override void RemoveDelegate(ISubscriber subscriber)
    {

    }


    //Initialize
    protected override IEnumerator InitializeManager()
    {
        yield return WaitForActivation();
        Subscribe();

        // Load only starts the reads, so the WaitWhile below is what keeps ComposeGraphs from
        // running before both collections are assigned.
        Load();

        yield return new WaitWhile(IsWaitingAnyAsset);

        ComposeGraphs();
        // Readiness is signalled only after the graphs, completion lists and active ids have been
        // computed.
        SetManagerReady();
    }

    //Initialize steps
    private void Load()
    {
        // Each callback stores the collection once its read completes.
        AssetLoader.ReadCollection<StoryTaskCollection>(TaskCollectionPath, c => StoryTasks = c);
        AssetLoader.ReadCollection<StoryQuestCollection>(QuestCollectionPath, c => StoryQuests = c);
    }

    /// <summary>
    /// Runs once during initialization and fills the graphs, last-quest maps, completion lists,
    /// active ids, percentage and episode image, in that order.
    /// </summary>
    private void ComposeGraphs()
    {
        foreach (StoryQuest storyQuest in StoryQuests.StoryQuests)
        {
            // The area and episode get a graph even if the quest is skipped below for missing
            // quest data.
            if (!AreaQuestGraphs.ContainsKey(storyQuest.AreaId))
                AreaQuestGraphs.Add(storyQuest.AreaId, new Graph<int>());
            
            if (!EpisodeQuestGraphs.ContainsKey(storyQuest.EpisodeId))
                EpisodeQuestGraphs.Add(storyQuest.EpisodeId, new Graph<int>());

            // A story quest without quest data is logged and contributes no nodes or edges.
            if (storyQuest.Quest == null)
            {
                Debug.LogError("ComposeGraphs : Quest with id " + storyQuest.QuestId +
                               " is missing. (Check if quest has task defined in it) dependency: " + storyQuest.QuestId);
                continue;
            }
            // Only QUEST-type requirements form edges; each one's Value is the prerequisite quest
            // id.
            List<Requirement> questRequirements = storyQuest.Quest.Requirements.FindAll(r => r.Type == RequirementType.QUEST);
            
            // A quest with no quest prerequisites is added as a standalone node, making it a root
            // of its area and episode graphs.
            if (questRequirements.Count == 0)
            {
                AreaQuestGraphs[storyQuest.AreaId].Add(storyQuest.QuestId);
                EpisodeQuestGraphs[storyQuest.EpisodeId].Add(storyQuest.QuestId);
            }
            else
            {
                foreach (Requirement questRequirement in questRequirements)
                {
                    // Edges are added only between quests in the same area, and episode edges also
                    // need the same episode; prerequisites in another area add nothing here.
                    if (StoryQuests.GetStoryQuestByQuestId(storyQuest.QuestId).AreaId == StoryQuests.GetStoryQuestByQuestId(questRequirement.Value).AreaId)
                    {
                        AreaQuestGraphs[storyQuest.AreaId].Add(questRequirement.Value, storyQuest.QuestId);
                    
                        if(StoryQuests.GetStoryQuestByQuestId(storyQuest.QuestId).EpisodeId == StoryQuests.GetStoryQuestByQuestId(questRequirement.Value).EpisodeId)
                            EpisodeQuestGraphs[storyQuest.EpisodeId].Add(questRequirement.Value, storyQuest.QuestId);
                    }
                }
            }
        }

        // A quest is the last one when all other nodes are its ancestors: in a 4-node chain A to B
        // to C to D, ListToRoot(D) lists 3 quests and 3 + 1 equals the Count of 4.
        foreach (KeyValuePair<int, Graph<int>> Area in AreaQuestGraphs)
        {
            foreach (KeyValuePair<int, Dictionary<int, StoryQuest>> storyQuestList in StoryQuests.GetStoryQuestsByArea(Area.Key))
            {
                foreach (KeyValuePair<int, StoryQuest> storyQuest in storyQuestList.Value)
                {
                    if (Area.Value.ListToRoot(storyQuest.Key).Count + 1 == Area.Value.Count)
                        AreaLastQuest[Area.Key] = storyQuest.Key;

                    // The key of each inner group is used as the episode id, so every episode
                    // returned for the area must have a graph in EpisodeQuestGraphs.
                    if (EpisodeQuestGraphs[storyQuestList.Key].ListToRoot(storyQuest.Key).Count + 1 == EpisodeQuestGraphs[storyQuestList.Key].Count)
                        EpisodeLastQuest[storyQuestList.Key] = storyQuest.Key;
                }
            }
        }
        
        // An episode counts as complete when its last quest is FINISHED or CLOSED; ActiveEpisodeId
        // ends at the last such episode in dictionary order and may be overwritten below.
        foreach (KeyValuePair<int,int> EpisodeLastQuestpair in EpisodeLastQuest)
        {
            ActiveQuest quest = QuestManager.Instance.activeQuestCollection.FindQuestById(EpisodeLastQuestpair.Value);
            
            if(quest == null)
                continue;
            
            if (quest.QuestState == QuestStateType.FINISHED || quest.QuestState == QuestStateType.CLOSED)
            {
                CompletedEpisodes.Add(EpisodeLastQuestpair.Key);
                ActiveEpisodeId = EpisodeLastQuestpair.Key;
            }
        }
        
        // Same completion test for areas, with ActiveAreaId ending at the last completed area in
        // dictionary order.
        foreach (KeyValuePair<int,int> AreaLastQuestpair in AreaLastQuest)
        {
            ActiveQuest quest = QuestManager.Instance.activeQuestCollection.FindQuestById(AreaLastQuestpair.Value);
            
            if(quest == null)
                continue;
            
            if (quest.QuestState == QuestStateType.FINISHED || quest.QuestState == QuestStateType.CLOSED)
            {
                CompletedAreas.Add(AreaLastQuestpair.Key);
                ActiveAreaId = AreaLastQuestpair.Key;
            }
        }

        // The active area and episode come from the first ACCEPTED quest, else the first AVAILABLE
        // quest, else the first area and episode in dictionary order not marked complete.
        ActiveQuest ActiveQuest = QuestManager.Instance.activeQuestCollection.ActiveQuestList.Find(q=>q.QuestState == QuestStateType.ACCEPTED);
        
        if (ActiveQuest != null)
        {
            ActiveAreaId = StoryQuests.GetStoryQuestByQuestId(ActiveQuest.Id).AreaId;
            ActiveEpisodeId = StoryQuests.GetStoryQuestByQuestId(ActiveQuest.Id).EpisodeId;
        }
        else
        {
            ActiveQuest = QuestManager.Instance.activeQuestCollection.ActiveQuestList.Find(q=>q.QuestState == QuestStateType.AVAILABLE);
        
            if (ActiveQuest != null)
            {
                ActiveAreaId = StoryQuests.GetStoryQuestByQuestId(ActiveQuest.Id).AreaId;
                ActiveEpisodeId = StoryQuests.GetStoryQuestByQuestId(ActiveQuest.Id).EpisodeId;
            }
            else
            {
                foreach (KeyValuePair<int,Graph<int>> area in AreaQuestGraphs)
                {
                    if (!CompletedAreas.Contains(area.Key))
                    {
                        ActiveAreaId = area.Key;
                        break;
                    }
                }

                foreach (KeyValuePair<int,Graph<int>> episode in EpisodeQuestGraphs)
                {
                    if (!CompletedEpisodes.Contains(episode.Key))
                    {
                        ActiveEpisodeId = episode.Key;
                        break;
                    }
                }
                
                // This error is logged whenever neither an accepted nor an available quest exists,
                // even if the loops above found an incomplete area and episode.
                LogManager.sendLogErrorEvent("Could not find any Quest for episode and area referance");
            }
        }

        // The percentage is recomputed from scratch, not added to any earlier value.
        EpisodeCompletePercentage = 0;
        
        if (ActiveAreaId != 0 && ActiveEpisodeId != 0)
        {
            // Only FINISHED quests of the active area and episode count, CLOSED ones do not; two
            // finished quests with task percentages 20 + 30 and 25 give 75.
            foreach (KeyValuePair<int, StoryQuest> storyQuestKeyValuePair in StoryQuests.GetStoryQuestsByEpisode(ActiveAreaId, ActiveEpisodeId))
            {
                ActiveQuest activeQuest = QuestManager.Instance.activeQuestCollection.FindQuestById(storyQuestKeyValuePair.Key);

                if (activeQuest == null)
                    continue;
                
                if (activeQuest.QuestState == QuestStateType.FINISHED)
                {
                    foreach (Task taskQuestInfoTask in activeQuest.questInfo.Tasks)
                    {
                        EpisodeCompletePercentage += StoryTasks.getStoryTaskByTaskId(taskQuestInfoTask.Id).Percentage;
                    }
                }
            }

            // The episode image is loaded here only when both active ids are non-zero.
            SetActiveEpisodeImage();
        }
    }

    private void SetActiveEpisodeImage()
    {
        // The sprite path ends with the episode data id, so id 3 loads
        // "EpisodeImages/episode_image_3"; Resources.Load returns null when no such sprite exists.
        ActiveEpisodeImage = Resources.Load<Sprite>("EpisodeImages/episode_image_" + episodeDataManager.GetEpisodeById(ActiveEpisodeId).id);
    }
    /// <summary>
    /// Collects, in trace order and then by task Order, each task's non-empty pre, time-start,
    /// time-up and post scene ids; duplicates are kept, and quest definitions come from
    /// questCollection rather than the active quests.
    /// </summary>
    public List<string> GetBackTraceCutScenes(int questId, bool includeSelf = true)
    {
        List<int> quests = GetBackTraceQuests(questId, includeSelf);

        List<string> cutScenes = new List<string>();
        
        foreach (int quest in quests)
        {
            Quest q = QuestManager.Instance.questCollection.FindQuestById(quest);
            foreach (Task questTask in q.Tasks.OrderBy(t=>t.Order))
            {
                if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(questTask.Id).PreSceneId))
                    cutScenes.Add(StoryTasks.getStoryTaskByTaskId(questTask.Id).PreSceneId);
                
                if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(questTask.Id).TimeStartSceneId))
                    cutScenes.Add(StoryTasks.getStoryTaskByTaskId(questTask.Id).TimeStartSceneId);

                if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(questTask.Id).TimeUpSceneId))
                    cutScenes.Add(StoryTasks.getStoryTaskByTaskId(questTask.Id).TimeUpSceneId);
                
                if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(questTask.Id).PostSceneId))
                    cutScenes.Add(StoryTasks.getStoryTaskByTaskId(questTask.Id).PostSceneId);
            }
        }

        return cutScenes;
    }
    
    /// <summary>
    /// Lists the quests leading up to questId: for every area whose id is lower than the quest's
    /// area, that area's chain to its last quest and then the last quest itself, followed by the
    /// quest's own ancestors.
    /// </summary>
    public List<int> GetBackTraceQuests(int questId, bool includeSelf = true)
    {
        StoryQuest storyQuest = StoryQuests.GetStoryQuestByQuestId(questId);


        List<int> questTraceList = new List<int>();
        
        // Areas are visited in dictionary order rather than sorted by id, and each lower area
        // needs an AreaLastQuest entry or the indexer throws KeyNotFoundException; for a quest in
        // area 3 the result is area 1's chain, area 2's chain, then its own ancestors.
        foreach (KeyValuePair<int,Graph<int>> area in AreaQuestGraphs)
        {
            if (area.Key < storyQuest.AreaId)
            {
                questTraceList.AddRange(area.Value.ListToRoot(AreaLastQuest[area.Key]));
                questTraceList.Add(AreaLastQuest[area.Key]);
            }
        }
        
        // Within the quest's own area only its ancestors are listed; the quest itself is appended
        // only when includeSelf is true.
        questTraceList.AddRange(AreaQuestGraphs[storyQuest.AreaId].ListToRoot(questId));
        
        if (includeSelf)
            questTraceList.Add(questId);

        return questTraceList;
    }

    /// <summary>
    /// Returns the timer's begin date plus its duration, so an entry begun at 12:00 with 900
    /// seconds finishes at 12:15.
    /// </summary>
    public DateTime GetCountdownFinishTimeOfTask(ActiveTask activeTask)
    {
        // A task not in COUNTDOWN is logged and gets the local DateTime.Now rather than the server
        // time used below.
        if(activeTask.State != TaskState.COUNTDOWN)
        {
            Debug.LogError(activeTask + " task not in Countdown");
            return DateTime.Now;
        }
        
        ActiveTimeEntry timeData = timeManager.getActiveEntry(gameObject, TimedTaskPrefix + activeTask.TaskId);
        
        // A timer whose entry has already ended finishes now.
        if (timeData == null)
            return Timestamp.GetServerDateTime();

        return timeData.beginDate.AddSeconds(timeData.durationSeconds);
    }
    
    /// <summary>
    /// Returns true on the first task of any active quest that has a timer entry, whatever that
    /// task's state.
    /// </summary>
    public bool IsAnyTimedTaskRunning()
    {
        foreach (ActiveQuest activeQuest in QuestManager.Instance.activeQuestCollection.ActiveQuestList)
        {
            foreach (ActiveTask activeQuestActiveTask in activeQuest.ActiveTaskList)
            {
                if (timeManager.activeEntryExists(gameObject, TimedTaskPrefix + activeQuestActiveTask.TaskId))
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Moves a COUNTDOWN task to COUNTDOWNDONE once its timer entry is gone; tasks in any other
    /// state, or with a live entry, are left as they are.
    /// </summary>
    public void RefreshTimedTaskStatus(ActiveTask activeTask)
    {
        if(activeTask.State == TaskState.COUNTDOWN)
        {
            ActiveTimeEntry activeTimeEntry = timeManager.getActiveEntry(gameObject, TimedTaskPrefix + activeTask.TaskId);

            if (activeTimeEntry == null)
            {
                SetTaskState(activeTask, TaskState.COUNTDOWNDONE);
            }
        }
    }
    
    /// <summary>
    /// Explicit ids are all activated regardless of ActiveQuestLimit and the call returns true; an
    /// empty list is handled like null.
    /// </summary>
    public bool ActivateNextQuest(List<int> ids = null)
    {
        if (ids != null && ids.Count > 0)
        {
            foreach (int id in ids)
            {
                QuestManager.Instance.ActivateQuest(QuestManager.Instance.questCollection.FindQuestById(id));
            }

            return true;
        }

        if (GetActiveQuests(QuestStateType.AVAILABLE).Count >= ActiveQuestLimit)
            return false;

        return QuestManager.Instance.CheckForNewAvailableQuests();
    }

    public void CompleteTask(ActiveTask task)
    {
        QuestManager.Instance.FinishTask(task);
    }

    public void SetTaskState(ActiveTask task, TaskState state)
    {
        QuestManager.Instance.SetTaskState(task, state);
    }
    
    /// <summary>
    /// First throws InvalidOperationException when every task is completed, so callers need at
    /// least one open task.
    /// </summary>
    public ActiveTask GetActiveTask(ActiveQuest activeQuest)
    {
         return activeQuest.ActiveTaskList.FindAll(t => t.IsCompleted() == false).OrderBy(t => t.TaskInfo.Order).First();
    }
    
    /// <summary>
    /// Last throws InvalidOperationException when no task is completed yet.
    /// </summary>
    public ActiveTask GetLastCompletedTask(ActiveQuest activeQuest)
    {
        return activeQuest.ActiveTaskList.FindAll(t => t.IsCompleted()).OrderBy(t => t.TaskInfo.Order).Last();
    }

    /// <summary>
    /// The task must have the Y parameter, whose value is read as minutes in invariant culture, so
    /// "1.5" gives a 90 second timer under the prefixed key.
    /// </summary>
    public void StartQuestTimer(ActiveTask activeTask, Action afterTimeStartScene)
    {
        StoryTask storyTask = StoryTasks.getStoryTaskByTaskId(activeTask.TaskInfo.Id);

        TaskParameter taskParameter = activeTask.TaskInfo.TaskParameters.Find(taskParameter1 => taskParameter1.Key == PayXStarWaitYMinute.YParameterName);

        float duration = float.Parse(taskParameter.Value, CultureInfo.InvariantCulture) * 60;
        timeManager.startTimeEntry(gameObject, TimedTaskPrefix + activeTask.TaskId, duration);
        
        // The timer is started and the task set to COUNTDOWN before any cutscene, and
        // afterTimeStartScene runs only after the time-start scene's promise resolves, or at once
        // when there is none.
        SetTaskState(activeTask, TaskState.COUNTDOWN);
        
        if (!string.IsNullOrEmpty(storyTask.TimeStartSceneId))
        {
            cutsceneManager.PlayCutsceneByName(storyTask.TimeStartSceneId).Then(()=>afterTimeStartScene());
        }
        else
        {
            afterTimeStartScene();
        }
    }

    /// <summary>
    /// Moves the quest straight to FINISHED and persists the quest manager state.
    /// </summary>
    public void AcceptQuest(ActiveQuest q)
    {
        q.ChangeState(QuestStateType.FINISHED);
        QuestManager.Instance.Save();
    }
    
    public List<ActiveQuest> GetActiveQuests()
    {
        return QuestManager.Instance.activeQuestCollection.ActiveQuestList;
    }

    public List<ActiveQuest> GetActiveQuests(QuestStateType state)
    {
        return QuestManager.Instance.activeQuestCollection.ActiveQuestList.FindAll(q => q.QuestState == state);
    }

    public List<ActiveQuest> GetActiveQuests(List<QuestStateType> states)
    {
        return QuestManager.Instance.activeQuestCollection.ActiveQuestList.FindAll(q => states.Contains(q.QuestState));
    }

    /// <summary>
    /// A call with a single state binds to the single-state overload; only other argument counts
    /// come through here and reuse the list overload.
    /// </summary>
    public List<ActiveQuest> GetActiveQuests(params QuestStateType[] states)
    {
        return GetActiveQuests(new List<QuestStateType>(states));
    }

    /// <summary>
    /// Returns the cached list while nothing has been refreshed; the returned list is the cached
    /// instance itself, so changing it changes later results.
    /// </summary>
    public List<string> GetCompletedCutSceneList()
    {
        if(!isQuestlistDirty)
            return _completeCutsceneList;
        
        // Ids of FINISHED and CLOSED quests; the ones reached by an open quest's back trace are
        // removed below so their scenes are not added twice.
        List<int> finishedQuestList = QuestManager.Instance.activeQuestCollection.ActiveQuestList.FindAll(q => q.QuestState == QuestStateType.FINISHED || q.QuestState == QuestStateType.CLOSED).Select(q1 => q1.Id).ToList();
        
        List<string> cutScenes = new List<string>();

        // Quests whose state is ordered before CLOSED in the enum are treated as still open here.
        foreach (ActiveQuest activeQuest in QuestManager.Instance.activeQuestCollection.ActiveQuestList.FindAll(q=> q.QuestState < QuestStateType.CLOSED))
        {
            foreach (int i in GetBackTraceQuests(activeQuest.Id))
            {
                if (finishedQuestList.Contains(i))
                {
                    finishedQuestList.Remove(i);
                }
            }

            List<string> backTraceCutScenes = GetBackTraceCutScenes(activeQuest.Id, false);
            
            // When the last scene of the trace is already in the list, the whole trace is assumed
            // present and skipped.
            if (backTraceCutScenes.Count > 0 && !cutScenes.Contains(backTraceCutScenes.Last()))
            {
                foreach (string scene in backTraceCutScenes)
                {
                    if(!cutScenes.Contains(scene))
                        cutScenes.Add(scene);
                }
            }
            
            // Walks the quest's tasks by Order, adding each reached task's scenes and stopping at
            // the first task that is not DONE.
            foreach (ActiveTask activeTask in activeQuest.ActiveTaskList.OrderBy(t=>t.TaskInfo.Order))
            {
                if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).PreSceneId))
                    cutScenes.Add(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).PreSceneId);

                // For tasks of type 2 a COUNTDOWN adds only the time-start scene, COUNTDOWNDONE or
                // DONE adds the time-start and time-up scenes, and any other state ends the walk
                // before the post scene.
                if (activeTask.TaskInfo.Type == 2)
                {
                    if (activeTask.State == TaskState.COUNTDOWN)
                    {
                        if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).TimeStartSceneId))
                            cutScenes.Add(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).TimeStartSceneId);
                    }
                    else if (activeTask.State == TaskState.COUNTDOWNDONE ||
                             activeTask.State == TaskState.DONE)
                    {
                        if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).TimeStartSceneId))
                            cutScenes.Add(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).TimeStartSceneId);
                        
                        if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).TimeUpSceneId))
                            cutScenes.Add(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).TimeUpSceneId);
                    }
                    else
                        break;
                }

                if (activeTask.State == TaskState.DONE)
                {
                    if(!string.IsNullOrEmpty(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).PostSceneId))
                        cutScenes.Add(StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).PostSceneId);
                }
                else
                    break;
            }
        }

        // Finished quests not covered by any open quest's trace add their full trace, including
        // their own scenes.
        if (finishedQuestList.Count > 0)
        {
            foreach (int i in finishedQuestList)
            {
                List<string> backTraceCutScenes = GetBackTraceCutScenes(i);
                
                if (backTraceCutScenes.Count > 0 && !cutScenes.Contains(backTraceCutScenes.Last()))
                {
                    foreach (string scene in backTraceCutScenes)
                    {
                        if(!cutScenes.Contains(scene))
                            cutScenes.Add(scene);
                    }
                }
            }
        }

        isQuestlistDirty = false;
        _completeCutsceneList = cutScenes;
        return cutScenes;
    }

    /// <summary>
    /// Every refresh marks the cutscene list stale; only AVAILABLE and FINISHED change anything
    /// else.
    /// </summary>
    public void QuestRefreshed(ActiveQuest quest)
    {
        isQuestlistDirty = true;

        switch (quest.QuestState)
        {
                case QuestStateType.AVAILABLE:

                    //Quest yeni ActiveArea e atanmis ise,
                    StoryQuest storyQuestOfQuest = StoryQuests.GetStoryQuestByQuestId(quest.Id);
                    if (ActiveAreaId != storyQuestOfQuest.AreaId)
                    {
                        ActiveAreaId = storyQuestOfQuest.AreaId;
                        if (OnActiveAreaChanged != null)
                            OnActiveAreaChanged(ActiveAreaId, quest);
                    }

                    if (ActiveEpisodeId != storyQuestOfQuest.EpisodeId)
                    {
                        ActiveEpisodeId = storyQuestOfQuest.EpisodeId;
                        SetActiveEpisodeImage();
                    }

                    // First throws InvalidOperationException on a quest with no tasks, so the null
                    // check only guards a null entry in the list.
                    ActiveTask t = quest.ActiveTaskList.OrderBy(t1 => t1.TaskInfo.Order).ToList().First();
                    
                    if (t != null)
                    {
                        LogManager.Instance.logAction(200200, t.TaskId);

                        StoryTask tt = StoryTasks.getStoryTaskByTaskId(t.TaskInfo.Id);
                        if(!string.IsNullOrEmpty(tt.PreSceneId))
                            cutsceneManager.PlayCutsceneByName(tt.PreSceneId);
                    }
                    break;
                case QuestStateType.ACCEPTED:
                    break;
                case QuestStateType.REQSTARTED:
                    break;
                case QuestStateType.DONE:
                    break;
                case QuestStateType.CLOSED:
                    break;
                // A finished quest's task percentages are added to the running total, so a quest
                // with tasks of 40 and 35 raises 25 to 100, the value TaskRefreshed treats as the
                // episode being complete.
                case QuestStateType.FINISHED:

                    List<ActiveTask> questActiveTasks = quest.ActiveTaskList;
                    
                    foreach (ActiveTask activeTask in questActiveTasks.OrderBy(t=>t.TaskInfo.Order))
                    {
                        EpisodeCompletePercentage += StoryTasks.getStoryTaskByTaskId(activeTask.TaskId).Percentage;
                    }
                    
                    break;
                case QuestStateType.OPEN:
                    break;
                case QuestStateType.TASK_SAYS_QUEST_SHOULD_BE_CLOSED:
                    break;
                case QuestStateType.TASK_SAYS_QUEST_SHOULD_BE_FINISHED:
                    break;
        }
    }
    
    /// <summary>
    /// Every refresh marks the cutscene list stale; only DONE moves the story on, after the
    /// finished task's post-scene or at once when it has none.
    /// </summary>
    public void TaskRefreshed(ActiveTask task)
    {
        isQuestlistDirty = true;

        switch (task.State)
        {
            case TaskState.LOCKED:
                break;
            case TaskState.CAN_ACTIVE:
                break;
            case TaskState.DONE:
                StoryTask tt = StoryTasks.getStoryTaskByTaskId(task.TaskInfo.Id);
                
                if(!string.IsNullOrEmpty(tt.PostSceneId))
                    cutsceneManager.PlayCutsceneByName(tt.PostSceneId).Then(()=>
                    {
                        // Task orders are assumed to start at 0 with no gaps: with orders 0, 1 and
                        // 2, finishing order 1 gives 3 > 2 and plays order 2's pre-scene, while
                        // finishing order 2 gives 3 > 3, which is false.
                        if (task.activeObjective.ActiveTaskList.Count > task.TaskInfo.Order + 1)
                        {
                            ActiveTask nextTask = task.activeObjective.ActiveTaskList.Find(t=>t.TaskInfo.Order == task.TaskInfo.Order + 1);

                            if (nextTask != null)
                            {
                                LogManager.Instance.logAction(200200, nextTask.TaskId);
                                StoryTask storyTask = StoryTasks.getStoryTaskByTaskId(nextTask.TaskInfo.Id);

                                if (!string.IsNullOrEmpty(storyTask.PreSceneId))
                                {
                                    cutsceneManager.PlayCutsceneByName(storyTask.PreSceneId);
                                }
                            }
                        }
                        else if(EpisodeCompletePercentage >= 100)
                        {
                            // The task's objective must be an ActiveQuest or this cast throws
                            // InvalidCastException.
                            CompleteEpisode((ActiveQuest)task.activeObjective);
                        }
                        else
                        {
                            // Null or empty FollowerQuests makes ActivateNextQuest fall back to
                            // the limit check and the quest manager's own search.
                            ActivateNextQuest(StoryQuests.GetStoryQuestByQuestId(task.activeObjective.Id).FollowerQuests);
                        }
                    });
                else
                {
                    if (task.activeObjective.ActiveTaskList.Count > task.TaskInfo.Order + 1)
                    {
                        ActiveTask nextTask = task.activeObjective.ActiveTaskList.Find(t=>t.TaskInfo.Order == task.TaskInfo.Order + 1);

                        if (nextTask != null)
                        {
                            StoryTask storyTask = StoryTasks.getStoryTaskByTaskId(nextTask.TaskInfo.Id);

                            LogManager.Instance.logAction(200200, nextTask.TaskId);

                            if (!string.IsNullOrEmpty(storyTask.PreSceneId))
                            {
                                cutsceneManager.PlayCutsceneByName(storyTask.PreSceneId);
                            }
                        }
                    }
                    else if(EpisodeCompletePercentage >= 100)
                    {
                        CompleteEpisode((ActiveQuest)task.activeObjective);
                    }
                    else
                    {
                        ActivateNextQuest(StoryQuests.GetStoryQuestByQuestId(task.activeObjective.Id).FollowerQuests);
                    }
                }
                
                break;
            case TaskState.COUNTDOWN:
                break;
            case TaskState.COUNTDOWNDONE:
                break;
        }
    }

    /// <summary>
    /// Raises area completion if the quest ends an area, otherwise episode completion if it ends an
    /// episode, and activates the next quest only when neither callback was invoked.
    /// </summary>
    private void CompleteEpisode(ActiveQuest _quest)
    {
        bool popUpShownOrShouldBeShown = false;
        bool comingNewEpisode = false;
                            
        // A new episode is coming when any episode's last quest is neither accepted nor completed.
        foreach (var EpisodeLastQuestpair in EpisodeLastQuest)
        {
            Quest quest = QuestManager.Instance.questCollection.FindQuestById(EpisodeLastQuestpair.Value);
            if (!(quest.isAccepted || quest.isCompleted))
            {
                comingNewEpisode = true;
                break;
            }
        }
        
        // The area callback takes precedence and receives ActiveAreaId rather than the area looked
        // up for the quest; the percentage is reset only when a new episode is coming.
        if (AreaLastQuest.ContainsValue(_quest.Id))
        {
            if (OnAreaComplete != null)
            {
                popUpShownOrShouldBeShown = true;
                if (comingNewEpisode)
                {
                    EpisodeCompletePercentage = 0;
                }
                OnAreaComplete(ActiveAreaId, _quest);
            }
        }

        // The episode callback fires only when the area callback did not.
        if (EpisodeLastQuest.ContainsValue(_quest.Id) && !popUpShownOrShouldBeShown)
        {
            if (OnEpisodeComplete != null)
            {
                popUpShownOrShouldBeShown = true;
                if (comingNewEpisode)
                {
                    EpisodeCompletePercentage = 0;
                }
                OnEpisodeComplete(ActiveEpisodeId, _quest);
            }
        }

        if (!popUpShownOrShouldBeShown)
        {
            ActivateNextQuest();
        }
    }

    public void Subscribe()
    {
        QuestManager.Instance.TaskRefreshed += TaskRefreshed;
        QuestManager.Instance.AddDelegate(this);
        timeManager.AddDelegate(this);
    }

    /// <summary>
    /// Undoes each registration made in Subscribe.
    /// </summary>
    public void CancelSubscription()
    {
        QuestManager.Instance.TaskRefreshed -= TaskRefreshed;
        QuestManager.Instance.RemoveDelegate(this);
        timeManager.RemoveDelegate(this);
    }

    /// <summary>
    /// Only keys carrying the timed-task prefix are handled; the remainder must parse as an integer
    /// or Int32.Parse throws FormatException, so "TimedTasks_57" gives task 57.
    /// </summary>
    public void onTimeFinish(string subscribeKey, int callTimes = 1)
    {
        if (subscribeKey.Contains(TimedTaskPrefix))
        {
            int taskId = Int32.Parse(subscribeKey.Replace(TimedTaskPrefix, string.Empty));

            if (OnTimedTaskComplete != null)
            {
                // Listeners are notified before the time-up scene is scheduled.
                OnTimedTaskComplete(taskId);
            }
            
            
            StoryTask st = StoryTasks.getStoryTaskByTaskId(taskId);
            if (!string.IsNullOrEmpty(st.TimeUpSceneId))
            {
                // A running cutscene delays the time-up scene until its OnComplete promise
                // resolves, and an open popup queues it in a CutsceneQueuePopup; otherwise it
                // plays at once.
                if (cutsceneManager.IsAnyCutsceneRunning())
                {
                    Debug.Log(st.TimeUpSceneId+" mevcut cutscene bitince oynatılacak.");
                    cutsceneManager.currentCutscene.OnComplete.Then(() => cutsceneManager.PlayCutsceneByName(st.TimeUpSceneId));
                }
                else if (popupManager.IsAnyPopupOpen())
                {
                    Debug.Log(st.TimeUpSceneId+" mevcut popup kapatılınca oynayacak.");
                    popupManager.Queue<CutsceneQueuePopup>(null, null, st.TimeUpSceneId);
                }
                else
                {
                    cutsceneManager.PlayCutsceneByName(st.TimeUpSceneId);
                }
            }
        }
    }
}
