using System;
using DG.Tweening;
using Zenject;

/// <summary>One step of a cutscene; the cutscene moves on when the step calls Complete.</summary>
public class CutsceneCommand
{
    public CutsceneCommandData commandData;
    public string cutsceneName;

    internal Action onComplete;

    public virtual void Start()
    {
        UnityEngine.Debug.Log("Cutscene " + cutsceneName + " step " + GetType().Name);
    }

    public virtual void Complete()
    {
        var callback = onComplete;
        onComplete = null;
        if (callback != null) callback();
    }

    public virtual CutsceneCommandResponse GetCommandResponse() { return null; }

    public virtual void ProcessCommandData() { }

    /// <summary>Runs the action after that many seconds of game time.</summary>
    protected static void After(float seconds, Action action)
    {
        DOTween.Sequence().AppendInterval(seconds).OnComplete(() => action());
    }

    public class Factory : Factory<string, CutsceneCommand>
    {
        [Inject]
        DiContainer container;

        /// <summary>Resolves the command class named by type through the container; null if it isn't a command.</summary>
        public CutsceneCommand Create(string type)
        {
            return container.Resolve(Type.GetType(type)) as CutsceneCommand;
        }
    }
}

public class CutsceneCommandResponse
{
}

public class CutsceneSignal : Signal<CutsceneSignal, bool>
{
}
