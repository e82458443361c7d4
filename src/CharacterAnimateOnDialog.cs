/*
 * Shows a "..." speech balloon on this character while it is the active speaker of a dialog, and
 * in custom mode plays a looping action for the whole dialog instead. It registers with the
 * injected DialogManager in Start and unregisters in OnDestroy, and reacts to the four dialog
 * events through the IDialogSubscriber methods.
 */
using UnityEngine;

public class CharacterAnimateOnDialog : MonoBehaviour, IDialogSubscriber, ISubscriber
{
    [Zenject.Inject] DialogManager dialogManager;
    [SerializeField] bool LogEnable;

    CharacterControl _characterControl;
    string _customLoopAnimation;
    bool _customMode;
    bool _speaking;
    string _id;

    void Start() {
        _characterControl = GetComponent<CharacterControl>();
        // Speaker ids from Speech.GetActiveSpeaker are compared as strings, so the numeric panel
        // id is turned into text once here.
        _id = "" + _characterControl.CharacterPanelId;
        dialogManager.AddDelegate(this);
    }

    public void SetCustomLoopMode(string animationName) {
        _customLoopAnimation = animationName;
        _customMode = true;
    }

    public void SetDefaultMode() {
        _customMode = false;
        _customLoopAnimation = null;
    }

    /// <summary>
    /// In custom mode no balloon is shown, and the loop action started here is stopped in
    /// DialogEnded.
    /// </summary>
    public void DialogStarted(Dialog dialog) {
        if(_customMode)
            _characterControl.PlayAction(_customLoopAnimation);
    }

    public void DialogEnded(Dialog dialog) {
        if(_customMode) {
            _characterControl.StopLoopAction(_customLoopAnimation);
        } else if(_speaking) {
            _characterControl.SpeechBalloon.Hide();
            _speaking = false;
        }
    }

    public void SpeechPassed(Speech speech) {
        if(!_customMode && speech.GetActiveSpeaker() == _id && _speaking) {
            _characterControl.SpeechBalloon.Hide();
            _speaking = false;
        }
    }

    public void SpeechStarted(Speech speech) {
        // The _speaking flag keeps a repeated start for the same speaker from showing the balloon
        // twice.
        if(!_customMode && speech.GetActiveSpeaker() == _id && !_speaking) {
            _speaking = true;
            _characterControl.SpeechBalloon.Show("...");
        }
    }

    void OnDestroy() {
        dialogManager.RemoveDelegate(this);
    }

    [System.Diagnostics.Conditional("UNITY_EDITOR")]
    void Log(string str) {
        if(LogEnable)
            Debug.LogFormat("{0} {1} speaking:{2} AnimateOnDialog", this.name, str, _speaking);
    }

    public void CancelSubscription()
    {
        
    }

    public void Subscribe()
    {
        
    }
}
