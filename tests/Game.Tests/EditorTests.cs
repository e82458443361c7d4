/*
 * Boots the game or the cutscene editor scene and drives editor panels and data managers directly.
 * The tests cover the editor boot and its copy-to-user-folder button, each step panel's conversion
 * between input fields and step parameters, adding, replacing, deleting, saving and reloading task
 * groups, and the skin selection step. PlayOutStory is also used by other test classes to get a
 * booted game past its opening cutscene.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using com.calnero.puzzlecafe;
using com.calnero.sounds;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class EditorTests
{

	static T Panel<T>(string name) { return Scene.Find("CutsceneEditor/" + name).GetComponent<T>(); }
	static InputField Field(string path) { return Scene.Find("CutsceneEditor/" + path).GetComponent<InputField>(); }

	/// <summary>Names the player and the pet, then ticks until the story's first cutscene has played.</summary>
	internal static void PlayOutStory()
	{
		Engine.Tick(1.5f);
		StoryTests.EnterName("Ada");
		StoryTests.EnterName("Rex");
		// At most 900 frames are run, so a cutscene that never ends stops this wait instead of
		// hanging the test.
		for (int i = 0; i < 900 && CutsceneManager.Instance.IsAnyCutsceneRunning(); i++) Engine.Frame();
	}

	[Fact]
	public void EditorSceneBootsWithItsPanelsAndCopiesUnderTheUserName()
	{
		var exceptions = new List<string>();
		// Only exceptions are collected, and the handler is removed right after the 8 s tick so
		// later logs are ignored.
		Application.LogCallback onLog = (m, s, t) => { if (t == LogType.Exception) exceptions.Add(m); };
		Application.logMessageReceived += onLog;
		var c = Scene.Boot("editor");
		Engine.Tick(8f);
		Application.logMessageReceived -= onLog;
		Assert.Empty(exceptions);
		Assert.NotNull(c.Resolve<PromtOverlay>());
		// Inactive panels count too, because true is passed to include them.
		Assert.Equal(13, Scene.Find("CutsceneEditor").GetComponentsInChildren<MonoBehaviour>(true).OfType<ICutsceneCommandInfoUIController>().Count());

		string root = Path.Combine(Application.persistentDataPath, "CutsceneEditor");
		var copy = Scene.Find("CutsceneEditor/CopyLocalEditorDataToRemote/copyButton").GetComponent<Button>();
		// With no user name the copy writes nothing; the folder is not even created.
		copy.onClick.Invoke();
		Assert.False(Directory.Exists(root));

		Field("CopyLocalEditorDataToRemote/userName").text = "ayse";
		copy.onClick.Invoke();
		var cutscenes = c.Resolve<CutsceneDataManager>().cutsceneDataCollection.cutsceneList;
		// With a name set, one file per cutscene is written under that name, and task groups such
		// as ShowCounter are written too.
		Assert.Equal(cutscenes.Count, Directory.GetFiles(Path.Combine(root, "ayse/Cutscenes")).Length);
		Assert.True(File.Exists(Path.Combine(root, "ayse/TaskGroups/ShowCounter.json")));
		// Emptying the first cutscene and copying again overwrites its file in place: the count is
		// unchanged and the file has no commandType left.
		cutscenes[0].commandDataList.Clear();
		copy.onClick.Invoke();
		Assert.Equal(cutscenes.Count, Directory.GetFiles(Path.Combine(root, "ayse/Cutscenes")).Length);
		Assert.DoesNotContain("commandType", File.ReadAllText(Path.Combine(root, "ayse/Cutscenes/" + cutscenes[0].name + ".json")));
	}

	[Fact]
	public void StepPanelsRoundTripTheirFieldsAndRefuseABadNumber()
	{
		Scene.Boot("editor");
		Engine.Tick(0.2f);
		var later = Panel<SomeTimeLaterInfoUIController>("SomeTimeLater");
		later.transitionDuration.text = "0.5";
		later.textDuration.text = "2";
		later.isHideMode.isOn = true;
		// Every parameter is stored as text, the toggle as True, and SetCommandData writes them
		// back into the cleared fields.
		var data = later.GetCommandData();
		Assert.Equal(typeof(SomeTimeLaterTransition), data.commandType);
		Assert.Equal(new[] { "0.5", "2", "True" }, new[] { "TransitionDuration", "TextDuration", "IsHideMode" }.Select(data.GetParam));
		later.transitionDuration.text = later.textDuration.text = "";
		later.isHideMode.isOn = false;
		later.SetCommandData(data);
		Assert.Equal("0.5", later.transitionDuration.text);
		Assert.True(later.isHideMode.isOn);

		var dialog = Panel<StartDialogInfoUIController>("StartDialog");
		dialog.SetCommandData(new CutsceneCommandData { paramDict = new Dictionary<string, string> { { "DialogId", "Welcome" } } });
		Assert.Equal("Welcome", dialog.GetCommandData().GetParam("DialogId"));

		var anim = Panel<PlayCustomMapAnimationInfoUIController>("PlayCustomMapAnimation");
		anim.SetCommandData(new CutsceneCommandData { paramDict = new Dictionary<string, string> { { "PrefabName", "Area3OvenFireAnimation" }, { "Duration", "4" } } });
		// A prefab name selects its dropdown entry, here index 2, and reading back gives the same
		// name.
		Assert.Equal(2, anim.animations.value);
		Assert.Equal("Area3OvenFireAnimation", anim.GetCommandData().GetParam("PrefabName"));

		var foods = SingletonComponent<FoodManager>.Instance.GetFoods();
		var food = Panel<StartFoodUnlockProcessInfoUIController>("StartFoodUnlockProcess");
		food.SetCommandData(new CutsceneCommandData { paramDict = new Dictionary<string, string> { { "FoodId", foods.Last().Id } } });
		// The food dropdown index follows the order of GetFoods, so the last food selects index
		// count - 1.
		Assert.Equal(foods.Count - 1, food.foods.value);
		Assert.Equal(foods.Last().Id, food.GetCommandData().GetParam("FoodId"));

		// Under de-DE, 1.5 must come back unchanged, and text that is not a number makes
		// GetCommandData throw FormatException.
		CultureInfo.CurrentCulture = new CultureInfo("de-DE");
		var wait = Panel<CutsceneWaitInfoUIController>("CutsceneWait");
		wait.duration.text = "1.5";
		Assert.Equal("1.5", wait.GetCommandData().GetParam("Duration"));
		wait.duration.text = "soon";
		Assert.Throws<FormatException>(() => wait.GetCommandData());
	}

	[Fact]
	public void UnlockStepListsOnlyUnlockGroupsAndTaskGroupsAddReplaceDeleteSaveReload()
	{
		var c = Scene.Boot("editor");
		Engine.Tick(0.2f);
		var groups = c.Resolve<TaskCommandDataManager>();
		var panel = Panel<GenericUnlockSetInfoUIController>("GenericUnlockSet");
		panel.SetCommandData(new CutsceneCommandData { paramDict = new Dictionary<string, string> { { "TaskGroupId", "Pancakes" } } });
		// The unlock panel offers only the Pancakes and Soup groups.
		Assert.Equal(new[] { "Pancakes", "Soup" }, panel.taskCommandGroup.options.Select(o => o.text));
		Assert.Equal("Pancakes", panel.GetCommandData().GetParam("TaskGroupId"));

		var added = new TaskCommandGroupData { name = "Unlocks" };
		groups.AddUpdateTaskCommandGroup(added);
		int count = groups.dataCollection.taskCommandGroupList.Count;
		var replaced = new TaskCommandGroupData { name = "Unlocks" };
		// Adding a group under an existing name replaces it: the count stays the same and lookup
		// returns the newer object.
		groups.AddUpdateTaskCommandGroup(replaced);
		Assert.Equal(count, groups.dataCollection.taskCommandGroupList.Count);
		Assert.Same(replaced, groups.GetTaskCommandGroupDataByName("Unlocks"));
		groups.Save();
		Assert.Contains("Unlocks", File.ReadAllText(Path.Combine(Application.persistentDataPath, "TaskCommandGroupInfo.json")));
		// Deletion matches by name, so a fresh object with the same name removes the stored one.
		groups.DeleteTaskCommandGroup(new TaskCommandGroupData { name = "Unlocks" });
		Assert.False(groups.HasTaskCommandGroup("Unlocks"));
		groups.AddUpdateTaskCommandGroup(added);
		// Reloading from assets drops the re-added group, even though the earlier save wrote it to
		// persistent data, and keeps ShowCounter from the assets.
		groups.RefreshTaskCommandDataFromAssets();
		Assert.False(groups.HasTaskCommandGroup("Unlocks"));
		Assert.True(groups.HasTaskCommandGroup("ShowCounter"));
	}

	[Fact]
	public void SkinSetSelectionStepEntersAndLeavesSelectionAndAppliesTheSkin()
	{
		var c = Scene.Boot();
		PlayOutStory();
		var signal = c.Resolve<SkinSelectionSignal>();
		var heard = new List<string>();
		// Each entry records the signal's arguments and whether IsInSelection already agrees by
		// the time the listener runs.
		signal.Listen((inSelection, cutscene) => heard.Add(inSelection + "/" + cutscene + "/" + signal.IsInSelection()));
		var step = new CutsceneCommandData { commandType = typeof(StartSkinSetSelection), paramDict = new Dictionary<string, string> { { "SkinSetId", "1" } } };
		bool done = false;
		// The step completes without a tick, entering and then leaving selection, and it plays
		// sound 10 and applies skin 0 to item 2, the sofa.
		CutsceneManager.Instance.PlayCutSceneByData(new CutsceneData { name = "Skins", commandDataList = { step } }).Then(() => done = true);
		Assert.True(done);
		Assert.Equal(new[] { "True/True/True", "False/True/False" }, heard);
		Assert.Equal("10", c.Resolve<SoundManager>().Played.Last());
		Assert.Equal(0, SingletonComponent<SkinInfoManager>.Instance.GetSelectedSkin(2));
		var sofa = c.Resolve<AreaLoader>().GetItem(c.Resolve<ItemDataManager>().GetItemById(2));
		Assert.Equal(0, sofa.VisualController.skinController.ActiveSkinIndex);
	}
}
