/*
 * Displays a character's text bubble, inactive until Show, and can hide it after a duration
 * counted in Update, then run a callback. Show first finishes any earlier pending callback, so a
 * replaced message still reports done.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>The text bubble over a character; hidden until shown.</summary>
public class SpeechBalloon : MonoBehaviour
{
    public Text Label;

    bool _showing;
    float _remaining;
    Action _onDone;

    void Awake()
    {
        // Show activating the object runs Awake, so the flag keeps a just-shown balloon from
        // hiding itself.
        if (!_showing) gameObject.SetActive(false);
    }

    public void Show(string text)
    {
        Show(text, 0f, null);
    }

    /// <summary>Shows the text; with a duration it hides after it and then calls back.</summary>
    public void Show(string text, float duration, Action onDone)
    {
        FinishPending();
        _showing = true;
        _remaining = duration;
        _onDone = onDone;
        if (Label != null) Label.text = text;
        gameObject.SetActive(true);
        Debug.Log(transform.parent != null ? transform.parent.name + " says: " + text : "Balloon: " + text);
    }

    public void Hide()
    {
        _showing = false;
        gameObject.SetActive(false);
        FinishPending();
    }

    void FinishPending()
    {
        // Cleared before the call, so a callback that calls Show or Hide cannot fire twice.
        var callback = _onDone;
        _onDone = null;
        if (callback != null) callback();
    }

    void Update()
    {
        // Only a timed show with a callback counts down; a zero duration hides on the next frame.
        if (_onDone == null) return;
        _remaining -= Time.deltaTime;
        if (_remaining <= 0f) Hide();
    }
}
