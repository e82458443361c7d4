/*
 * Drives the game's prompt popups (data selection, load-data selection, language select, rate-app,
 * version update and connection fail) through the shared UI helper, which boots the main scene,
 * shows a popup by name and finds its clone under the main canvas. The tests pick toggles, click
 * buttons and read labels. They check several values at once as one comma-joined string, then look
 * at callbacks, saved prefs, DataManager and Engine flags, and log output. Choose links the two
 * steps of a data choice: it turns a side toggle on, clicks ChooseButton and returns the
 * ConfirmationPopup that opens.
 */
using System.Collections.Generic;
using System.Linq;
using com.calnero.localization;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PromptTests
{
	/// <summary>
	/// Builds the save data a selection popup compares: a "Common" entry holding the level and an
	/// "Inventory" entry whose Score under key "1" holds the coins. Data(4, 120) therefore shows as
	/// level 4 and 120 coins.
	/// </summary>
	static Dictionary<string, SerializableData> Data(int level, int coins) =>
		new() { { "Common", new FluxCommonData { Level = level } }, { "Inventory", new FluxInventoryData { Score = { ["1"] = coins } } } };
	/// <summary>
	/// UI.Open ticks 0.1 s before looking up "MainCanvas/&lt;name&gt;(Clone)", so the result is
	/// null when the popup did not open.
	/// </summary>
	static Transform Show(PopupData d) { UI.Popups.Show(d.Name, d); return UI.Open(d.Name); }

	/// <summary>
	/// Each call boots a fresh scene, with level 4 and 120 coins on the local side and level 9 and
	/// 300 coins on the remote side. choose receives the side the player settles on.
	/// </summary>
	static Transform Load(System.Action<bool> choose) { UI.Boot(); return Show(new LoadDataSelectionPopupData("LoadDataSelectionPopup", Data(4, 120), Data(9, 300), choose)); }
	static Toggle Side(Transform p, string side) => p.Find(side + "Toggle").GetComponent<Toggle>();
	/// <summary>
	/// Returns the confirmation popup, or null if clicking ChooseButton opened none.
	/// </summary>
	static Transform Choose(Transform p, string side) { Side(p, side).isOn = true; UI.Click(p, "ChooseButton"); return UI.Open("ConfirmationPopup"); }

	[Theory]
	[InlineData(0, "Local", "Facebook progress stays", false, true)]
	[InlineData(0, "Remote", "be replaced.", true, false)]
	[InlineData(1, "Remote", "by your Facebook", true, true)]
	[InlineData(2, "Local", "Facebook progress will be replaced", true, true)]
	public void DataSelectionConfirmsEachChoiceAsWritten(int type, string side, string text, bool hasNo, bool ok)
	{
		// Collects what the callbacks report: the choice as "True" or "False", or "cancel".
		string said = "";
		UI.Boot();
		var p = Show(new DataSelectionPopupData("DataSelectionPopup", VendorType.facebook, Data(4, 120), Data(9, 300), (SelectionPopUpTypes)type, c => said += c, () => said += "cancel"));
		var choose = p.Find("ChooseButton").GetComponent<Button>();
		// With no toggle on yet, ChooseButton is expected to be not interactable, and the labels
		// list the local data before the remote data.
		UI.Is("4,120,9,300," + new[] { "Switch account", "Merge progress", "Connect to Facebook" }[type] + ",False", UI.Texts(p, "LocalLevel,LocalCoin,RemoteLevel,RemoteCoin,title"), choose.interactable);
		// Local is switched on first, so the Remote rows check the change from one toggle to the
		// other.
		Side(p, "Local").isOn = true;
		var q = Choose(p, side);
		Assert.Contains(text, UI.Text(q, "DescriptionLabel"));
		UI.Is($"True,{side == "Local"},{hasNo}", choose.interactable, Side(p, "Local").isOn, UI.On(q, "NoButton"));
		UI.Click(q, ok ? "OkButton" : "NoButton");
		if (!ok) UI.Click(p, "CloseButton");
		// Worked example: row 1 picks Remote and confirms, so said becomes "False". Row 0 refuses
		// and closes, so said becomes "cancel". In every row, both popups must be gone.
		UI.Is((ok ? (side == "Local").ToString() : "cancel") + ",True", said, (UI.Open("ConfirmationPopup") ?? UI.Open("DataSelectionPopup")) == null);
	}

	[Fact]
	public void LoadRemoteAsksToRestart()
	{
		bool? chosen = null;
		var p = Load(c => chosen = c);
		// Set before choosing, so the assertion can show that picking Remote deletes this key.
		PlayerPrefs.SetString("FluxAppUserID", "u1");
		var c2 = Choose(p, "Remote");
		// Picking Remote reports false, closes the load popup, turns off DataManager's data
		// sending, and opens a restart prompt that has no NoButton.
		UI.Is("False,True,False,False,Restart needed,False", chosen, p == null, DataManager.Instance.enableSendData, PlayerPrefs.HasKey("FluxAppUserID"), UI.Text(c2, "TitleLabel"), UI.On(c2, "NoButton"));
		UI.Click(c2, "OkButton");
		Assert.True(Engine.QuitRequested);

		// Load reboots the engine. Closing without a choice reports true and leaves data sending
		// on.
		p = Load(c => chosen = c);
		UI.Click(p, "CloseButton");
		UI.Is("True,True,True", chosen, UI.Open("LoadDataSelectionPopup") == null, DataManager.Instance.enableSendData);
	}

	[Fact]
	public void LanguageChangeRedraws()
	{
		UI.Boot();
		var p = Show(new PopupData("LanguageSelectPopup"));
		var buttons = p.GetComponentsInChildren<LanguageButton>();
		// One digit per language button (1 when its selected icon is active), followed by the
		// popup's own label. For example, "100Language" means the first button is selected.
		string State() => string.Concat(buttons.Select(b => b.SelectedIcon.activeSelf ? 1 : 0)) + UI.Text(p);
		UI.Is("3,100Language", buttons.Count(b => b.Flag.sprite != null), State());
		UI.Click(buttons[1].transform);
		UI.Is("tr,010Dil,Türkçe", LocalizationManager.Instance.ActiveLanguage, State(), buttons[1].SelectedText.text);
	}

	[Fact]
	public void RateUpdateAndConnectionPrompts()
	{
		UI.Boot();
		string said = "", log = "";
		Application.LogCallback onLog = (m, s, t) => log += m;
		Application.logMessageReceived += onLog;
		var rate = Show(new RateAppPopupData { Type = RateAppPopupData.ContentType.Rate, NoAction = () => said += "no" });
		UI.Is("Would you rate us in the store?,Rate,Later", UI.Texts(rate, "SpeechLabel,YesButton,NoButton"));
		UI.Click(rate, "NoButton");
		rate = Show(new RateAppPopupData { Type = RateAppPopupData.ContentType.Like, YesAction = () => said += "yes" });
		Assert.Equal("Do you enjoy the game?", UI.Text(rate, "SpeechLabel"));
		UI.Click(rate, "YesButton");
		// A plain PopupData, not a RateAppPopupData, is expected to log "RateAppPopupData is null"
		// and leave no rate popup open.
		Show(new PopupData("RateAppPopup"));
		UI.Is("noyes,True", said, UI.Open("RateAppPopup") == null);

		UI.Click(Show(new PopupData("VersionUpdatePopup")), "UpdateButton");
		((IPointerClickHandler)Show(new PopupData("ConnectionFailPopup")).GetComponent<BasePopup>()).OnPointerClick(null);
		Application.logMessageReceived -= onLog;
		Assert.Null(UI.Open("ConnectionFailPopup"));
		Assert.Matches("RateAppPopupData is null.*action 10150.*market://details", log);
	}
}
