/*
 * Cutscene step that pauses for a number of seconds, using a DOTween sequence that holds only an
 * interval and calls Complete when it ends.
 */
using System.Globalization;
using FluxCore.DataGenerator;
using UnityEngine;
using DG.Tweening;

public class CutsceneWait : CutsceneCommand
{
    public enum Params
    {
        Duration
    }

    /// <summary>
    /// Two seconds unless the Duration parameter replaces it; that value is parsed with invariant
    /// culture.
    /// </summary>
    public float duration = 2f;

    public CutsceneWait()
    {
    }

    public override void Start()
    {
        base.Start();
        var sequence = DOTween.Sequence();
        sequence.AppendInterval(duration);
        sequence.OnComplete(() => { Complete(); });
    }

    public override void Complete()
    {
        base.Complete();
    }
    public override CutsceneCommandResponse GetCommandResponse()
    {
        return null;
    }

    public override void ProcessCommandData()
    {
        if (commandData == null)
            return;

        duration = float.Parse(commandData.GetParam(Params.Duration.ToString()), CultureInfo.InvariantCulture);
    }
}
