/*
 * Loads the dialog collection and a speaker sprite bundle, then plays a dialog as a chain of
 * speech windows sorted by order, one after another. Each speech raises the speech-started event
 * before its window is created, and the continue callback of every speech except the last raises
 * speech-passed and shows the remaining ones. Subscribers attach to all four events at once
 * through AddDelegate and RemoveDelegate.
 */
using com.calnero.core.assetloader.AssetLoaderService;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

[System.Serializable]
public class Dialog
{
    public string id;
    public List<Speech> speechs = new List<Speech>();
}

public class DialogManager : FluxCore.SingletonComponent<DialogManager>
{
    const string CollectionPath = "Dialogues";

    [Zenject.Inject] Calnero.AssetBundles.ConditionalLoader.AssetBundleManager _assetBundleManager;

    public DialogCollection Dialogs;
    AssetBundle _speakerSpriteBundle;

    event System.Action<Dialog> OnDialogStarted;
    event System.Action<Dialog> OnDialogEnded;
    event System.Action<Speech> OnSpeechPassed;
    event System.Action<Speech> OnSpeechStarted;

    public System.Collections.IEnumerator Start()
    {
        // The collection arrives through this callback, and StartDialog(string) needs Dialogs to
        // be set by then.
        AssetLoader.ReadCollection<DialogCollection>(CollectionPath, c => { Dialogs = c; });

        // The sprite bundle is requested only once the bundle manager reports ready; until it
        // arrives GetSpeakerSprite returns null.
        yield return new UnityEngine.WaitUntil(_assetBundleManager.IsReady);
        _assetBundleManager.GetAssetBundle("dialog_speaker_sprites",
            bundle =>
            {
                if (bundle == null) {
                    FluxCore.LogManager.sendLogErrorEvent("dialog_speaker_sprites is null");
                    return;
                }

                _speakerSpriteBundle = bundle;
            }, nameof(DialogManager));
    }

    void StartDialog(Dialog dialog)
    {
        if(OnDialogStarted != null) OnDialogStarted(dialog);
        // Speeches are sorted by order into a new list, so the dialog's own list keeps its stored
        // order.
        ShowSpeechList(dialog.id, dialog.speechs.OrderBy(s => s.order).ToList(), () => {
            if(OnDialogEnded != null) OnDialogEnded(dialog);
        });
    }

    public void StartDialog(string id)
    {
        StartDialog(Dialogs.GetDialogById(id));
    }

    void ShowSpeech(Speech sp, string dialogId, System.Action callback, System.Action endCallback)
    {
        if(OnSpeechStarted != null) OnSpeechStarted(sp);
        DialogWindow.Create(sp, dialogId, callback, endCallback);
    }

    void ShowSpeechList(string id, List<Speech> list, System.Action endCallback)
    {
        // Working on a copy lets each step pop the first speech without touching the caller's
        // list. For speeches A, B, C: A is shown with a callback that raises passed for A and
        // recurses on B, C; B follows the same way; C is shown with no continue callback.
        var tmpList = new List<Speech>();
        tmpList.AddRange(list);
        if(tmpList.Count > 1) {
            var tmpSp = tmpList.PopAt(0);
            ShowSpeech(tmpSp, id, () => {
                if(OnSpeechPassed != null) OnSpeechPassed(tmpSp);
                ShowSpeechList(id, tmpList, endCallback);
            }, endCallback);
        } else {
            ShowSpeech(tmpList.PopAt(0), id, null, endCallback);
        }
    }

    public Sprite GetSpeakerSprite(string spriteName)
    {
        if(_speakerSpriteBundle == null)
            return null;
        return _speakerSpriteBundle.LoadAsset<Sprite>(spriteName);
    }

    /// <summary>
    /// Each call adds one more handler per event, so a subscriber added twice is notified twice
    /// until it is removed twice.
    /// </summary>
    public void AddDelegate(IDialogSubscriber subscriber)
    {
        OnDialogEnded += subscriber.DialogEnded;
        OnDialogStarted += subscriber.DialogStarted;
        OnSpeechPassed += subscriber.SpeechPassed;
        OnSpeechStarted += subscriber.SpeechStarted;
    }

    public void RemoveDelegate(IDialogSubscriber subscriber)
    {
        OnDialogEnded -= subscriber.DialogEnded;
        OnDialogStarted -= subscriber.DialogStarted;
        OnSpeechPassed -= subscriber.SpeechPassed;
        OnSpeechStarted -= subscriber.SpeechStarted;
    }
}
