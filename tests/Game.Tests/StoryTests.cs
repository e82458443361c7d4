/*
 * Plays the story through the real quest, cutscene and popup managers. Each test boots fresh or
 * from progress JSON built by Scene.Progress, advances the engine clock, and checks quest and task
 * states, the running cutscene id, and values ExtendedQuestManager derives from the quest data.
 * Several tests reboot on the same persistentDataPath to check what survives a restart. One test
 * exercises Graph<string> ordering directly.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.quests;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StoryTests
{
	static ExtendedQuestManager Eqm => ExtendedQuestManager.Instance;
	static ActiveQuest Quest(int id) => QuestManager.Instance.activeQuestCollection.FindQuestById(id);
	/// <summary>
	/// Task ids carry their quest in the hundreds, so 201 maps to quest 2, matching the ids
	/// Scene.Progress writes.
	/// </summary>
	static ActiveTask Task(int id) => Quest(id / 100).ActiveTaskList.Find(t => t.TaskId == id);
	/// <summary>
	/// Null while no cutscene is playing.
	/// </summary>
	static string Current => CutsceneManager.Instance.currentCutscene?.CutSceneId;

	/// <summary>Boots a player with saved progress "quest:state:task states ..." (tasks 101, 102...).</summary>
	static void BootWith(string quests)
	{
		Scene.BootWithProgress(Scene.Progress(quests));
		// 0.3 s lets boot-time loading finish before the test asserts anything.
		Engine.Tick(0.3f);
	}

	static void Click(string path) => UI.Click(Scene.Find("MainCanvas").transform, path);

	/// <summary>
	/// The new-player test calls this twice, once for each name prompt.
	/// </summary>
	internal static void EnterName(string name)
	{
		Scene.Find("MainCanvas/PromtOverlay/Input").GetComponent<InputField>().text = name;
		Click("PromtOverlay/OkButton");
	}

	/// <summary>Opens the tasks popup as the player does and clicks the quest's task item.</summary>
	static void DoTask(int quest)
	{
		// Opens the popup as the player would, waits 2 s for it to settle, then clicks the quest's
		// item.
		Scene.Context.Container.Resolve<PopupManager>().Show("TasksPopup");
		Engine.Tick(2f);
		Click("TasksPopup(Clone)/TasksTab/TaskScroller/content/TaskItem" + quest);
	}

	[Fact]
	public void NewPlayerPlaysTheStoryFromQuestToQuest()
	{
		Scene.Boot();
		// 1.5 s after a fresh boot, quest 1 is available and Intro is playing.
		Engine.Tick(1.5f);
		Assert.Equal((QuestStateType.AVAILABLE, "Intro"), (Quest(1).QuestState, Current));
		EnterName("Ada");
		EnterName("Rex");
		Engine.Tick(4.5f);
		DoTask(1);
		Assert.Equal("ChefCooks", Current);
		Engine.Tick(3.2f);
		Assert.Equal("WaiterArrives", Current);
		Engine.Tick(5f);
		DoTask(1);
		Assert.Equal((QuestStateType.DONE, "FirstDish"), (Quest(1).QuestState, Current));
		// Quest 2 does not exist until 2 s after FirstDish starts.
		Assert.Null(Quest(2));
		Engine.Tick(2f);
		Assert.Equal((QuestStateType.AVAILABLE, "SofaOrder"), (Quest(2).QuestState, Current));
		// Rebooting on the same folder keeps task 102 done and quest 2 available.
		Scene.Boot(dataPath: Application.persistentDataPath);
		Engine.Tick(0.3f);
		Assert.Equal((TaskState.DONE, QuestStateType.AVAILABLE), (Task(102).State, Quest(2).QuestState));
	}

	[Fact]
	public void TimedTaskCountsOnOverARestart()
	{
		BootWith("1:FINISHED:DONE,DONE 2:AVAILABLE:CAN_ACTIVE");
		DoTask(2);
		Assert.Equal((TaskState.COUNTDOWN, "SofaOnTheWay"), (Task(201).State, Current));
		Engine.Tick(1.2f);
		Assert.NotNull(Scene.Find("MainCanvas/TasksPopup(Clone)"));
		// Countdown worked example with the 60 s duration: 1.2 + 30 s pass before the quit, and
		// 0.3 + 2 + 0.1 s after the reboot, so 33.6 s have elapsed. The remaining 26.4 s shows as
		// 00:00:26.
		Engine.Tick(30f);
		Engine.Quit();
		Scene.Boot(dataPath: Application.persistentDataPath);
		Engine.Tick(0.3f);
		DoTask(2);
		Engine.Tick(0.1f);
		Assert.Equal("00:00:26", Scene.Find("MainCanvas/TimedTaskPopup(Clone)/TimeLeft").GetComponent<Text>().text);
		// 28 s more passes the end, so SofaArrived plays while the task is still COUNTDOWN. It
		// becomes DONE only when the task item is clicked again.
		Engine.Tick(28f);
		Assert.Equal((TaskState.COUNTDOWN, "SofaArrived"), (Task(201).State, Current));
		Assert.Equal(Timestamp.GetServerDateTime(), Eqm.GetCountdownFinishTimeOfTask(Task(201)));
		Engine.Tick(2f);
		DoTask(2);
		Assert.Equal((TaskState.DONE, QuestStateType.AVAILABLE), (Task(201).State, Quest(3).QuestState));
	}

	[Fact]
	public void SoupUnlockLastsOverARestart()
	{
		// Food "2" stays locked until quest 4's task plays SoupRecipe, and the unlock must survive
		// the reboot.
		BootWith("1:FINISHED:DONE,DONE 2:FINISHED:DONE 3:FINISHED:DONE 4:AVAILABLE:CAN_ACTIVE");
		var foods = Scene.Context.Container.Resolve<FoodManager>();
		Assert.False(foods.IsUnlocked("2"));
		DoTask(4);
		Engine.Tick(1f);
		Assert.Equal("SoupRecipe", Current);
		Assert.True(foods.IsUnlocked("2"));
		Scene.Boot(dataPath: Application.persistentDataPath);
		Engine.Tick(0.3f);
		Assert.True(Scene.Context.Container.Resolve<FoodManager>().IsUnlocked("2"));
	}

	[Fact]
	public void GraphListsAncestorsRootFirstAndMergesLists()
	{
		var g = new Graph<string>();
		g.Add("A", "B");
		g.Add("B", "C");
		Assert.Equal(new[] { "A", "B" }, g.ListToRoot("C"));
		// The merges are not plain joins: [A,B] with [A,C] puts C before B, and [B] with [A,B]
		// brings A ahead of B.
		Assert.Equal(new[] { "A", "C", "B" }, g.ListMerge(new List<string> { "A", "B" }, new List<string> { "A", "C" }));
		Assert.Equal(new[] { "A", "B" }, g.ListMerge(new List<string> { "B" }, new List<string> { "A", "B" }));
		// Each two-letter string is one edge, from its first letter to its second.
		foreach (var e in "XP YP YQ XQ PD QD".Split(' ')) g.Add(e[0] + "", e[1] + "");
		// In this diamond, D's ancestors list the roots Y and X ahead of P and Q.
		Assert.Equal(new[] { "Y", "X", "P", "Q" }, g.ListToRoot("D"));
	}

	[Fact]
	public void LastQuestsPercentagesAndCompletionFollowTheData()
	{
		BootWith("1:FINISHED:DONE,DONE 2:DONE:DONE 3:AVAILABLE:CAN_ACTIVE");
		// With quest 1 finished, quest 2 done and quest 3 available, area 1 and episode 1 both end
		// at quest 3 (area 2 and episode 2 at quest 5), and the episode stands at 60 percent.
		Assert.Equal(new Dictionary<int, int> { { 1, 3 }, { 2, 5 } }, Eqm.AreaLastQuest);
		Assert.Equal(new Dictionary<int, int> { { 1, 3 }, { 2, 5 } }, Eqm.EpisodeLastQuest);
		Assert.Equal((1, 1, 60), (Eqm.ActiveAreaId, Eqm.ActiveEpisodeId, Eqm.EpisodeCompletePercentage));
		Assert.Equal("episode_image_1", Eqm.ActiveEpisodeImage.name);
		Assert.Empty(Eqm.CompletedAreas);
		// Accepting the done quest 2 raises the episode to 100 percent.
		Eqm.AcceptQuest(Quest(2));
		Assert.Equal(100, Eqm.EpisodeCompletePercentage);
		int area = 0, episode = 0;
		// id * 10 + quest id lets one int check both values: 13 means area 1, closed by quest 3.
		Eqm.OnAreaComplete += (id, q) => area = id * 10 + q.Id;
		Eqm.OnEpisodeComplete += (id, q) => episode = id;
		Eqm.CompleteTask(Task(301));
		// Completing task 301 fires the area event but not the episode event, and the percentage
		// restarts at 0.
		Assert.Equal((13, 0, 0), (area, episode, Eqm.EpisodeCompletePercentage));

		BootWith("1:FINISHED:DONE,DONE 2:FINISHED:DONE 3:FINISHED:DONE 4:AVAILABLE:CAN_ACTIVE");
		Assert.Equal((1, 1), (Eqm.CompletedAreas.Single(), Eqm.CompletedEpisodes.Single()));
		// Once all of area 1 is finished, area 2 and episode 2 become active.
		Assert.Equal((2, 2, 0), (Eqm.ActiveAreaId, Eqm.ActiveEpisodeId, Eqm.EpisodeCompletePercentage));
		Assert.Equal("episode_image_2", Eqm.ActiveEpisodeImage.name);
		Assert.Equal(new[] { 1, 2, 3, 4, 5 }, Eqm.GetBackTraceQuests(5));
		// Skip(7) drops the earlier scenes in the back-trace, leaving its last two.
		Assert.Equal(new[] { "DayEnds", "NewPlace" }, Eqm.GetBackTraceCutScenes(4).Skip(7));
	}

	[Fact]
	public void CompletedScenesStopAtTheFirstTaskNotDone()
	{
		// Quest 1's first task is done and the second is not, so the completed scenes stop before
		// the second task's scenes.
		BootWith("1:AVAILABLE:DONE,CAN_ACTIVE");
		Assert.Equal(new[] { "Intro", "ChefCooks", "WaiterArrives" }, Eqm.GetCompletedCutSceneList());

		BootWith("1:FINISHED:DONE,DONE 2:AVAILABLE:COUNTDOWN");
		var first = new[] { "Intro", "ChefCooks", "WaiterArrives", "FirstDish", "SofaOrder", "SofaOnTheWay" };
		Assert.Equal(first, Eqm.GetCompletedCutSceneList());
		// Only after the refresh to COUNTDOWNDONE does SofaArrived join the completed list.
		Eqm.RefreshTimedTaskStatus(Task(201));
		Assert.Equal(TaskState.COUNTDOWNDONE, Task(201).State);
		Assert.Equal(first.Append("SofaArrived"), Eqm.GetCompletedCutSceneList());
	}

	[Fact]
	public void TimeUpSceneWaitsForTheRunningCutsceneOrTheOpenPopup()
	{
		BootWith("1:FINISHED:DONE,DONE 2:AVAILABLE:CAN_ACTIVE");
		Assert.Equal(60f, ((PayXStarWaitYMinute)Task(201).taskBase).duration);
		bool started = false;
		int timeUp = 0;
		Eqm.OnTimedTaskComplete += id => timeUp = id;
		// The timer plays SofaOnTheWay at once, but the callback runs only after the 1.2 s tick.
		Eqm.StartQuestTimer(Task(201), () => started = true);
		Assert.Equal((TaskState.COUNTDOWN, "SofaOnTheWay", false), (Task(201).State, Current, started));
		Assert.True(Eqm.IsAnyTimedTaskRunning());
		Assert.Equal(Timestamp.GetServerDateTime().AddSeconds(60), Eqm.GetCountdownFinishTimeOfTask(Task(201)));
		Engine.Tick(1.2f);
		Assert.True(started);
		// At 58.7 s, DayEnds is started by hand. At 60.2 s the time-up event has fired, but
		// DayEnds keeps playing, and SofaArrived follows 1.2 s later.
		Engine.Tick(57.5f);
		CutsceneManager.Instance.PlayCutsceneByName("DayEnds");
		Engine.Tick(1.5f);
		Assert.Equal((201, "DayEnds"), (timeUp, Current));
		Assert.False(Eqm.IsAnyTimedTaskRunning());
		Engine.Tick(1.2f);
		Assert.Equal("SofaArrived", Current);
		Engine.Tick(2f);

		var popups = Scene.Context.Container.Resolve<PopupManager>();
		// With a popup open, the time-up scene is held even after 61 s. It plays as soon as the
		// popup is hidden.
		var popup = popups.Show("ConnectionFailPopup");
		Eqm.StartQuestTimer(Task(201), () => { });
		Engine.Tick(61f);
		Assert.Null(Current);
		popups.Hide(popup.GetComponent<BasePopup>());
		Engine.Tick(0.1f);
		Assert.Equal("SofaArrived", Current);
		Assert.False(popups.IsAnyPopupOpen());
	}
}
