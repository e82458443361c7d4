/*
 * Runs a list of commands in order as a small state machine. Start moves from Idle to Started and
 * begins the first command; each command's Complete runs the next one until the list is done and
 * the promise resolves. Pause holds a completion that comes in until Resume. A command that throws
 * in ProcessCommandData or Start ends the cutscene and rejects the promise.
 */
using System;
using System.Collections.Generic;
using RSG;

/// <summary>Runs its commands one after another: ProcessCommandData, Start, and the next one on Complete.</summary>
public class Cutscene
{
    public enum State { Idle, Started, Paused, Completed }

    public string CutSceneId;
    public List<CutsceneCommand> commandList = new List<CutsceneCommand>();
    public State CurrentState = State.Idle;

    readonly Promise _promise = new Promise();
    int _next;
    /// <summary>
    /// Set when a command completes while paused, so Resume can run the next one.
    /// </summary>
    bool _pendingNext;

    public IPromise OnComplete { get { return _promise; } }

    public IPromise Start()
    {
        // Only an Idle cutscene starts; later calls return the same promise.
        if (CurrentState == State.Idle)
        {
            CurrentState = State.Started;
            RunNext();
        }
        return _promise;
    }

    public void Pause()
    {
        if (CurrentState == State.Started) CurrentState = State.Paused;
    }

    public void Resume()
    {
        if (CurrentState != State.Paused) return;
        CurrentState = State.Started;
        if (_pendingNext)
        {
            _pendingNext = false;
            RunNext();
        }
    }

    void RunNext()
    {
        if (_next >= commandList.Count)
        {
            CurrentState = State.Completed;
            _promise.Resolve();
            return;
        }
        var command = commandList[_next++];
        // Set before Start, since a command may call Complete inside Start, which then runs the
        // next command at once.
        command.onComplete = OnCommandComplete;
        try
        {
            command.ProcessCommandData();
            command.Start();
        }
        catch (Exception e)
        {
            UnityEngine.Debug.LogException(e);
            CurrentState = State.Completed;
            _promise.Reject(e);
        }
    }

    void OnCommandComplete()
    {
        // Completions after the cutscene ended or before it started are ignored.
        if (CurrentState == State.Paused) _pendingNext = true;
        else if (CurrentState == State.Started) RunNext();
    }
}
