/*
 * Story steps of a cutscene. NewTaskIntroduce and StartMatch3 start something and complete at
 * once; the other steps hold the cutscene until a timer, a popup callback, the end of their dialog
 * or an answer to a prompt calls Complete. Timed steps chain After calls, so each wait begins when
 * the one before it ends. The name commands share one ask, store, save and complete flow, and
 * their subclasses pick the prompt key, the field and the signal.
 */
using System;
using System.Globalization;
using com.calnero.localization;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.UI;
using Zenject;

/// <summary>Puts the newest new quest's introduction on screen (it leaves by itself) and completes.</summary>
public class NewTaskIntroduce : CutsceneCommand
{
    [Inject] PopupManager popupManager;
    [Inject] ExtendedQuestManager extendedQuestManager;
    [Inject] com.calnero.sounds.SoundManager soundManager;

    public override void Start()
    {
        base.Start();
        // Quests in the Inactive state; the last one in the list is introduced, and with none
        // nothing is shown.
        var quests = extendedQuestManager.GetActiveQuests(com.calnero.quests.QuestStateType.Inactive);
        if (quests.Count > 0)
            UnityEngine.Object.Instantiate(Resources.Load<TaskIntroduceItem>("Prefabs/UI/TaskIntroduceItem"), popupManager.DefaultCanvas, false)
                .Init(quests[quests.Count - 1], soundManager);
        // Completes without waiting for the introduction item to leave.
        Complete();
    }
}

/// <summary>Shows an unlocked food (a GenericUnlockSet before it unlocks it) flying into the cookbook; completes when the popup closes.</summary>
public class StartFoodUnlockProcess : CutsceneCommand
{
    public enum Params { FoodId }

    [Inject] PopupManager popupManager;

    public string foodId;

    public override void Start()
    {
        base.Start();
        // Complete is handed to the popup as its callback, so the cutscene resumes only when the
        // popup calls it.
        popupManager.Show<TasksPopup>(new TasksPopupData("TasksPopup", "CookbookTab") { UnlockFood = foodId, Callback = Complete });
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        foodId = commandData.GetParam(Params.FoodId.ToString());
    }
}

/// <summary>Loads the next match-3 level.</summary>
public class StartMatch3 : CutsceneCommand
{
    public override void Start()
    {
        base.Start();
        SingletonComponent<Match3.LevelManager>.Instance.LoadNextLevel();
        // Completes right after asking for the level load.
        Complete();
    }
}

/// <summary>Plays a character's animation for Duration seconds.</summary>
public class CharacterPlayAnimation : CutsceneCommand
{
    public enum Params { CharacterName, AnimationName, Duration }

    [Inject] CharacterManager characterManager;

    public string characterName;
    public string animationName;
    public float duration;

    public override void Start()
    {
        base.Start();
        // Creates the character from its own template when it does not exist yet.
        var character = characterManager.CreateOrGetCharacter(characterName);
        character.PlayAction(animationName);
        After(duration, () =>
        {
            // After Duration the character goes back to idle before the cutscene continues.
            character.StopLoopAction(animationName);
            Complete();
        });
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        characterName = commandData.GetParam(Params.CharacterName.ToString());
        animationName = commandData.GetParam(Params.AnimationName.ToString());
        duration = float.Parse(commandData.GetParam(Params.Duration.ToString()), CultureInfo.InvariantCulture);
    }
}

/// <summary>
/// A "some time later" screen: a transition in, the text for TextDuration, a transition out (TransitionDuration each);
/// in hide mode the characters are hidden meanwhile.
/// </summary>
public class SomeTimeLaterTransition : CutsceneCommand
{
    public enum Params { TransitionDuration, TextDuration, IsHideMode }
    /// <summary>
    /// One key for every run of this transition; with CharacterManager's key set, characters stay
    /// hidden while another key is also held.
    /// </summary>
    const string HideKey = "SomeTimeLaterTransition";

    [Inject] CharacterManager characterManager;

    public float transitionDuration;
    public float textDuration;
    public bool isHideMode;

    public override void Start()
    {
        base.Start();
        var canvas = GameObject.Find("MainCanvas");
        var screen = new GameObject("SomeTimeLater");
        if (canvas != null) screen.transform.SetParent(canvas.transform, false);
        // The label starts empty, so nothing is shown during the first transition.
        var label = screen.AddComponent<Text>();
        if (isHideMode) characterManager.HideCharacters(HideKey);
        // Example: TransitionDuration 0.5 and TextDuration 2 show the text at 0.5 s, clear it at
        // 2.5 s, and destroy the screen and complete at 3.0 s.
        After(transitionDuration, () =>
        {
            label.text = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString("ui.cutscene.sometimelater");
            After(textDuration, () =>
            {
                label.text = "";
                After(transitionDuration, () =>
                {
                    UnityEngine.Object.Destroy(screen);
                    if (isHideMode) characterManager.ShowCharacters(HideKey);
                    Complete();
                });
            });
        });
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        transitionDuration = float.Parse(commandData.GetParam(Params.TransitionDuration.ToString()), CultureInfo.InvariantCulture);
        textDuration = float.Parse(commandData.GetParam(Params.TextDuration.ToString()), CultureInfo.InvariantCulture);
        // bool.Parse takes "true" or "false" in any letter case and throws on other text.
        isHideMode = bool.Parse(commandData.GetParam(Params.IsHideMode.ToString()));
    }
}

/// <summary>Plays a dialog and completes when it ends.</summary>
public class StartDialog : CutsceneCommand, IDialogSubscriber
{
    public enum Params { DialogId }

    [Inject] DialogManager dialogManager;

    public string dialogId;

    public override void Start()
    {
        base.Start();
        // Subscribes before starting, so the end of this dialog is not missed.
        dialogManager.AddDelegate(this);
        dialogManager.StartDialog(dialogId);
    }

    public override void ProcessCommandData()
    {
        if (commandData == null) return;
        dialogId = commandData.GetParam(Params.DialogId.ToString());
    }

    public void DialogStarted(Dialog dialog) { }
    public void SpeechStarted(Speech speech) { }
    public void SpeechPassed(Speech speech) { }

    public void DialogEnded(Dialog dialog)
    {
        // Ends of other dialogs are ignored; this command unsubscribes before completing so it
        // gets no later calls.
        if (dialog.id != dialogId) return;
        dialogManager.RemoveDelegate(this);
        Complete();
    }
}

/// <summary>
/// Carries the entered player name to its subscribers.
/// </summary>
public class NameEnterSignal : Signal<NameEnterSignal, string> { }
/// <summary>
/// Carries the entered pet name to its subscribers.
/// </summary>
public class PetNameEnterSignal : Signal<PetNameEnterSignal, string> { }

/// <summary>Asks a name through the game's prompt, stores it in the Common data (saved), fires its signal and completes.</summary>
public abstract class NameEnterCommand : CutsceneCommand
{
    [Inject] PromtOverlay promtOverlay;

    protected abstract string PromptKey { get; }
    protected abstract void Store(FluxCommonData data, string name);

    public override void Start()
    {
        base.Start();
        // Complete is called only from the answer callback, so the cutscene waits for the player's
        // input.
        promtOverlay.Ask(PromptKey, name =>
        {
            // The name is stored and the data saved before the cutscene continues.
            Store(SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common"), name);
            SingletonComponent<DataManager>.Instance.Save();
            Complete();
        });
    }
}

public class PlayerNameEnter : NameEnterCommand
{
    [Inject] NameEnterSignal nameEnterSignal;

    protected override string PromptKey { get { return "ui.prompt.playername"; } }

    protected override void Store(FluxCommonData data, string name)
    {
        data.Name = name;
        // Fired after the name is in the Common data but before NameEnterCommand saves it.
        nameEnterSignal.Fire(name);
    }
}

public class PetNameEnter : NameEnterCommand
{
    [Inject] PetNameEnterSignal petNameEnterSignal;

    protected override string PromptKey { get { return "ui.prompt.petname"; } }

    protected override void Store(FluxCommonData data, string name)
    {
        data.PetName = name;
        petNameEnterSignal.Fire(name);
    }
}
