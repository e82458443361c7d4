/*
 * Builds the quest list in the tasks tab and runs its reveal sequence as a coroutine. It first
 * creates items for active and finished quests and sets the episode image, progress slider and day
 * label. Then it waits for the popup's enter animation. After that it accepts the finished quests,
 * animates the slider up to the new percentage, adds the inactive quests as new items and
 * activates them. The popup stays non-interactive until the end. SetInteraction toggles scrolling
 * and the new and active items only; finished items are excluded.
 */
using System.Collections;
using System.Collections.Generic;
using com.calnero.quests;
using com.calnero.sounds;
using DG.Tweening;
using FluxCore;
using FluxCore.Adaptors;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using com.calnero.localization.ui;

public class TasksTab : BaseTab
{
    [Inject] private ExtendedQuestManager extendedQuestManager;
    [Inject] private PopupManager PopupManager;
    [Inject] private SoundManager soundManager;
    [Inject] private EpisodeDataManager episodeDataManager;
    [SerializeField] private TasksPopup TasksPopup;
    [SerializeField] private GameObject SliderParticles;

    [SerializeField] private Text SliderValueText;
    [SerializeField] private Slider DayProgressSlider;
    [SerializeField] private TaskItem TaskItemPrefab;
    [SerializeField] private ScrollRect TaskScroller;
    [SerializeField] private GameObject NewStoriesArea;
    [SerializeField] private LocalizedLabelUI DayText;
    [SerializeField] private Image EpisodeImage;

    private List<TaskItem> finishedQuestsTaskItems = new List<TaskItem>();
    private List<TaskItem> newQuestsTaskItems = new List<TaskItem>();
    private List<TaskItem> activeQuestsTaskItems = new List<TaskItem>();

    private IEnumerator Start()
    {
        // This is turned back on only at the end of the coroutine, after every step has run.
        TasksPopup.SetInteraction(false);

        finishedQuestsTaskItems = new List<TaskItem>();
        newQuestsTaskItems = new List<TaskItem>();
        activeQuestsTaskItems = new List<TaskItem>();
        EpisodeImage.sprite = extendedQuestManager.ActiveEpisodeImage;
        var finishedQuests = extendedQuestManager.GetActiveQuests(QuestStateType.Finished);
        var activeQuests = extendedQuestManager.GetActiveQuests(QuestStateType.Active);
        var newQuests = extendedQuestManager.GetActiveQuests(QuestStateType.Inactive);

        // NewStoriesArea is shown here only when there are no quests at all. It is checked again
        // near the end.
        if (finishedQuests.Count + activeQuests.Count + newQuests.Count == 0)
        {
            NewStoriesArea.SetActive(true);
        }

        foreach (var activeQuest in activeQuests)
        {
            var item = Instantiate<TaskItem>(TaskItemPrefab, TaskScroller.content, false);
            item.Init(activeQuest, TasksPopup);
            activeQuestsTaskItems.Add(item);
        }

        foreach (var activeQuest in finishedQuests)
        {
            var item = Instantiate<TaskItem>(TaskItemPrefab, TaskScroller.content, false);
            item.Init(activeQuest, TasksPopup);
            finishedQuestsTaskItems.Add(item);
        }

        DayProgressSlider.value = extendedQuestManager.EpisodeCompletePercentage;
        // The slider shows the percentage from before the finished quests are accepted. The cast
        // truncates, so 42.7 shows as "%42".
        SliderValueText.text = "%" + (int)DayProgressSlider.value;
        DayText.SetLocalizationTextKey(episodeDataManager.GetEpisodeById(extendedQuestManager.ActiveEpisodeId).name);

        yield return new WaitUntil(() => TasksPopup.EnterAnimationFinished);

        // Every finished quest is accepted and animated in the same frame, so the exit animations
        // overlap, and there is one 0.4-second wait for all of them.
        if (finishedQuestsTaskItems.Count > 0)
        {
            foreach (var taskItem in finishedQuestsTaskItems)
            {
                extendedQuestManager.AcceptQuest(taskItem.ActiveQuest);
                soundManager.PlaySound("5");
                taskItem.PlayExitAnimation(); 
            }
            yield return new WaitForSeconds(.4f);
        }

        // If accepting quests raised the percentage, for example from 40 to 60, the slider moves
        // to it over 0.75 seconds and the label updates on each tween step. The particles stay on
        // for 1.5 seconds in total. The coroutine does not wait for this tween.
        if (extendedQuestManager.EpisodeCompletePercentage > DayProgressSlider.value)
        {
            SliderParticles.gameObject.SetActive(true);
            DOTween.Sequence()
                .Append(DayProgressSlider.DOValue(extendedQuestManager.EpisodeCompletePercentage, .75f)
                    .OnUpdate(() =>
                    {
                        SliderValueText.text = "%" + (int)DayProgressSlider.value;
                    })
                    .SetEase(Ease.OutSine))
                .AppendInterval(.75f)
                .OnComplete(() => { SliderParticles.gameObject.SetActive(false); });
        }

        foreach (var activeQuest in newQuests)
        {
            var item = Instantiate<TaskItem>(TaskItemPrefab, TaskScroller.content, false);
            item.Init(activeQuest, TasksPopup);
            // New items start at zero scale, so they stay hidden until their enter animation
            // plays.
            item.transform.localScale = Vector3.zero;
            newQuestsTaskItems.Add(item);
        }
        if (newQuestsTaskItems.Count > 0)
        {
            foreach (var taskItem in newQuestsTaskItems)
            {
                taskItem.transform.localScale = Vector3.zero;
                soundManager.PlaySound("6");
                // Each new quest is moved from Inactive to Active as its item appears.
                taskItem.ActiveQuest.ChangeState(QuestStateType.Active);
                taskItem.PlayEnterAnimation();
            }
            yield return new WaitForSeconds(.63f);
        }

        // This check leaves out finished quests, so the area is also shown when the only quests
        // were finished ones that have now been accepted.
        if (activeQuests.Count + newQuests.Count == 0)
        {
            NewStoriesArea.SetActive(true);
        }

        TasksPopup.SetInteraction(true);
    }

    public override void OnOpenedByTabClick()
    {
        base.OnOpenedByTabClick();

        // 200214_Hud_Taskpopup
        SingletonComponent<LogManager>.Instance.logAction(200214);
    }

    /// <summary>
    /// Finished-quest items are not toggled here.
    /// </summary>
    public override void SetInteraction(bool value)
    {
        TaskScroller.vertical = value;
        foreach (var taskItem in newQuestsTaskItems)
        {
            taskItem.SetInteraction(value);
        }

        foreach (var taskItem in activeQuestsTaskItems)
        {
            taskItem.SetInteraction(value);
        }
    }
}
