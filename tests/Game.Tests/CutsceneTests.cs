/*
 * Plays cutscenes through the shared CutsceneManager in a booted scene and checks their timing,
 * side effects and promises. The tests cover the intro after naming, steps that finish through
 * their own callbacks, a single running cutscene with others refused or queued, and command groups
 * that settle like a promise join. Time passes only through Engine ticks, so each assertion
 * depends on the seconds ticked before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using RSG;
using UnityEngine;
using Xunit;

public class CutsceneTests
{
	static CutsceneManager Manager => CutsceneManager.Instance;
	static Vector3 At(string path) => Scene.Find(path).transform.position;

	[Fact]
	public void TheStoryStartPlaysTheIntroCutscene()
	{
		var container = Scene.Boot();
		var signals = new List<bool>();
		container.Resolve<CutsceneSignal>().Listen(signals.Add);
		Engine.Tick(0.5f);
		// An empty entry leaves the prompt's OK button showing; the next two entries fill the
		// player name and the second name, both of which appear in the greeting.
		StoryTests.EnterName("");
		Assert.True(Scene.Find("MainCanvas/PromtOverlay/OkButton").activeSelf);
		StoryTests.EnterName("Ali");
		StoryTests.EnterName("Tom");
		// The signal reports true when the intro starts and false when it ends, and map
		// interaction stays off in between.
		Engine.Tick(1.5f);
		Assert.Equal(new[] { true }, signals);
		Assert.False(ItemInteractionManager.Instance.IsEnabled);
		var label = Scene.Find("Characters/Chef/SpeechBalloon/Label").GetComponent<UnityEngine.UI.Text>();
		Assert.Equal("Welcome, Ali! Tom is waiting for you.", label.text);
		// After 2.2 s more the balloon is hidden and the chef is still walking; 2 s later the chef
		// stands at the door and no cutscene is current.
		Engine.Tick(2.2f);
		Assert.False(label.gameObject.activeInHierarchy);
		Assert.NotEqual(At("Area1Locators/Door"), At("Characters/Chef"));
		Engine.Tick(2f);
		Assert.Equal(At("Area1Locators/Door"), At("Characters/Chef"));
		Assert.Equal(new[] { true, false }, signals);
		Assert.True(ItemInteractionManager.Instance.IsEnabled && Manager.currentCutscene == null);
	}

	[Fact]
	public void StepsCompleteThroughTheirOwnCallbacks()
	{
		// de-DE writes decimals with a comma, and it is set before boot so the whole scene runs
		// under it.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		var container = Scene.Boot();
		EditorTests.PlayOutStory();
		var camera = Scene.Find("MainCamera").GetComponent<IsometricCameraController>();
		Manager.PlayCutsceneByName("WaiterArrives");
		// The camera follows the waiter during the walk and has let go by 2.2 s, when the waiter
		// is at the door with the Wave trigger set.
		Engine.Tick(1f);
		Assert.Equal("Waiter", camera.Following.name);
		Engine.Tick(1.2f);
		Assert.Null(camera.Following);
		Assert.Equal(At("Area1Locators/Door"), At("Characters/Waiter"));
		Assert.Contains("Wave", Scene.Find("Characters/Waiter").GetComponent<Animator>().Triggers);
		Engine.Tick(3f);
		Assert.Null(Manager.currentCutscene);

		Manager.PlayCutsceneByName("ChefCooks");
		// ChefCooks moves the chef and starts Cook without a tick, and Idle returns after 1.6 s.
		Assert.Equal(At("Area1Locators/Kitchen"), At("Characters/Chef"));
		Assert.Equal("Cook", Scene.Find("Characters/Chef").GetComponent<Animator>().CurrentState);
		Engine.Tick(1.6f);
		Assert.Equal("Idle", Scene.Find("Characters/Chef").GetComponent<Animator>().CurrentState);
		Engine.Tick(1.6f);

		var unlock = container.Instantiate<GenericUnlockSet>();
		unlock.visualTaskGroupName = "Pancakes";
		// Pancakes expands to a single food unlock command; FirstDish unlocks food 1 at once, and
		// a random pick of unlocked food returns it.
		Assert.IsType<FoodUnlockCommand>(Assert.Single(unlock.GetCommandList()));
		Assert.False(FoodManager.Instance.IsUnlocked("1"));
		Manager.PlayCutsceneByName("FirstDish");
		Assert.True(FoodManager.Instance.IsUnlocked("1"));
		Assert.Equal("1", FoodManager.Instance.GetRandomUnlockedFood().Id);
	}

	[Fact]
	public void ManagerHoldsOneCutsceneAndQueuesTheNext()
	{
		var container = Scene.Boot();
		EditorTests.PlayOutStory();
		bool unknown = false, refused = false;
		// A cutscene whose only step is a wait with no parameters finishes at once, leaving no
		// current cutscene and interaction enabled.
		Manager.PlayCutSceneByData(new CutsceneData { commandDataList = { new CutsceneCommandData { commandType = typeof(CutsceneWait), paramDict = new Dictionary<string, string>() } } });
		Assert.True(ItemInteractionManager.Instance.IsEnabled && Manager.currentCutscene == null);
		// An unknown name resolves its promise instead of rejecting it.
		Manager.PlayCutsceneByName("Nope").Then(() => unknown = true);
		Assert.True(unknown);

		Manager.PlayCutsceneByName("DayEnds");
		// While DayEnds runs, another cutscene started by name is rejected; pausing returns true
		// and keeps DayEnds current through 3 s, and resuming puts it back in Started.
		Manager.PlayCutsceneByName("SofaOrder").Catch(e => refused = true);
		Assert.True(refused);
		Assert.True(Manager.PauseCutscene());
		Engine.Tick(3f);
		Assert.Equal("DayEnds", Manager.currentCutscene.CutSceneId);
		Manager.ResumeCutscene();
		Engine.Tick(0.1f);
		Assert.Equal(Cutscene.State.Started, Manager.currentCutscene.CurrentState);

		// The queue popup receives SofaOrder as quick data and closes within 0.1 s without
		// disturbing DayEnds; 1.5 s later SofaOrder is current.
		container.Resolve<PopupManager>().Show<CutsceneQueuePopup>(new PopupData("CutsceneQueuePopup", quick: new List<object> { "SofaOrder" }));
		Engine.Tick(0.1f);
		Assert.Equal("DayEnds", Manager.currentCutscene.CutSceneId);
		Assert.False(container.Resolve<PopupManager>().IsAnyPopupOpen());
		Engine.Tick(1.5f);
		Assert.Equal("SofaOrder", Manager.currentCutscene.CutSceneId);
	}

	/// <summary>
	/// Its promise is settled by hand, so a group's completion can be advanced one command at a
	/// time.
	/// </summary>
	class Pending : TaskCommand
	{
		public Promise P = new Promise();
		public override IPromise Execute() => P;
	}

	[Fact]
	public void GroupResolvesWhenAllHaveAndRejectsWhenOneDoes()
	{
		bool resolved = false;
		// An empty group resolves immediately.
		TaskCommandController.ExecuteCommandGroup(new List<TaskCommand>()).Then(() => resolved = true);
		Assert.True(resolved);

		Pending a = new Pending(), b = new Pending(), c = new Pending();
		int done = 0;
		Exception error = null;
		// Command a is shared by both groups: resolving it alone settles neither, resolving b
		// completes the first group, and rejecting c rejects the second with c's exception.
		TaskCommandController.ExecuteCommandGroup(new List<TaskCommand> { a, b }).Then(() => done++);
		TaskCommandController.ExecuteCommandGroup(new List<TaskCommand> { a, c }).Catch(e => error = e);
		a.P.Resolve();
		Assert.Equal(0, done);
		b.P.Resolve();
		c.P.Reject(new Exception("no"));
		Assert.Equal((1, "no"), (done, error?.Message));
	}
}
