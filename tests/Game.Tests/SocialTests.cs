/*
 * UI is the helper shared by the popup tests. It holds the container from the last boot, resolves
 * managers, clicks buttons and reads Text labels by path, and compares several values joined with
 * commas against one expected string. SocialTests opens the inbox tab of the tasks popup and the
 * life request popup with a chosen sign-in state and life count. It then checks which container
 * shows, the rows built from the social managers' gifts, requests and friends, and how accepting,
 * sending and asking change lives, exchanges and sent lists as the engine clock advances.
 */
using System.Linq;
using com.calnero.managers.exchangeManager;
using FluxCore;
using FluxCore.DataGenerator;
using FluxCore.Social;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Zenject;

public static class UI
{
	/// <summary>
	/// Set by Boot. Popups and Lives resolve through it, so each test must call Boot before using
	/// them.
	/// </summary>
	public static DiContainer C;
	public static PopupManager Popups => C.Resolve<PopupManager>();
	public static SocialInteractionManager Social => SocialInteractionManager.Instance;
	/// <summary>
	/// The 0.1 s tick lets start-up work run before a test shows any popup.
	/// </summary>
	public static void Boot() { C = Scene.Boot(); Engine.Tick(0.1f); }
	public static void Click(Transform t, string path = "") => t.Find(path).GetComponent<Button>().OnPointerClick(null);
	public static string Text(Transform t, string path = "") => t.Find(path).GetComponent<Text>().text;
	public static string Texts(Transform t, string paths) => string.Join(",", paths.Split(',').Select(n => Text(t, n)));
	public static bool On(Transform t, string path) => t.Find(path).gameObject.activeSelf;
	/// <summary>
	/// The tick first lets a just-requested show or hide take effect.
	/// </summary>
	public static Transform Open(string name) { Engine.Tick(0.1f); return Scene.Find("MainCanvas/" + name + "(Clone)")?.transform; }
	/// <summary>
	/// One assertion covers several values: each is formatted by string.Join (bools as True or
	/// False) and the joined text is compared with expected.
	/// </summary>
	public static void Is(string expected, params object[] actual) => Assert.Equal(expected, string.Join(",", actual));
	public static SocialApi Api => SocialApiManager.Instance.getSocialApi(VendorType.facebook);
	/// <summary>
	/// The getter reads LifeManager, but the setter writes inventory Score entry "3". The tests
	/// rely on the two meeting, for example setting 2 and reading back 2.
	/// </summary>
	public static int Lives { get => C.Resolve<LifeManager>().Lives; set => DataManager.Instance.GetFluxData<FluxInventoryData>("Inventory").Score["3"] = value; }
}

public class SocialTests
{
	const string Items = "ListContainer/Items", Accept = "AcceptButton", Count = "CountLabel";
	/// <summary>
	/// Sender ids of accepted gifts, in order, such as "f2,f1".
	/// </summary>
	static string Accepted => string.Join(",", UI.Social.AcceptedGifts.Select(m => m.senderId));
	/// <summary>
	/// Number of exchanges ExchangeManager has committed, used to see whether an accept has been
	/// applied yet.
	/// </summary>
	static int Committed => UI.C.Resolve<ExchangeManager>().Committed.Count;

	/// <summary>
	/// setup runs after sign-in is set but before the popup is shown, so the tab is built from the
	/// changed data.
	/// </summary>
	static Transform Inbox(bool signedIn, int lives = 5, System.Action setup = null)
	{
		UI.Boot();
		UI.Lives = lives;
		UI.Api.IsActive = signedIn;
		setup?.Invoke();
		UI.Popups.Show<TasksPopup>(new TasksPopupData("TasksPopup", "InboxTab"));
		return UI.Open("TasksPopup").Find("InboxTab");
	}

	// Not connected, empty, list.
	static string States(Transform tab) => string.Concat(tab.Cast<Transform>().Select(c => c.gameObject.activeSelf ? 1 : 0));

	[Fact]
	public void InboxListsAcceptsAndSends()
	{
		// Signed out with 2 lives, only the first child (the not-connected container) is active.
		var tab = Inbox(false, 2);
		Assert.Equal("100", States(tab));
		// Clicking the not-connected container signs in, and one tick later the list has rows.
		UI.Click(tab, "NotConnectedContainer");
		Engine.Tick(0.1f);
		var items = tab.Find(Items);
		Transform request = items.GetChild(0), gifts = items.GetChild(1);
		// Row 0 is a request with count 3 from Ayse and three avatars. Row 1 holds 5 gifts and row
		// 2 has count 2.
		UI.Is("3,Ayse,3,5,2", UI.Texts(request, "CountLabel,MessageLabel"), request.Find("AvatarContainer").childCount, UI.Text(gifts, Count), UI.Text(items.GetChild(2), Count));
		UI.Click(gifts, Accept);
		// 1.1 s after accepting, two exchanges are committed but lives have only risen from 2 to
		// 3, so gifts land over time.
		Engine.Tick(1.1f);
		UI.Is("2,3", Committed, UI.Lives);
		Engine.Tick(1.5f);
		// Worked example: 2 lives need 3 gifts to reach 5, so 2 of the 5 gifts remain, with two
		// avatars.
		UI.Is("5,2,2", UI.Lives, UI.Text(gifts, Count), gifts.Find("AvatarContainer").childCount);
		UI.Click(request, "SendButton");
		Engine.Tick(0.1f);
		// Answering the request sends to its three senders and removes that row, leaving 2 rows.
		UI.Is("f1,f3,f4,2", string.Join(",", UI.Social.SentGifts), items.childCount);
		UI.Api.Login();
		Assert.Equal(1, items.childCount);
	}

	[Fact]
	public void InboxStates()
	{
		// A needed reconnect counts as not connected even while signed in.
		Assert.Equal("100", States(Inbox(true, setup: () => UI.Api.isReconnectNeeded = true)));
		Assert.Equal("010", States(Inbox(true, setup: () => { UI.Social.Gifts.Clear(); UI.Social.GiftRequests.Clear(); })));
		// With no friends, the empty state shows even though gifts and requests exist.
		Assert.Equal("010", States(Inbox(true, setup: () => FriendManager.Instance.Friends.Clear())));
		Assert.Equal("001", States(Inbox(true, setup: () => UI.Social.GiftRequests.ForEach(m => m.senderId = "x"))));
	}

	[Fact]
	public void AcceptCapThenRest()
	{
		// Starts from 3 lives. Row 1 is the gift page.
		var items = Inbox(true, 3).Find(Items);
		var page = items.GetChild(1);
		UI.Click(page, Accept);
		Engine.Tick(2.5f);
		// Two gifts, from f2 then f1, fill lives from 3 to 5 and leave 3 on the page.
		UI.Is("5,3,f2,f1", UI.Lives, UI.Text(page, Count), Accepted);
		UI.Click(page, Accept);
		// At full lives, a further accept opens LifeFullPopup instead.
		Assert.NotNull(UI.Open("LifeFullPopup"));
		// Dropping to 1 life lets the accept go on: the remaining f3, f4 and f2 gifts raise lives
		// to 4, and the emptied page is destroyed, which makes it compare equal to null.
		UI.Lives = 1;
		UI.Click(page, Accept);
		Engine.Tick(2.5f);
		UI.Is("f2,f1,f3,f4,f2,4,True", Accepted, UI.Lives, page == null);
		page = items.GetChild(1);
		UI.Click(page, Accept);
		// The page is destroyed right after the click. Lives are still expected to reach 5, with
		// no exchange left committed.
		Object.Destroy(page.gameObject);
		Engine.Tick(2f);
		UI.Is("5,0", UI.Lives, Committed);
	}

	/// <summary>
	/// Sign-in is set before the popup is shown. With null data the popup is in ask mode ("Ask for
	/// lives"), while LifeRequestPopupData with true gives "Send lives".
	/// </summary>
	static Transform LifeRequest(bool signedIn, PopupData data)
	{
		UI.Boot();
		UI.Api.IsActive = signedIn;
		UI.Popups.Show<LifeRequestPopup>(data);
		return UI.Open("LifeRequestPopup");
	}

	[Fact]
	public void SendLivesToCheckedFriends()
	{
		var p = LifeRequest(false, new LifeRequestPopupData("LifeRequestPopup", true));
		UI.Is("Send lives,True,True", UI.Text(p, "TitleLabel"), UI.On(p, "NotConnectedContainer"), UI.On(p, "ConnectButton"));
		UI.Click(p, "ConnectButton");
		var rows = p.Find("FriendListContainer/Items");
		UI.Is("4,Ayse,Level 12,True", rows.childCount, UI.Texts(rows.GetChild(0), "FriendNameLabel,FriendLevel"), UI.On(p, "SendButton"));
		// Unchecking rows 1 and 3 leaves f1 and f3 as the only receivers.
		rows.GetChild(1).GetComponentInChildren<Toggle>().isOn = rows.GetChild(3).GetComponentInChildren<Toggle>().isOn = false;
		UI.Click(p, "SendButton");
		UI.Is("f1,f3,True", string.Join(",", UI.Social.SentGifts), UI.Open("LifeRequestPopup") == null);
	}

	[Fact]
	public void AskSelectAllAndNoFriends()
	{
		var p = LifeRequest(true, null);
		var toggles = p.Find("FriendListContainer/Items").GetComponentsInChildren<Toggle>(true);
		// Ask mode starts with all four friends checked.
		UI.Is("Ask for lives,4", UI.Text(p, "TitleLabel"), toggles.Count(t => t.isOn));
		UI.Click(p, "SelectAllButton");
		// With all four checked, SelectAllButton clears every toggle and swaps AskButton for its
		// passive version.
		UI.Is("0,False,True", toggles.Count(t => t.isOn), UI.On(p, "AskButton"), UI.On(p, "AskButtonPassive"));
		toggles[2].isOn = true;
		UI.Click(p, "AskButton");
		Assert.Equal("f3", UI.Social.SentGiftRequests.Single());

		p = LifeRequest(false, null);
		// Friends are cleared before connecting, so the no-friend container shows, and its OK
		// button closes the popup.
		FriendManager.Instance.Friends.Clear();
		UI.Click(p, "ConnectButton");
		UI.Is("True,False", UI.On(p, "NoFriendContainer/OkButton"), UI.On(p, "FriendListContainer"));
		UI.Click(p, "NoFriendContainer/OkButton");
		Assert.Null(UI.Open("LifeRequestPopup"));
	}
}
