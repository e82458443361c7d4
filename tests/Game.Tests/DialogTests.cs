/*
 * Plays the DialogDemo cutscene and clicks through its dialog window, while the test class,
 * registered as a dialog subscriber, records every dialog and speech event it gets. The recorded
 * list then fixes the order of those events.
 */
using System.Collections.Generic;
using FluxCore;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class DialogTests : IDialogSubscriber
{
	readonly List<string> heard = new List<string>();

	/// <summary>
	/// Each callback appends one entry, such as started Welcome or passed 2, to heard.
	/// </summary>
	void IDialogSubscriber.DialogStarted(Dialog dialog) { heard.Add("started " + dialog.id); }
	void IDialogSubscriber.DialogEnded(Dialog dialog) { heard.Add("ended " + dialog.id); }
	void IDialogSubscriber.SpeechPassed(Speech speech) { heard.Add("passed " + speech.order); }
	void IDialogSubscriber.SpeechStarted(Speech speech) { heard.Add("speech " + speech.order); }

	static GameObject Balloon(string character) { return Scene.Find("Characters/" + character + "/SpeechBalloon"); }

	[Fact]
	public void DialogStepShowsSpeechesInOrderOneWindowEachAndCompletesAtTheEnd()
	{
		Scene.Boot();
		var dialogs = SingletonComponent<DialogManager>.Instance;
		// The speaker sprite is null until the story has played out, and an unknown speaker stays
		// null afterwards.
		Assert.Null(dialogs.GetSpeakerSprite("Chef"));
		EditorTests.PlayOutStory();
		Assert.Equal("Chef", dialogs.GetSpeakerSprite("Chef").name);
		Assert.Null(dialogs.GetSpeakerSprite("Nobody"));
		dialogs.AddDelegate(this);
		bool done = false;
		CutsceneManager.Instance.PlayCutsceneByName("DialogDemo").Then(() => done = true);
		Engine.Tick(2.5f);

		var speakers = new List<string>();
		// Each of the three speeches shows the window with its speaker and that speaker's balloon
		// holding ..., and the cutscene stays unfinished until the last click.
		for (int i = 0; i < 3; i++)
		{
			var window = Scene.Find("MainCanvas/DialogWindow").GetComponent<DialogWindow>();
			speakers.Add(window.Speaker.text);
			Assert.True(Balloon(window.Speaker.text).activeSelf);
			Assert.Equal("...", Balloon(window.Speaker.text).GetComponentInChildren<Text>(true).text);
			Assert.False(done);
			window.NextButton.onClick.Invoke();
			Engine.Frame();
		}
		Assert.Equal(new[] { "Chef", "Waiter", "Chef" }, speakers);
		Assert.Null(Scene.Find("MainCanvas/DialogWindow"));
		Assert.False(Balloon("Chef").activeSelf);
		Assert.False(Balloon("Waiter").activeSelf);
		Assert.True(done);
		// The last speech gets no passed event; the end of the dialog is reported in its place.
		Assert.Equal(new[] { "started Welcome", "speech 1", "passed 1", "speech 2", "passed 2", "speech 3", "ended Welcome" }, heard);
	}
}
