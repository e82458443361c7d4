/*
 * Checks the tasks popup's cookbook, contacts and tasks tabs, the timed-task popup, and
 * FoodManager's weights for a returning player booted from inline progress JSON. Helpers resolve
 * managers from the scene container, find objects by scene path, and invoke a button's onClick
 * directly. Play runs a single cutscene command through CutsceneManager and sets s_Done when the
 * cutscene finishes. The tests advance Engine.Tick so animations and delayed steps can run, and
 * use Engine.Frame where only one frame is needed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.localization;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using com.calnero.quests;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TasksPopupTests
{
	const string Popup = "MainCanvas/TasksPopup(Clone)", Tab = Popup + "/TasksTab/", Tip = Popup + "/CookbookTab/CookbookTip",
		Bio = Popup + "/ContactsTab/ContactsBio", Timed = "MainCanvas/TimedTaskPopup(Clone)", Hud = "MainCanvas/Hud";

	/// <summary>A returning player with this quest progress (no new-player scene), managers ready.</summary>
	static void Boot(string progress)
	{
		Scene.BootWithProgress(progress);
		// The 2 s tick lets the managers finish loading and the start-up popups settle before any
		// test asserts.
		Engine.Tick(2f);
	}

	static T Get<T>() => Scene.Context.Container.Resolve<T>();
	static GameObject Find(string path) => Scene.Find(path);
	/// <summary>
	/// Invoking onClick runs the listeners even when the button is not interactable. UI.Click goes
	/// through OnPointerClick instead.
	/// </summary>
	static void Click(string path) => Find(path).GetComponent<Button>().onClick.Invoke();
	static string Text(string path) => Find(path).GetComponent<Text>().text;
	/// <summary>
	/// Reports whether the button can be clicked, not whether a popup is open.
	/// </summary>
	static bool Open(string path) => Find(path).GetComponent<Button>().interactable;
	static bool Active(string path) => Find(path).activeSelf;
	static ActiveQuest Quest(int id) => QuestManager.Instance.activeQuestCollection.FindQuestById(id);
	static void Show(string tab) => Get<PopupManager>().Show<TasksPopup>(new TasksPopupData("TasksPopup", tab));
	/// <summary>
	/// Cookbook items are named after their food's name key, such as "CookbookItem food.2.name".
	/// </summary>
	static string Food(int id) => Popup + "/CookbookTab/ScrollRect/content/CookbookItem food." + id + ".name";

	/// <summary>
	/// Shared between Play and the food-unlock test. Each resets it before starting a cutscene.
	/// </summary>
	static bool s_Done;
	static void Play(Type step, string key = null, string value = null)
	{
		s_Done = false;
		var data = new CutsceneCommandData { commandType = step, paramDict = new Dictionary<string, string>() };
		if (key != null) data.paramDict[key] = value;
		// Then runs once the one-command cutscene ends, so s_Done tells whether that command has
		// finished.
		CutsceneManager.Instance.PlayCutSceneByData(new CutsceneData { name = "test", commandDataList = { data } }).Then(() => s_Done = true);
	}

	[Fact]
	public void FoodUnlockFliesInThenClosesTheCookbook()
	{
		Boot("[{\"Id\":1,\"State\":\"ACCEPTED\"}]");
		s_Done = false;
		// SoupRecipe unlocks food "2" and opens the cookbook on it.
		CutsceneManager.Instance.PlayCutsceneByName("SoupRecipe").Then(() => s_Done = true);
		Engine.Tick(0.5f);
		Assert.True(Get<FoodManager>().IsUnlocked("2"));
		var content = Find(Popup + "/CookbookTab/ScrollRect/content").transform;
		Assert.Equal(new[] { 1, 2, 3, 4 }.Select(i => "CookbookItem food." + i + ".name"), Enumerable.Range(0, content.childCount).Select(i => content.GetChild(i).name));
		Assert.Equal("Soup", Text(Food(2) + "/NameArea"));
		var animator = Find(Food(2)).GetComponent<Animator>();
		// While the fly-in animation plays, the new item's animator is held at speed 0 and the
		// close button is locked.
		Assert.Equal(("Cookbook_Item_Animation", 0f), (animator.CurrentState, animator.speed));
		Assert.NotNull(Find("MainCanvas/FoodUnlockAnimation(Clone)"));
		Assert.False(Open(Popup + "/CloseButton"));
		// After 1.2 s the fly-in is gone and the item animation resumes, but the cutscene is not
		// finished yet.
		Engine.Tick(1.2f);
		Assert.Null(Find("MainCanvas/FoodUnlockAnimation(Clone)"));
		Assert.Equal(1f, animator.speed);
		Assert.False(s_Done);
		// 2.2 s more closes the popup, and only then does the cutscene complete.
		Engine.Tick(2.2f);
		Assert.Null(Find(Popup));
		Assert.True(s_Done);
	}

	[Fact]
	public void ContactsListUnlockableCharactersAndOpenABio()
	{
		Boot("[{\"Id\":1,\"State\":\"ACCEPTED\"}]");
		Show("ContactsTab");
		Engine.Tick(0.2f);
		// Inactive items are included, so the locked third contact (Grandma) is listed, with its
		// name hidden.
		var items = Find(Popup + "/ContactsTab/ListItemRect").GetComponentsInChildren<ContactItem>(true);
		Assert.Equal(new[] { "Chef", "Waiter", "Grandma" }, items.Select(i => i.transform.Find("NameContainer").GetComponent<Text>().text));
		Assert.False(items[2].transform.Find("NameContainer").gameObject.activeSelf);
		// Opening Chef's bio hides the list. BackButton shows the list again and hides the bio.
		items[0].GetComponent<Button>().onClick.Invoke();
		Assert.Equal("Runs the kitchen.", Text(Bio + "/DescriptionLabel"));
		Assert.False(Active(Popup + "/ContactsTab/ListItemRect"));
		Click(Bio + "/BackButton");
		Assert.True(Active(Popup + "/ContactsTab/ListItemRect"));
		Assert.False(Active(Bio));
	}

	[Fact]
	public void NewQuestIsIntroducedComesInActiveAndTheTaskMenuOpensOnce()
	{
		Boot("[{\"Id\":1,\"State\":\"AVAILABLE\"}]");
		// An AVAILABLE quest lights the new-quest icon in the HUD.
		Assert.True(Active(Hud + "/NewQuestIcon/image"));
		// NewTaskIntroduce finishes before any tick, while its item appears a tick later and
		// removes itself within 2.5 s.
		Play(typeof(NewTaskIntroduce));
		Assert.True(s_Done);
		Engine.Tick(0.1f);
		Assert.Equal("task_1", Find("MainCanvas/TaskIntroduceItem(Clone)/TaskIcon").GetComponent<Image>().sprite.name);
		Engine.Tick(2.5f);
		Assert.Null(Find("MainCanvas/TaskIntroduceItem(Clone)"));

		Show("TasksTab");
		Engine.Tick(0.1f);
		// Opening the tab locks the close button for about 1.2 s. In that time the quest becomes
		// ACCEPTED, its item scales to one, sound "6" plays and the HUD icon clears.
		Assert.False(Open(Popup + "/CloseButton"));
		Engine.Tick(1.2f);
		Assert.Equal(QuestStateType.ACCEPTED, Quest(1).QuestState);
		Assert.Equal(LocalizationManager.Instance.GetLocalizedString("task.101.description"), Text(Tab + "TaskScroller/content/TaskItem1/DescriptionLabel"));
		Assert.Equal(Vector3.one, Find(Tab + "TaskScroller/content/TaskItem1").transform.localScale);
		Assert.Contains("6", Get<SoundManager>().Played);
		Assert.True(Open(Popup + "/CloseButton"));
		Assert.False(Active(Hud + "/NewQuestIcon/image"));

		// Two clicks on TaskButton leave only one TaskMenu, and Close plus one frame removes it.
		Click(Hud + "/TaskButton");
		Click(Hud + "/TaskButton");
		var menus = Find("Canvas").GetComponentsInChildren<TaskMenu>(true);
		Assert.Single(menus);
		menus[0].Close();
		Engine.Frame();
		Assert.Empty(Find("Canvas").GetComponentsInChildren<TaskMenu>(true));
	}

	static ActiveTask StartTimedTask()
	{
		Boot("[{\"Id\":1,\"State\":\"FINISHED\"},{\"Id\":2,\"State\":\"ACCEPTED\"}]");
		var task = Quest(2).ActiveTaskList[0];
		// The timer starts directly, so clicking task item 2 opens the timed-task popup in place
		// of the tasks popup.
		ExtendedQuestManager.Instance.StartQuestTimer(task, () => { });
		Show("TasksTab");
		Engine.Tick(1f);
		Click(Tab + "TaskScroller/content/TaskItem2");
		Engine.Tick(0.1f);
		return task;
	}

	[Fact]
	public void TimedTaskPopupCountsDownAndReopensTheTasksPopup()
	{
		var task = StartTimedTask();
		Assert.Null(Find(Popup));
		Assert.False(Active(Hud));
		Assert.Equal(LocalizationManager.Instance.GetLocalizedString(task.TaskInfo.Description), Text(Timed + "/TaskDescriptionText"));
		// The label is parsed as hh:mm:ss, so the 3 s check does not depend on the starting value.
		var left = TimeSpan.Parse(Text(Timed + "/TimeLeft"));
		Engine.Tick(3f);
		Assert.Equal(left - TimeSpan.FromSeconds(3), TimeSpan.Parse(Text(Timed + "/TimeLeft")));
		Click(Timed + "/CloseButton");
		Engine.Frame();
		Assert.Null(Find(Timed));
		Assert.True(Active(Hud));
		Assert.True(Active(Popup + "/TasksTab"));

		// Shown directly, with no tasks popup behind it, the timed-task popup closes itself when
		// the countdown ends. The HUD returns and the tasks popup is not reopened.
		Get<PopupManager>().Hide<TasksPopup>();
		Get<PopupManager>().Show<TimedTaskPopup>().Init(task);
		Engine.Tick(60f);
		Assert.Null(Find(Timed));
		Assert.Null(Find(Popup));
		Assert.True(Active(Hud));
	}

	[Fact]
	public void FoodWeightsAndTheWeightedPick()
	{
		Boot("[{\"Id\":1,\"State\":\"ACCEPTED\"}]");
		var foods = Get<FoodManager>();
		// With nothing unlocked, the sprite lookup returns null without logging, while the food
		// lookup logs one error.
		Assert.Null(foods.GetRandomUnlockedFoodSprite());
		var errors = new List<string>();
		Application.LogCallback log = (m, s, t) => { if (t == LogType.Error) errors.Add(m); };
		Application.logMessageReceived += log;
		Assert.Null(foods.GetRandomUnlockedFood());
		Assert.Equal(new[] { "Unlocked food count 0" }, errors);
		foods.AddTaskUnlockedFood("1");
		foods.CalculateFoodWeights();
		// On its own, food 1 carries a cumulative weight of 13000.
		Assert.Equal(13000, foods.GetFood("1").CumulativeWeight);
		Assert.Same(foods.GetFood("1"), foods.GetRandomUnlockedFood());
		foreach (var id in new[] { "2", "3", "4" }) { foods.AddTaskUnlockedFood(id); foods.CalculateFoodWeights(); }
		foods.CalculateFoodWeights();
		Assert.Equal(new[] { 1000, 3000, 5000, 13000 }, new[] { "1", "2", "3", "4" }.Select(id => foods.GetFood(id).Weight));
		// Cumulative weights add from the last food back: 13000, then 13000 + 5000 = 18000, then +
		// 3000 = 21000, then + 1000 = 22000.
		Assert.Equal(new[] { 22000, 21000, 18000, 13000 }, new[] { "1", "2", "3", "4" }.Select(id => foods.GetFood(id).CumulativeWeight));
		// A fixed seed keeps the 4000 picks repeatable, and their counts must rise with each
		// food's weight.
		UnityEngine.Random.InitState(7);
		var counts = Enumerable.Range(0, 4000).GroupBy(_ => foods.GetRandomUnlockedFood().Id).ToDictionary(g => g.Key, g => g.Count());
		Assert.True(counts["4"] > counts["3"] && counts["3"] > counts["2"] && counts["2"] > counts["1"] && counts["1"] > 0);
		Application.logMessageReceived -= log;
		Assert.Single(errors);
	}

	[Fact]
	public void LockedItemsIgnoreClicksUnlockedOnesOpenTheirPage()
	{
		Boot("[{\"Id\":1,\"State\":\"ACCEPTED\"}]");
		Get<FoodManager>().AddTaskUnlockedFood("1");
		Show("CookbookTab");
		Engine.Tick(0.5f);
		Assert.True(Active(Food(1) + "/FoodImage"));
		// A locked food hides its image, and clicking it does not open the tip.
		Assert.False(Active(Food(2) + "/FoodImage"));
		Click(Food(2));
		Assert.False(Active(Tip));
		Click(Food(1));
		Assert.Equal("Fluffy Pancakes", Text(Tip + "/TitleLabel"));
		// The tips come from the Text children under TipsParent, in order.
		Assert.Equal(new[] { "Rest the batter.", "Flip once." }, Find(Tip + "/TipsParent").GetComponentsInChildren<Text>().Select(t => t.text));
		Click(Tip + "/BackButton");
		Assert.True(Active(Popup + "/CookbookTab/ScrollRect"));

		Click(Popup + "/ContactsTabButton");
		Engine.Tick(0.1f);
		// Index 2 is the locked Grandma contact, so clicking it opens no bio.
		var grandma = Find(Popup + "/ContactsTab/ListItemRect").GetComponentsInChildren<ContactItem>()[2];
		grandma.GetComponent<Button>().onClick.Invoke();
		Assert.False(Active(Bio));
	}

	[Fact]
	public void FinishedQuestsAreAcceptedBeforeTheDayIsCounted()
	{
		Boot("[{\"Id\":1,\"State\":\"DONE\"}]");
		var quests = ExtendedQuestManager.Instance;
		Show("TasksTab");
		Engine.Tick(0.1f);
		// At first the slider reads %0. After 0.4 s the done quest is FINISHED, the percentage has
		// risen and sound "5" plays. After 1.5 s more, the item is removed and the slider and
		// label show the new percentage.
		Assert.Equal("%0", Text(Tab + "SliderValueText"));
		Assert.Equal(0, quests.EpisodeCompletePercentage);
		Engine.Tick(0.4f);
		Assert.Equal(QuestStateType.FINISHED, Quest(1).QuestState);
		Assert.True(quests.EpisodeCompletePercentage > 0);
		Assert.Contains("5", Get<SoundManager>().Played);
		Engine.Tick(1.5f);
		Assert.Null(Find(Tab + "TaskScroller/content/TaskItem1"));
		Assert.Equal(quests.EpisodeCompletePercentage, Find(Tab + "DayProgressSlider").GetComponent<Slider>().value);
		Assert.Equal("%" + quests.EpisodeCompletePercentage, Text(Tab + "SliderValueText"));
		Assert.True(Active(Tab + "NewStoriesArea"));
	}

	[Fact]
	public void FinishNowNeedsTwoThousandDiamonds()
	{
		var task = StartTimedTask();
		// 1999 diamonds is one short of the 2000 that FinishNowButton costs, so it opens BankPopup
		// and changes nothing.
		Get<ExchangeManager>().SubmitExchange(new ExchangeData(ExchangeType.GameCurrency, (int)ScoreType.Diamond, 1999));
		Click(Timed + "/FinishNowButton");
		Assert.NotNull(Find("MainCanvas/BankPopup(Clone)"));
		Assert.Equal(TaskState.COUNTDOWN, task.State);
		Assert.Equal(1999, Diamonds());
		Click("MainCanvas/BankPopup(Clone)/CloseButton");
		// One more diamond reaches 2000. The task finishes and the balance goes to 0, which must
		// also hold after the reboot.
		Get<ExchangeManager>().SubmitExchange(new ExchangeData(ExchangeType.GameCurrency, (int)ScoreType.Diamond, 1));
		Click(Timed + "/FinishNowButton");
		Engine.Frame();
		Assert.Equal(TaskState.DONE, task.State);
		Assert.Null(Find(Timed));
		Assert.True(Active(Hud));
		Assert.Equal(0, Diamonds());
		Engine.Quit();
		Scene.Boot(dataPath: Application.persistentDataPath);
		Assert.Equal(0, Diamonds());
	}

	/// <summary>
	/// Current diamond balance, read from the inventory's game currency.
	/// </summary>
	static int Diamonds() => Get<InventoryManager>().GetValue(ExchangeType.GameCurrency, ScoreType.Diamond);
}
