/*
 * Boots the main scene with saved quest progress and checks how the map is built and how it
 * changes. The tests cover areas and items, story steps that reveal items, skin repair on replay,
 * area tinting, timed task indicators, customer seating and pointer input on map items. A static
 * list collects every Unity log message. Boot clears it, and Release drains its map item entries,
 * so each check sees only the latest input.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using com.calnero.core.objective;
using com.calnero.puzzlecafe;
using com.calnero.quests;
using FluxCore;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;
using Zenject;

public class MapTests
{
	static readonly List<string> Logs = new List<string>();
	/// <summary>
	/// The handler is added once per process in the static constructor, so messages from every test
	/// in this class land in the same list.
	/// </summary>
	static MapTests() { Application.logMessageReceived += (m, s, t) => Logs.Add(m); }

	const string Done1to3 = "1:FINISHED:DONE,DONE 2:FINISHED:DONE 3:FINISHED:DONE";
	/// <summary>
	/// The tint for locked areas: 75 of 255 on each color channel.
	/// </summary>
	static readonly Color Grey = new Color(75f / 255f, 75f / 255f, 75f / 255f);
	static GameObject At(string path) => Scene.Find(path);
	static bool Root(string name) => UnityEngine.SceneManagement.SceneManager.GetActiveScene().GetRootGameObjects().Any(g => g.name == name);
	static GameObject Base(string item) => At(item + "/baseVisualController");
	static Color Tint(string item) => Base(item).GetComponent<SpriteRenderer>().color;
	/// <summary>
	/// The quest id is the task id divided by 100 with integer division, so task 301 is looked up
	/// in quest 3.
	/// </summary>
	static ActiveTask Task(int id) => QuestManager.Instance.activeQuestCollection.FindQuestById(id / 100).ActiveTaskList.Find(t => t.TaskId == id);

	/// <summary>Boots the main scene with saved progress "quest:state:task states ..." (tasks 101, 102...).</summary>
	static DiContainer Boot(string progress = null, string dir = null)
	{
		Logs.Clear();
		// Without progress a plain boot is used, optionally on the given data directory; in both
		// cases 0.3 s is ticked before returning.
		var c = progress == null ? Scene.Boot(dataPath: dir) : Scene.BootWithProgress(Scene.Progress(progress), dir);
		Engine.Tick(0.3f);
		return c;
	}

	[Fact]
	public void MainSceneStartBuildsEveryAreaAndTheStoryStepsChangeIt()
	{
		// Each area's component is the same instance the loader returns, and the Window item that
		// cannot be placed in Area3 is logged as an analytics error.
		var c = Boot("1:FINISHED:DONE,DONE 2:FINISHED:DONE 3:AVAILABLE:CAN_ACTIVE");
		var loader = c.Resolve<AreaLoader>();
		Assert.All(new[] { "Area1", "Area2", "Area3" }, a => Assert.Same(At(a).GetComponent<MapAreaComponent>(), loader.GetMapArea(a)));
		Assert.Equal(5, loader.GetMapArea("Area2").GetItem("Table2").VisualController.GetItemData().id);
		Assert.Contains("[Analytics] error Cannot set item Window at Area3", Logs);
		Assert.Equal(new Vector3(0, 8, 0), At("Area2Locators/Entrance").transform.position);
		Assert.False(Base("Area2/Items/Chairs2").activeSelf);
		// NewPlace adds a dust animation as a scene root by 0.5 s and removes it by 1.1 s, and by
		// then the chairs of Area2 are shown.
		CutsceneManager.Instance.PlayCutsceneByName("NewPlace");
		Engine.Tick(0.5f);
		Assert.True(Root("Area1FloorCleanDustAnimation"));
		Engine.Tick(0.6f);
		Assert.False(Root("Area1FloorCleanDustAnimation"));
		Assert.True(Base("Area2/Items/Chairs2").activeSelf);
	}

	[Fact]
	public void ReplayShowsItemsBeforeSkinsAndFixesAMissingSkinOnce()
	{
		string dir = Directory.CreateTempSubdirectory("game").FullName;
		// With quests 1 to 5 finished, the sofa base stays hidden while its first skin shows, the
		// missing skin choice for item 2 is set to 0, and the chef is already in the kitchen.
		Boot(Done1to3 + " 4:FINISHED:DONE 5:FINISHED:DONE", dir);
		Assert.False(Base("Area1/Items/Sofa").activeSelf);
		Assert.Equal(new[] { true, false }, new[] { "Skin0", "Skin1" }.Select(s => At("Area1/Items/Sofa/skinController/" + s).activeInHierarchy));
		Assert.Contains(Logs, l => l.Contains("Selected skin not found for item, fixing for itemId : 2"));
		Assert.Equal(0, SingletonComponent<SkinInfoManager>.Instance.GetSelectedSkin(2));
		Assert.True(Base("Area1/Items/Counter").activeSelf && Base("Area2/Items/Chairs2").activeSelf);
		Assert.Equal(At("Area1Locators/Kitchen").transform.position, At("Characters/Chef").transform.position);
		Assert.True(SingletonComponent<FoodManager>.Instance.IsUnlocked("1"));
		// A second boot on the same directory shows the repaired skin and does not log the repair
		// again, so the fix was saved.
		Boot(null, dir);
		Assert.True(At("Area1/Items/Sofa/skinController/Skin0").activeInHierarchy);
		Assert.DoesNotContain(Logs, l => l.Contains("Selected skin not found"));
	}

	[Fact]
	public void LockedAreasAreTintedExceptDisableTintAndTheNewActiveArea()
	{
		Boot("1:FINISHED:DONE,DONE 2:FINISHED:DONE 3:AVAILABLE:CAN_ACTIVE");
		// Area3 is locked, so its Oven is grey, but Sign stays white because its tint is disabled.
		Assert.Equal(new[] { Color.white, Color.white, Grey, Color.white },
			new[] { "Area1/Items/Table1", "Area2/Items/Table2", "Area3/Items/Oven", "Area3/Items/Sign" }.Select(Tint));
		Base("Area2/Items/Table2").GetComponent<SpriteRenderer>().color = Grey;
		// Completing task 301 makes area 2 active and turns Table2, greyed by hand just above,
		// back to white.
		ExtendedQuestManager.Instance.CompleteTask(Task(301));
		Assert.Equal(2, ExtendedQuestManager.Instance.ActiveAreaId);
		Assert.Equal(Color.white, Tint("Area2/Items/Table2"));
	}

	[Fact]
	public void TimedTaskIndicatorSitsAt95PercentOfItsItemsHeight()
	{
		Boot("1:FINISHED:DONE,DONE 2:AVAILABLE:CAN_ACTIVE");
		ExtendedQuestManager.Instance.StartQuestTimer(Task(201), () => { });
		var indicator = At("WorldCanvas").GetComponentInChildren<TimedQuestMapIndicator>();
		// The indicator sits on the WorldCanvas at (300, 45, 0) and keeps the task it was started
		// for.
		Assert.Equal(new Vector3(300, 45, 0), indicator.transform.position);
		Assert.Equal(201, indicator.Task.TaskId);
	}

	[Fact]
	public void CompletedAreaSeatsCustomersAndTheMenuBuildsTheSeatsOfAnother()
	{
		Boot(Done1to3 + " 4:FINISHED:DONE 5:AVAILABLE:CAN_ACTIVE");
		// Only area 1 seats customers; the two spawn steps finish within 0.1 s and place Customer1
		// and Customer2 at (480, 150) and (520, 150).
		Assert.Equal(new[] { 1 }, SeatingManager.Instance.AreaIds);
		var spawn = new CutsceneCommandData { commandType = typeof(SpawnCustomer), paramDict = new Dictionary<string, string>() };
		bool done = false;
		CutsceneManager.Instance.PlayCutSceneByData(new CutsceneData { name = "Seat", commandDataList = { spawn, spawn } }).Then(() => done = true);
		Engine.Tick(0.1f);
		Assert.True(done);
		Assert.Equal(new Vector3(480, 150, 0), At("Characters/Customer1").transform.position);
		Assert.Equal(new Vector3(520, 150, 0), At("Characters/Customer2").transform.position);

		var area = At("Area2").GetComponent<Area>();
		// AddSeatComponents links Table2 and Chairs2 in both directions and gives the chairs one
		// locator group, Seat3 and Seat4.
		area.AddSeatComponents();
		var table = At("Area2/Items/Table2").GetComponent<Table>();
		Assert.Equal(new[] { table }, area.Tables);
		Assert.Same(At("Area2/Items/Chairs2").GetComponent<ChairGroup>(), table.ChairGroup);
		Assert.Same(table, table.ChairGroup.Table);
		Assert.Equal(new[] { "Seat3", "Seat4" }, table.ChairGroup.LocatorGroups.Single().LocatorList.Select(l => l.name));
	}

	/// <summary>
	/// Sets the mouse position and holds button 0 for the given time; calls in a row without
	/// Release move the pointer while it stays down.
	/// </summary>
	static void Press(float x, float y, float seconds)
	{
		Input.mousePosition = new Vector3(x, y, 0);
		Input.SetMouseButton(0, true);
		Engine.Tick(seconds);
	}

	static List<string> Release()
	{
		// After release a short tick lets the input be handled; then only the map item log lines
		// are returned and the list is emptied.
		Input.SetMouseButton(0, false);
		Engine.Tick(0.05f);
		var taps = Logs.Where(l => l.StartsWith("Map item")).ToList();
		Logs.Clear();
		return taps;
	}

	[Fact]
	public void TappingAMapItemGivesItsPress()
	{
		Boot(Done1to3 + " 4:FINISHED:DONE 5:AVAILABLE:CAN_ACTIVE");
		var pressed = new List<string>();
		ItemInteractionManager.Instance.interactionSignal += d => pressed.Add(d.itemRegister.name);
		// A 0.1 s press at (500, 0) is a tap on Table1 and raises interactionSignal once.
		Press(500, 0, 0.1f);
		Assert.Equal(new[] { "Map item Table1 tapped" }, Release());
		Assert.Equal(new[] { "Table1" }, pressed);
	}

	[Fact]
	public void HoldDragAndSlidingAwayAreNotTaps()
	{
		Boot(Done1to3 + " 4:FINISHED:DONE 5:AVAILABLE:CAN_ACTIVE");
		// A 0.7 s press is a hold, moving 20 px after a hold aborts it, and sliding away to 700
		// and back loses focus instead of tapping.
		Press(500, 0, 0.7f);
		Assert.Equal(new[] { "Map item Table1 hold start", "Map item Table1 hold end" }, Release());
		Press(500, 0, 0.7f);
		Press(520, 0, 0.1f);
		Assert.Equal(new[] { "Map item Table1 hold start", "Map item Table1 hold aborted" }, Release());
		Press(500, 0, 0.1f);
		Press(700, 0, 0.1f);
		Press(500, 0, 0.1f);
		Assert.Equal(new[] { "Map item Table1 focus lost" }, Release());
		// A press yields no map item events while interaction is disabled, or while the pointer is
		// over UI as a touch begins.
		ItemInteractionManager.Instance.IsEnabled = false;
		Press(500, 0, 0.1f);
		Assert.Empty(Release());
		ItemInteractionManager.Instance.IsEnabled = true;
		EventSystem.PointerOverUI = true;
		Input.SetTouches(new Touch { fingerId = 0, phase = TouchPhase.Began });
		Press(500, 0, 0.1f);
		Assert.Empty(Release());
	}
}
