/*
 * Exercises single game components: each test boots a scene or builds bare components, drives them
 * through engine frames or timed ticks, then asserts what they display, where they move or what
 * they grant. Make uses reflection to give a component the child objects its fields expect, so it
 * can run without a prefab. Turn runs frames until a wheel disables itself and adds up its
 * rotation. Shown joins a component's first Image sprite name and first Text so a whole view fits
 * in one assertion.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Calnero.AssetBundles.ConditionalLoader;
using com.calnero.managers.exchangeManager;
using com.calnero.managers.inventoryManager;
using FluxCore;
using Match3;
using PuzzleCafe.Installer;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public class ComponentTests
{
	/// <summary>
	/// Matches instance fields of any visibility; Set and Make both look fields up with these flags
	/// so private fields can be filled.
	/// </summary>
	const BindingFlags Any = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

	/// <summary>
	/// If the type has no field of that name, GetField returns null and the call fails with a
	/// NullReferenceException.
	/// </summary>
	static void Set(object o, string field, object v) => o.GetType().GetField(field, Any).SetValue(o, v);
	static Sprite Art(string n) => new Sprite { name = n };
	static bool On(Component c) => c.gameObject.activeSelf;
	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);
	/// <summary>
	/// A missing sprite adds nothing to the result, so a slice with sprite coins and text 100 reads
	/// coins100.
	/// </summary>
	static string Shown(Component c) => c.GetComponentInChildren<Image>().sprite?.name + c.GetComponentInChildren<Text>().text;

	// a new T whose named fields get new child components of their types
	static T Make<T>(Component parent, params string[] fields) where T : Component
	{
		// Every made object carries a RectTransform and is parented without keeping its world
		// position; a null parent leaves it at the scene root.
		var go = new GameObject();
		go.AddComponent<RectTransform>().SetParent(parent?.transform, false);
		// An existing component is reused when T is already present, as with RectTransform or
		// Transform, because a second transform cannot be added.
		var t = go.GetComponent<T>() ?? go.AddComponent<T>();
		foreach (var f in fields)
		{
			// Each field gets its own child under t, and the component type is taken from the
			// field's declared type.
			var (child, type) = (Make<RectTransform>(t).gameObject, typeof(T).GetField(f, Any).FieldType);
			// If the child already has that type, as when the field is a RectTransform, it is
			// reused rather than added.
			Set(t, f, child.GetComponent(type) ?? child.AddComponent(type));
		}
		return t;
	}

	// runs frames while the wheel spins; gives the clockwise degrees turned
	static float Turn(SpinWheel wheel)
	{
		// The loop stops only when the wheel disables itself, so a wheel that never finishes keeps
		// it running.
		float turned = 0, z = wheel.transform.eulerAngles.z;
		for (; wheel.enabled; z = wheel.transform.eulerAngles.z)
		{
			Engine.Frame();
			// Each frame's change is wrapped into -180..180, so one frame must turn less than half
			// a circle. Clockwise lowers euler z, so z going from 10 to 350 gives (10 - 350 + 540)
			// % 360 - 180 = 20; the +540 keeps the left side of % positive.
			turned += (z - wheel.transform.eulerAngles.z + 540) % 360 - 180;
		}
		return turned;
	}

	/// <summary>
	/// The slice shows both sprite and text, but the reward item is given only the sprite, so its
	/// part reads just coins.
	/// </summary>
	[Fact]
	public void PrizeWheelAndRewardPopup()
	{
		var c = Scene.Boot();
		var pkg = new SpinPackage { Sprite = Art("coins"), Text = "100",
			Rewards = { new ExchangeData(ExchangeType.Up, 1, 100), new ExchangeData(ExchangeType.Up, 2, 3) } };
		var (slice, item) = (Make<SpinSliceItem>(null, "Image", "Text"), Make<SpinRewardItem>(null, "Image", "Text"));
		slice.Init(pkg);
		item.Init(pkg.Sprite);
		Assert.Equal("coins100 coins", Shown(slice) + " " + Shown(item));
		var (wheel, calls) = (Make<SpinWheel>(null), 0);
		wheel.Spin(3, 2, 10, () => calls++);
		// 1180 ± 6 is three full turns (1080) plus 100 degrees, and the completion callback must
		// run exactly once.
		Assert.InRange(Turn(wheel), 1174, 1186);
		Assert.Equal(1, calls);

		var chef = c.Resolve<CharacterManager>().CreateOrGetCharacter("Chef");
		var popup = c.Resolve<PopupManager>().Show<SpinRewardPopup>();
		popup.Init(pkg);
		Engine.Frame();
		// While the reward popup is open the character is hidden, and the popup shows the
		// package's sprite and text.
		Assert.True(!On(chef) && Shown(popup) == "coins100");
		// Reads a balance so the gain from clicking can be measured against the snapshot taken
		// before it.
		Func<ScoreType, int> value = t => c.Resolve<InventoryManager>().GetValue(ExchangeType.Up, t);
		int coins = value(ScoreType.Coin), gems = value(ScoreType.Diamond);
		// A click with a null event must credit both rewards, 100 coins and 3 diamonds, and
		// destroy the popup, which then compares equal to null, bringing the character back.
		popup.OnPointerClick(null);
		Engine.Frame();
		Assert.True(value(ScoreType.Coin) == coins + 100 && value(ScoreType.Diamond) == gems + 3);
		Assert.True(popup == null && On(chef));
	}

	[Fact]
	public void Match3Screens()
	{
		// StartMatch3 completes without any tick, so the promise callback has already run when
		// done is checked.
		var (c, lm, board, done) = (Scene.Boot(), LevelManager.Instance, BoardManager.Instance, false);
		CutsceneManager.Instance.PlayCutSceneByData(new CutsceneData { commandDataList = { new CutsceneCommandData { commandType = typeof(StartMatch3) } } })
			.Then(() => done = true);
		Assert.True(done && lm.LoadedLevel == 1);

		var pm = c.Resolve<PopupManager>();
		pm.Show<LevelSelectionPopup>();
		Engine.Frame();
		var list = Scene.Find("MainCanvas/LevelSelectionPopup(Clone)/Content").transform;
		// Maps a short path into the popup list: 3.testGroupText becomes
		// Level3/normalRoot/testGroupText, while a path with no dot such as 5/missingLevelRoot
		// becomes Level5/missingLevelRoot.
		Func<string, bool> on = p => list.Find("Level" + p.Replace(".", "/normalRoot/")).gameObject.activeSelf;
		// Level 1 hides its test-group and difficulty labels and level 3 shows them; the max-level
		// label is hidden on level 4 and shown on level 6; level 5 starts with only its
		// missing-level root.
		Assert.False(on("1.testGroupText") || on("1.difficultyText") || on("4.maxLevelText"));
		Assert.True(on("3.testGroupText") && on("3.difficultyText") && on("6.maxLevelText"));
		Assert.True(on("5/missingLevelRoot") && !on("5/normalRoot"));
		int anims = board.AnimationsPlayed;
		var reused = list.Find("Level5").GetComponent<LevelSelectionItem>();
		// Calling Init twice on one item must leave only the second level's state: the click loads
		// level 2, shows the normal root and plays no board animation.
		reused.Init(lm.GetLevel(3), pm);
		reused.Init(lm.GetLevel(2), pm);
		reused.button.onClick.Invoke();
		Assert.True(on("5/normalRoot") && lm.LoadedLevel == 2 && board.AnimationsPlayed == anims);
		// Picking a listed level loads it, plays exactly one board animation and closes the popup
		// after a frame.
		list.Find("Level3").GetComponent<Button>().onClick.Invoke();
		Engine.Frame();
		Assert.True(lm.LoadedLevel == 3 && board.AnimationsPlayed == anims + 1);
		Assert.Null(Scene.Find("MainCanvas/LevelSelectionPopup(Clone)"));

		var row = Make<LevelQuitPopupTargetItem>(null, "completeIcon", "notCompleteIcon");
		row.targetView = Make<TargetItemViewUI>(row, "dropTypeText");
		// Current 6 against goal 5 counts as complete; done keeps that result so the row can then
		// be reused with 4 of 5.
		row.Init(new TargetModel { dropType = "Red", current = 6, goal = 5 });
		done = On(row.completeIcon) && !On(row.notCompleteIcon) && row.targetView.dropTypeText.text == "Red";
		row.Init(new TargetModel { current = 4, goal = 5 });
		Assert.True(done && !On(row.completeIcon) && On(row.notCompleteIcon));

		// The play button's position is where the booster flies, and the button stays disabled
		// during the flight.
		var (play, booster) = (Scene.Find("MainCanvas/Hud/PlayButton").GetComponent<Button>(), Make<BoosterTweenComponent>(null, "image"));
		(play.transform.position, booster.doublePlanes) = (V(300, 40, 0), Art("planes"));
		booster.SetTween(BoosterType.DoublePlanes);
		Engine.Frame();
		Assert.True(booster.image.sprite.name == "planes" && !play.enabled);
		// After 1.3 s the booster sits on the button, which has the BoosterAdd trigger and is
		// enabled again; 0.6 s later the booster is gone.
		Engine.Tick(1.3f);
		Assert.Equal(V(300, 40, 0), booster.transform.position);
		Assert.True(play.GetComponent<Animator>().Triggers.Contains("BoosterAdd") && play.enabled);
		Engine.Tick(0.6f);
		Assert.True(booster == null);

		var mask = Make<BoardAreaMask>(null, "rectTransform", "image", "originalBackgroundImage");
		var fit = mask.backgroundFitter = Make<BackgroundFitter>(null, "area");
		// The fitter is handed the mask's own original background image rather than a separate
		// one.
		fit.image = mask.originalBackgroundImage;
		(fit.area.sizeDelta, fit.area.position) = (new Vector2(2160, 1920), V(5, 6, 0));
		mask.InitBg();
		// After InitBg and this refresh the mask is 300 wide, and its image sits at the area's
		// position (5, 6, 0) with scale (2, 2, 1).
		mask.Refresh(RectTransform.Axis.Horizontal, 300);
		Assert.True(mask.rectTransform.rect.width == 300 && mask.image.transform.position == V(5, 6, 0) && mask.image.transform.localScale == V(2, 2, 1));
	}

	/// <summary>
	/// Throws on every Update, so the next frame raises an uncaught exception for the error report.
	/// </summary>
	class Thrower : MonoBehaviour { void Update() => throw new InvalidOperationException("boom"); }

	[Fact]
	public void LoadingPanelFollowingSessionsAndErrorReport()
	{
		// Two boots on one fresh data directory must count sessions 1 and 2, so the counter is
		// kept in the data path between boots.
		string dir = Directory.CreateTempSubdirectory("game").FullName;
		for (int run = 1; run <= 2; run++)
			Assert.Equal(run, Scene.Boot(dataPath: dir).Resolve<SessionCounter>().CurrentSessionIndex);

		// After 0.3 s the loader image has turned past 1 degree by a whole multiple of 30, and 0.2
		// s later it has moved again; the panel lives under MainCanvas.
		LoadingPanel.Show();
		Engine.Tick(0.3f);
		var panel = GameObject.FindObjectOfType<LoadingPanel>();
		var image = panel.transform.Find("LoaderImage");
		float z = image.localEulerAngles.z;
		Engine.Tick(0.2f);
		Assert.True(panel.transform.parent.name == "MainCanvas" && z > 1 && Math.Round(z) % 30 == 0 && image.localEulerAngles.z != z);
		// Hide only deactivates the panel; showing again reactivates that same panel instead of
		// making a second, which the search including inactive objects checks.
		LoadingPanel.Hide();
		bool hidden = !On(panel);
		LoadingPanel.Show();
		Assert.True(hidden && On(Assert.Single(GameObject.FindObjectsOfType<LoadingPanel>(true))));

		// With no target the follower stays at the origin; once Target is set, a frame puts it at
		// (1, 2, 3) + (0, 1, 0) = (1, 3, 3).
		var (follower, target) = (Make<FollowGameObject>(null), Make<Transform>(null));
		(follower.Offset, target.position) = (Vector3.up, V(1, 2, 3));
		Engine.Frame();
		var still = follower.transform.position;
		follower.Target = target;
		Engine.Frame();
		Assert.True(still == Vector3.zero && follower.transform.position == V(1, 3, 3));

		// Console output goes to a StringWriter for one frame and is restored before the
		// assertion; the report must hold the analytics error line with the message and then a
		// stack line naming Thrower.Update.
		var (output, report) = (Console.Out, new StringWriter());
		Console.SetOut(report);
		Make<Thrower>(null);
		Engine.Frame();
		Console.SetOut(output);
		Assert.Matches(@"\[Analytics\] error .*boom\n.*Thrower\.Update", report.ToString());
	}

	/// <summary>
	/// Holds one of each dictionary type, so a single JsonUtility round trip covers string,
	/// Quaternion and object keys.
	/// </summary>
	[Serializable]
	class Holder { public StringStringDictionary A = new(); public QuaternionMyClassDictionary B = new(); public ObjectColorDictionary C = new(); }

	[Fact]
	public void SpriteCollectionAndDictionaries()
	{
		Scene.Boot();
		// A present name returns its sprite, and an absent one throws KeyNotFoundException instead
		// of returning null.
		var icons = Resources.Load<SpriteCollection>("TaskIcons/TaskIcons");
		Assert.Equal("task_1", icons.GetSprite("task_1").name);
		Assert.Throws<KeyNotFoundException>(() => icons.GetSprite("task_0"));

		// A Quaternion key and a Sprite key must survive serialization and still find their values
		// in the rebuilt dictionaries.
		var (h, sprite, turn) = (new Holder(), Resources.Load<Sprite>("TaskIcons/task_1"), Quaternion.Euler(0, 0, 90));
		(h.A["hi"], h.B[turn], h.C[sprite]) = ("merhaba", new MyClass { i = 7 }, Color.grey);
		var back = JsonUtility.FromJson<Holder>(JsonUtility.ToJson(h));
		Assert.True(back.A["hi"] == "merhaba" && back.B[turn].i == 7 && back.C[sprite] == Color.grey);
	}

	[Fact]
	public void AssetBundleInstall()
	{
		var c = Scene.Boot();
		Assert.IsType<DownloadConfirmAlways>(c.Resolve<DownloadConfirmFactory>().Create(new DownloadInfo()));
		Assert.IsType<LevelProviderTest>(c.Resolve<ILevelProvider>());
		AssetBundle bundle = null;
		// The loaded bundle is handed to the callback, and the test reads it only after a 0.1 s
		// tick.
		c.Resolve<AssetBundleManager>().GetAssetBundle("dialog_speaker_sprites", b => bundle = b, "test");
		Engine.Tick(0.1f);
		Assert.Equal("Chef", bundle.LoadAsset<Sprite>("Chef").name);

		// A height of 800 must pick the sd suffix and 801 the hd one, so the boundary lies between
		// them.
		foreach (var (height, suffix) in new[] { (800, "sd"), (801, "hd") })
		{
			Screen.currentResolution = new Resolution { height = height };
			// Each height gets a new container and installer so the two rounds of bindings never
			// meet; Inject fills the installer before InstallBindings runs.
			var (container, installer) = (new DiContainer(), Make<AssetBundleInstaller>(null));
			container.Inject(installer);
			installer.InstallBindings();
			Assert.Equal(suffix, container.Resolve<AssetBundleManagerSettings>().AssetResolutionSuffix);
		}
	}

	[Fact]
	public void WheelLandingAndOfferSlotOrder()
	{
		Scene.Boot();
		var wheel = Make<SpinWheel>(null);
		wheel.Spin(0, 2, 10, () => { }); // 100 gains two turns
		// 820 is two full turns (720) plus 100; starting from z 0 and turning clockwise, the wheel
		// ends near (0 - 820) mod 360 = 260.
		Assert.InRange(Turn(wheel), 814, 826);
		Assert.InRange(wheel.transform.eulerAngles.z, 254, 266);

		var offer = Make<OutOfMovesOfferLayout>(null);
		offer.movesItem = Make<OutOfMovesOfferMovesItem>(offer, "amountText");
		offer.boosterItems = new();
		for (int i = 0; i < 4; i++)
		{
			offer.boosterItems.Add(Make<OutOfMovesOfferBoosterItem>(offer, "amountText", "icon"));
			// Each slot gets all four icons through fields named planeIcon, fireworkIcon, bombIcon
			// and rainbowIcon, so any booster can go in any slot.
			foreach (var n in new[] { "plane", "firework", "bomb", "rainbow" }) Set(offer.boosterItems[i], n + "Icon", Art(n));
		}
		Func<string> slots = () => string.Join("|", offer.boosterItems.ConvertAll(b => b.icon.sprite?.name + b.amountText.text));
		// Only nonzero boosters take slots, packed from the first in plane, firework, bomb,
		// rainbow order: firework 2 and rainbow 3 fill two slots, the last two show neither sprite
		// nor text, and the moves item shows +5.
		offer.SetOffer(new OutOfMovesOfferInfo { moveAmount = 5, fireworkAmount = 2, rainbowAmount = 3 });
		Assert.Equal("+5 fireworkx2|rainbowx3||", offer.movesItem.amountText.text + " " + slots());
		// Reusing the same layout with four boosters checks that slots emptied by the previous
		// offer are filled again.
		offer.SetOffer(new OutOfMovesOfferInfo { planeAmount = 1, fireworkAmount = 4, bombAmount = 2, rainbowAmount = 1 });
		Assert.Equal("planex1|fireworkx4|bombx2|rainbowx1", slots());
	}
}
