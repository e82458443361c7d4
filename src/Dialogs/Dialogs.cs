/*
 * Holds dialog and speech data and shows one speech at a time. DialogWindow.Create builds a window
 * from a prefab under the main canvas and fills in localized text with the player and pet names.
 * It stores one follow-up action, which the next button runs after the window is destroyed.
 */
using System;
using System.Collections.Generic;
using com.calnero.localization;
using FluxCore;
using FluxCore.DataGenerator;
using UnityEngine;
using UnityEngine.UI;

[Serializable]
public class Speech
{
    public int order;
    public string speaker;
    public string speakerName;
    public string textKey;

    /// <summary>The speaking character's panel id (as text).</summary>
    public string GetActiveSpeaker() { return speaker; }
}

/// <summary>The dialogs of AssetLoader/Collections/Dialogues.</summary>
public class DialogCollection : ScriptableObject
{
    public List<Dialog> dialogs = new List<Dialog>();

    public Dialog GetDialogById(string id)
    {
        // Returns the first dialog with this id, or null.
        return dialogs.Find(d => d.id == id);
    }
}

public interface IDialogSubscriber
{
    void DialogStarted(Dialog dialog);
    void DialogEnded(Dialog dialog);
    void SpeechPassed(Speech speech);
    void SpeechStarted(Speech speech);
}

/// <summary>One speech on screen (prefab Prefabs/DialogWindow under MainCanvas); a click closes it and goes on.</summary>
public class DialogWindow : MonoBehaviour
{
    public Text Speaker;
    public Text Label;
    public Image SpeakerImage;
    public Button NextButton;

    Action _next;

    public static DialogWindow Create(Speech speech, string dialogId, Action callback, Action endCallback)
    {
        // Falls back to an object named "Canvas". If neither exists, the window is created without
        // a parent.
        var canvas = GameObject.Find("MainCanvas") ?? GameObject.Find("Canvas");
        var window = Instantiate(Resources.Load<DialogWindow>("Prefabs/DialogWindow"), canvas != null ? canvas.transform : null);
        window.name = "DialogWindow";
        var common = SingletonComponent<DataManager>.Instance.GetFluxData<FluxCommonData>("Common");
        // The array alternates placeholder names and values, so "PlayerName" is replaced by
        // common.Name and "PetName" by common.PetName.
        window.Label.text = SingletonComponent<LocalizationManager>.Instance.GetLocalizedString(speech.textKey, new[] { "PlayerName", common.Name, "PetName", common.PetName });
        // A display name wins when set; otherwise the speaker id is shown and used to pick the
        // sprite.
        string speaker = string.IsNullOrEmpty(speech.speakerName) ? speech.speaker : speech.speakerName;
        window.Speaker.text = speaker;
        if (window.SpeakerImage != null) window.SpeakerImage.sprite = SingletonComponent<DialogManager>.Instance.GetSpeakerSprite(speaker);
        // endCallback runs only when callback is null, so a caller passes a null callback to make
        // this click end the dialog.
        window._next = callback ?? endCallback;
        window.NextButton.onClick.AddListener(window.OnNext);
        Debug.Log("Dialog " + dialogId + " speech " + speech.order + " (" + speaker + "): " + window.Label.text);
        return window;
    }

    void OnNext()
    {
        // Clearing _next before the deferred Destroy means a second click in the same frame finds
        // nothing to run.
        var next = _next;
        _next = null;
        Destroy(gameObject);
        if (next != null) next();
    }
}
